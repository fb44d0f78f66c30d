// Stand-in for the Tapjoy plug-in (virtual currency and offer wall): the player's tap points are a
// balance, 0 unless a test sets Balance; getTapPoints answers it on a later frame through
// Engine.Later, spendTapPoints lowers it. The offer wall and full-screen ad can't be shown here, so
// they only log a line.
using System;
using UnityEngine;

public static class TapjoyAndroidManager
{
    public static Action<int> getUpdatePointsEvent;
}

public static class TapjoyAndroid
{
    /// <summary>
    /// Stand-in setting: the player's tap points, 0 unless a test sets it.
    /// </summary>
    public static int Balance;

    public static void init(string appId, string secretKey, bool debug)
    {
    }

    public static void getTapPoints()
    {
        Engine.Later(() => TapjoyAndroidManager.getUpdatePointsEvent?.Invoke(Balance));
    }

    public static void spendTapPoints(int points)
    {
        Balance = Math.Max(0, Balance - points);
    }

    public static void showOffers()
    {
        Debug.Log("Tapjoy: the offer wall can't be shown here");
    }

    public static void showFullScreenAd()
    {
        Debug.Log("Tapjoy: the full-screen ad can't be shown here");
    }
}
