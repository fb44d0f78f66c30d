/*
 * Holds empty static hooks for session and event logging; calling them has no effect.
 */
using System;
using UnityEngine;

[Serializable]
public class StatManager : MonoBehaviour
{
    public static void StartSession()
    {
    }

    public static void EndSession()
    {
    }

    public static void LogEvent(string eventName)
    {
    }
}
