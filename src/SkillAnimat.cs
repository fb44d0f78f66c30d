/*
 * Slides four UI objects into place: Start snaps them to offset positions, waits 0.2 seconds, then
 * tweens each to the origin over 0.3 seconds, starting them 0.1 seconds apart. EndAnimat snaps
 * them back to the same offsets with zero duration.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SkillAnimat : MonoBehaviour
{
    /// <summary>
    /// Needs at least four elements, since indexes 0 to 3 are used.
    /// </summary>
    public GameObject[] animat;

    public virtual void Start() => StartCoroutine_Auto(StartAnimat());

    public virtual IEnumerator StartAnimat()
    {
        TweenPosition.Begin(animat[0], 0f, new Vector3(0f, 570f, 0f));
        TweenPosition.Begin(animat[1], 0f, new Vector3(0f, -60f, 0f));
        TweenPosition.Begin(animat[2], 0f, new Vector3(0f, -60f, 0f));
        TweenPosition.Begin(animat[3], 0f, new Vector3(240f, 0f, 0f));

        yield return new WaitForSeconds(0.2f);

        for (var i = 0; i < 4; i++)
        {
            TweenPosition.Begin(animat[i], 0.3f, new Vector3(0f, 0f, 0f));
            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual void EndAnimat()
    {
        TweenPosition.Begin(animat[0], 0f, new Vector3(0f, 570f, 0f));
        TweenPosition.Begin(animat[1], 0f, new Vector3(0f, -60f, 0f));
        TweenPosition.Begin(animat[2], 0f, new Vector3(0f, -60f, 0f));
        TweenPosition.Begin(animat[3], 0f, new Vector3(240f, 0f, 0f));
    }
}
