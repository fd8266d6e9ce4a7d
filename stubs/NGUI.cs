// NGUI replacement: the widgets, tweens and event delegates of the NGUI kit that the game's
// scripts call, written from those calls. Widgets hold their values (nothing is drawn); tweens
// really move their value each frame and call their finished callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    /// <summary>Would size the widget to its picture; there are no pictures.</summary>
    public void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
}

public class UIGrid : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

/// <summary>Equal when the callbacks are equal, so a new delegate of the same method removes it.</summary>
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _Callback;

    public EventDelegate(Callback call)
    {
        _Callback = call;
    }

    public void Execute()
    {
        _Callback();
    }

    public override bool Equals(object obj)
    {
        return obj is EventDelegate other && Equals(other._Callback, _Callback);
    }

    public override int GetHashCode()
    {
        return _Callback == null ? 0 : _Callback.GetHashCode();
    }
}

/// <summary>While enabled, moves its value from `from` to `to` over `duration` along its curve. A
/// Once tween then disables itself and calls its finished callbacks.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float _Factor;

    public void ResetToBeginning()
    {
        _Factor = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(del));
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        onFinished.Remove(del);
    }

    private void Update()
    {
        _Factor += duration > 0f ? Time.deltaTime / duration : 1f;
        if (style == Style.Once && _Factor >= 1f)
        {
            _Factor = 1f;
            Sample(1f);
            enabled = false;
            foreach (EventDelegate del in new List<EventDelegate>(onFinished))
            {
                del.Execute();
            }
            return;
        }
        Sample(style == Style.PingPong ? 1f - Mathf.Abs(1f - _Factor % 2f) : _Factor % 1f);
    }

    private void Sample(float factor)
    {
        OnUpdate(animationCurve == null ? factor : animationCurve.Evaluate(factor));
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localEulerAngles = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }
}

/// <summary>Would move its label's letters one by one; no letters are drawn.</summary>
public class TweenLetters : UITweener
{
    protected override void OnUpdate(float factor) { }
}
