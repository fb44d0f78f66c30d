/*
 * Drives projectile-like motion: Start adds random spread to the initial speed and force, then
 * each frame Update applies force as acceleration, scales speed by dampening, moves the object,
 * and adds an accumulating gravity fall along its local Y axis.
 */
using System;
using UnityEngine;

[Serializable]
public class moveThisAdvanced : MonoBehaviour
{
    public float translationSpeedX;
    public float translationSpeedY;
    public float translationSpeedZ;
    public float translationSpeedXRnd;
    public float translationSpeedYRnd;
    public float translationSpeedZRnd;

    public float forceX;
    public float forceY;
    public float forceZ;
    public float forceXRnd;
    public float forceYRnd;
    public float forceZRnd;

    public float gravity;
    public float dampening;
    private float dampeningTargetAtNextSecond;
    private float dampeningTime;
    public float speedTreshold;
    private float gravityAdd;

    public moveThisAdvanced()
    {
        translationSpeedY = 1f;
        gravity = -10f;
        dampening = 1f;
        speedTreshold = 0.001f;
    }

    public virtual void Start()
    {
        // Random.value lies in 0..1, so the offset spans minus half to plus half the spread; a
        // forceXRnd of 4 adds between -2 and 2.
        forceX += UnityEngine.Random.value * forceXRnd - forceXRnd / 2f;
        forceY += UnityEngine.Random.value * forceYRnd - forceYRnd / 2f;
        forceZ += UnityEngine.Random.value * forceZRnd - forceZRnd / 2f;

        translationSpeedX += translationSpeedXRnd * UnityEngine.Random.value - translationSpeedXRnd / 2f;
        translationSpeedY += translationSpeedYRnd * UnityEngine.Random.value - translationSpeedYRnd / 2f;
        translationSpeedZ += translationSpeedZRnd * UnityEngine.Random.value - translationSpeedZRnd / 2f;
    }

    public virtual void Update()
    {
        // Speeds smaller in magnitude than speedTreshold snap to zero, so tiny residual speeds
        // stop entirely.
        if (Mathf.Abs(translationSpeedX) < speedTreshold)
            translationSpeedX = 0f;

        if (Mathf.Abs(translationSpeedY) < speedTreshold)
            translationSpeedY = 0f;

        if (Mathf.Abs(translationSpeedZ) < speedTreshold)
            translationSpeedZ = 0f;

        translationSpeedX += Time.deltaTime * forceX;
        translationSpeedY += Time.deltaTime * forceY;
        translationSpeedZ += Time.deltaTime * forceZ;

        dampeningTime += Time.deltaTime;
        dampeningTargetAtNextSecond = translationSpeedX * dampening;
        // Mathf.Lerp clamps its factor to 1, so once dampeningTime reaches one second the full
        // factor applies every frame; with dampening 0.9, half a second in the speed becomes 0.95
        // of itself, later 0.9 each frame.
        translationSpeedX = Mathf.Lerp(translationSpeedX, dampeningTargetAtNextSecond, dampeningTime);

        dampeningTargetAtNextSecond = translationSpeedY * dampening;
        translationSpeedY = Mathf.Lerp(translationSpeedY, dampeningTargetAtNextSecond, dampeningTime);

        dampeningTargetAtNextSecond = translationSpeedZ * dampening;
        translationSpeedZ = Mathf.Lerp(translationSpeedZ, dampeningTargetAtNextSecond, dampeningTime);

        transform.Translate(new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ) *
                            Time.deltaTime);

        // gravityAdd is a fall speed that keeps growing; with gravity -10 it reaches -10 after one
        // second, moving the object ten units per second down its local Y.
        gravityAdd += gravity * Time.deltaTime;

        transform.Translate(new Vector3(0f, gravityAdd, 0f) * Time.deltaTime, Space.Self);
    }
}
