/*
 * Fades this object's overlay: StartFade and EndFade tween its alpha to 0 or 1 over one second,
 * while StayFade and CloseFade set the UISprite alpha at once.
 */
using System;
using UnityEngine;

[Serializable]
public class AlphaBlack : MonoBehaviour
{
    public virtual void StartFade()
    {
        TweenAlpha.Begin(gameObject, 1f, 0f);
    }

    public virtual void EndFade()
    {
        TweenAlpha.Begin(gameObject, 1f, 1f);
    }

    public virtual void StayFade()
    {
        ((UISprite)gameObject.GetComponent(typeof(UISprite))).alpha = 1f;
    }

    public virtual void CloseFade()
    {
        ((UISprite)gameObject.GetComponent(typeof(UISprite))).alpha = 0f;
    }
}
