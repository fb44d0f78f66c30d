/*
 * Once delay seconds, two by default, have passed since the first frame, activates activateThis
 * and all its children, repeating that call every later frame.
 */
using System;
using UnityEngine;

[Serializable]
public class activateWithDelay : MonoBehaviour
{
    public GameObject activateThis;
    public float delay;
    private float delayTime;

    public activateWithDelay() => delay = 2f;

    public virtual void Update()
    {
        delayTime += Time.deltaTime;

        if (delayTime > delay)
            activateThis.SetActiveRecursively(true);
    }
}
