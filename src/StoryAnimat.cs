/*
 * Plays a timed story beat: after two seconds the first object slides down to y -460, two seconds
 * later to y -1000, and two seconds after that the Story2 scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class StoryAnimat : MonoBehaviour
{
    public GameObject[] animat;

    public virtual void Start() => StartCoroutine_Auto(StartAnimation());

    public virtual IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(2f);
        TweenPosition.Begin(animat[0], 0.5f, new Vector3(0f, -460f, -50f));
        yield return new WaitForSeconds(2f);
        TweenPosition.Begin(animat[0], 0.5f, new Vector3(0f, -1000f, -50f));
        yield return new WaitForSeconds(2f);
        Application.LoadLevel("Story2");
    }
}
