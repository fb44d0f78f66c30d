// Stand-in for the NGUI UI plug-in: tweens. Each moves one value linearly from `from` to `to` over
// `duration` seconds of unscaled time, then disables itself and tells its event receiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    /// <summary>
    /// When the tween ends, callWhenFinished is sent to eventReceiver if both are set.
    /// </summary>
    public GameObject eventReceiver;
    public string callWhenFinished;

    private float factor;

    /// <summary>
    /// Sets the value for a point of the tween, 0 = from, 1 = to.
    /// </summary>
    protected abstract void Sample(float t);

    private void Start()
    {
        Sample(factor);
    }

    private void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + Time.unscaledDeltaTime / duration) : 1f;
        Sample(factor);
        if (factor < 1f)
            return;
        enabled = false;
        if (eventReceiver && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this);
    }

    /// <summary>
    /// The tween of that type on the object, added when there is none, with its duration set and
    /// rewound to the start. The caller sets from and to, then calls Play.
    /// </summary>
    protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null)
            tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.factor = 0f;
        return tween;
    }

    /// <summary>
    /// Runs the tween; with no duration the end value is set at once and the tween stays off.
    /// </summary>
    protected void Play()
    {
        if (duration > 0f)
        {
            enabled = true;
            return;
        }
        factor = 1f;
        Sample(1f);
        enabled = false;
    }

    /// <summary>
    /// Exact at both ends: a at 0, b at 1.
    /// </summary>
    protected static float Lerp(float a, float b, float t)
    {
        return a * (1f - t) + b * t;
    }

    protected static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t)
    {
        transform.localPosition = Lerp(from, to, t);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Prepare<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Play();
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float t)
    {
        transform.localScale = Lerp(from, to, t);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Prepare<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.Play();
        return tween;
    }
}

/// <summary>
/// Fades the object's widget, or its panel when it has no widget.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private float current
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
                return widget.alpha;
            UIPanel panel = GetComponent<UIPanel>();
            return panel != null ? panel.alpha : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = value;
                return;
            }
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
                panel.alpha = value;
        }
    }

    protected override void Sample(float t)
    {
        current = Lerp(from, to, t);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Prepare<TweenAlpha>(go, duration);
        tween.from = tween.current;
        tween.to = alpha;
        tween.Play();
        return tween;
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void Sample(float t)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.width = Mathf.RoundToInt(Lerp(from, to, t));
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth tween = Prepare<TweenWidth>(widget.gameObject, duration);
        tween.from = widget.width;
        tween.to = width;
        tween.Play();
        return tween;
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void Sample(float t)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.height = Mathf.RoundToInt(Lerp(from, to, t));
    }

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight tween = Prepare<TweenHeight>(widget.gameObject, duration);
        tween.from = widget.height;
        tween.to = height;
        tween.Play();
        return tween;
    }
}
