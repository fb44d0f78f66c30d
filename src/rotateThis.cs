/*
 * Spins its object every frame by the three speeds in degrees per second about its local axes, 90
 * degrees per second around X by default.
 */
using System;
using UnityEngine;

[Serializable]
public class rotateThis : MonoBehaviour
{
    public float rotationSpeedX;
    public float rotationSpeedY;
    public float rotationSpeedZ;
    public Vector3 rotationVector;

    public rotateThis()
    {
        rotationSpeedX = 90;
        rotationVector = new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
    }

    public virtual void Update() =>
        transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime);
}
