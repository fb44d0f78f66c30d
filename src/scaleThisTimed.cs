using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// All timing fields default to zero. Update does nothing per frame.
/// </summary>
[Serializable]
public class scaleThisTimed : MonoBehaviour
{
    public float scale;
    public float delayBeforeBegin;
    public float scaleUpTime;
    public float remainScaled;
    public float scaleDownTime;

    public scaleThisTimed() {}
    public virtual void Update() {}
    public virtual void Main() {}
}
