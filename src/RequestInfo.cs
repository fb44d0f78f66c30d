/*
 * Holds an untyped id and sender pair on a GameObject.
 */
using UnityEngine;
using System;

[Serializable]
public class RequestInfo : MonoBehaviour {
public object id;
public object sender;
}
