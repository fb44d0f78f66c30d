/*
 * Scales a legacy particle emitter once at start, multiplying its minimum and maximum particle
 * size and every velocity setting by particleScale.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleScale : MonoBehaviour
{
    /// <summary>
    /// The default of 1 leaves the emitter unchanged; 2 turns a minSize of 0.5 into 1.
    /// </summary>
    public float particleScale;

    public ParticleScale() => particleScale = 1f;

    public virtual void Start()
    {
        particleEmitter.minSize *= particleScale;
        particleEmitter.maxSize *= particleScale;
        particleEmitter.worldVelocity *= particleScale;
        particleEmitter.localVelocity *= particleScale;
        particleEmitter.rndVelocity *= particleScale;
        particleEmitter.angularVelocity *= particleScale;
        particleEmitter.rndAngularVelocity *= particleScale;
    }

    public virtual void Update() {}
}
