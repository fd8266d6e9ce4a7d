// Engine stand-in (continued): the value types and static services of Unity that the game's
// scripts call: time, input, random, math, colours, layers, PlayerPrefs, resources, logging.
// Not Unity: opening a page and vibrating only print what they would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        private static int _DownFrame = -1;

        /// <summary>True during the frame after the host pressed.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can ever be down here; any other button gives false, where Unity
            // reports each button.
            return button == 0 && _DownFrame == Engine.Frame;
        }

        /// <summary>The host's press: the next frame sees the button go down.</summary>
        public static void Press()
        {
            _DownFrame = Engine.Frame + 1;
        }
    }

    public static class Random
    {
        private static readonly System.Random _Random = new System.Random();

        /// <summary>The upper bound is excluded, as in Unity's int Range.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? _Random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max itself never comes out; Unity's float Range
            // includes max.
            return min + (float)_Random.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Abs(float f) { return Math.Abs(f); }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        /// <summary>A critically damped spring towards target, per axis.</summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float omega = 2f / Math.Max(0.0001f, smoothTime);
            float x = omega * Time.deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            Vector3 change = current - target;
            Vector3 temp = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            // Unlike Unity's SmoothDamp, there is no speed limit and no check that stops the value
            // overshooting the target.
            return target + (change + temp) * exp;
        }

        public override string ToString()
        {
            // Trailing zeros are trimmed, so new Vector3(1.5f, 0f, 2f) prints (1.5, 0, 2), where
            // Unity prints two fixed decimals, (1.50, 0.00, 2.00).
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    /// <summary>Holds a rotation as Euler angles in degrees.</summary>
    public struct Quaternion
    {
        /// <summary>
        /// Angles stay as given, so Euler(new Vector3(-90, 0, 0)) keeps -90, where Unity reports
        /// them from a stored quaternion in the 0 to 360 range, here 270.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            float pitch = (float)(-Math.Asin(Math.Clamp(f.y, -1f, 1f)) / Mathf.Deg2Rad);
            float yaw = (float)(Math.Atan2(f.x, f.z) / Mathf.Deg2Rad);
            return Euler(new Vector3(pitch, yaw, 0f));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

        public override string ToString()
        {
            // Trailing zeros are trimmed, so red prints RGBA(1, 0, 0, 1), where Unity prints three
            // decimals, RGBA(1.000, 0.000, 0.000, 1.000).
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>Layer names come from Engine.LayerNames, which the host sets.</summary>
    public struct LayerMask
    {
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            for (int i = 0; i < Engine.LayerNames.Length; i++)
            {
                if (Engine.LayerNames[i] != null && layerNames.Contains(Engine.LayerNames[i]))
                {
                    mask |= 1 << i;
                }
            }
            return mask;
        }

        public static string LayerToName(int layer)
        {
            return Engine.LayerNames[layer] ?? "";
        }
    }

    /// <summary>Ints, floats and strings in memory; the host loads and saves them in a file.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { _Values[key] = value; }
        public static void SetFloat(string key, float value) { _Values[key] = value; }
        public static void SetString(string key, string value) { _Values[key] = value; }
        public static void DeleteAll() { _Values.Clear(); }

        private static T Get<T>(string key, T defaultValue)
        {
            return _Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        /// <summary>Host: one "key TAB type TAB value" line each.</summary>
        public static void SaveTo(string path)
        {
            File.WriteAllLines(path, _Values.Select(v => v.Key + "\t" + v.Value.GetType().Name + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }

        public static void LoadFrom(string path)
        {
            foreach (string[] parts in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
            {
                _Values[parts[0]] = parts[1] == "Int32" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : parts[1] == "Single" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// <summary>Loads Resources/PATH.* from beside the program; text files become TextAssets.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any type other than TextAsset gives null even when the file exists; Unity loads
            // other asset types as well.
            if (file == null || typeof(T) != typeof(TextAsset))
            {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return (T)(Object)asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }
}
