using System;
using UnityEngine;

/// <summary>
/// Waits delayBeforeBegin, grows to scale over scaleUpTime, stays scaled for remainScaled, then
/// shrinks to nothing over scaleDownTime. All timing fields default to zero.
/// </summary>
[Serializable]
public class scaleThisTimed : MonoBehaviour
{
    public float scale;
    public float delayBeforeBegin;
    public float scaleUpTime;
    public float remainScaled;
    public float scaleDownTime;
    private float timer;

    public virtual void Update()
    {
        timer += Time.deltaTime;
        var t = timer - delayBeforeBegin;
        if (t < 0f)
            return;

        var size = scale;
        if (t < scaleUpTime)
            size = Mathf.Lerp(0f, scale, t / scaleUpTime);
        else if (t > scaleUpTime + remainScaled)
            size = scaleDownTime > 0f ? Mathf.Lerp(scale, 0f, (t - scaleUpTime - remainScaled) / scaleDownTime) : 0f;

        transform.localScale = new Vector3(size, size, size);
    }
}
