/*
 * Destroys its own GameObject destroyTime seconds after Start, five by default.
 */
using System;
using UnityEngine;

[Serializable]
public class destroyThisTimed : MonoBehaviour
{
    public float destroyTime;

    public destroyThisTimed() => destroyTime = 5f;

    public virtual void Start() => Destroy(gameObject, destroyTime);

    public virtual void Update() {}
}
