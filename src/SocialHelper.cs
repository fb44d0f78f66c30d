using System;
using System.Collections.Generic;

[Serializable]
public class SocialHelper
{
    /// <summary>
    /// Lists of entries from the social service, read by TestNotification; empty until filled.
    /// </summary>
    [NonSerialized] public static List<RequestInfo> topWorld = new List<RequestInfo>();
    [NonSerialized] public static List<RequestInfo> topFriend = new List<RequestInfo>();
    [NonSerialized] public static List<RequestInfo> invite = new List<RequestInfo>();
    [NonSerialized] public static List<RequestInfo> gift = new List<RequestInfo>();
}
