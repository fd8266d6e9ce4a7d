// SimpleJSON replacement: the JSON.Parse and JSONNode members that the game's scripts call,
// written from those calls and built on System.Text.Json. A missing key or index gives an empty
// node whose Value is "".
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonElement _Element;

        public JSONNode(JsonElement element)
        {
            _Element = element;
        }

        public JSONNode this[string key]
        {
            get
            {
                return new JSONNode(_Element.ValueKind == JsonValueKind.Object && _Element.TryGetProperty(key, out JsonElement value) ? value : default);
            }
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(_Element.ValueKind == JsonValueKind.Array && index >= 0 && index < Count ? _Element[index] : default); }
        }

        public int Count
        {
            get
            {
                return _Element.ValueKind == JsonValueKind.Array ? _Element.GetArrayLength()
                    : _Element.ValueKind == JsonValueKind.Object ? _Element.EnumerateObject().Count() : 0;
            }
        }

        public string Value
        {
            get
            {
                switch (_Element.ValueKind)
                {
                    case JsonValueKind.String:
                        return _Element.GetString();
                    // A number's Value is its text as written, so 1.50 gives "1.50"; SimpleJSON
                    // stores numbers as double and gives "1.5".
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return _Element.GetRawText();
                    default:
                        return "";
                }
            }
        }

        public int AsInt
        {
            get { return double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double number) ? (int)number : 0; }
        }
    }
}
