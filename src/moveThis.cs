/*
 * Moves its object every frame at a constant speed in units per second along its local axes, one
 * unit per second upward by default.
 */
using System;
using UnityEngine;

[Serializable]
public class moveThis : MonoBehaviour
{
    public float translationSpeedX;
    public float translationSpeedY;
    public float translationSpeedZ;

    public moveThis() => translationSpeedY = 1;

    public virtual void Update() =>
        transform.Translate(new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ) * Time.deltaTime);
}
