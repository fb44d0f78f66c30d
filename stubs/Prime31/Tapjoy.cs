// Stand-in for the Prime31 Tapjoy plug-in (virtual currency and offer wall): the player's tap
// points are a balance, 0 unless a test sets Balance; getTapPoints answers it on a later frame
// through Engine.Later, spendTapPoints lowers it. The offer wall and full-screen ad can't be shown
// here, so they only log a line.
using System;
using UnityEngine;

public static class TapjoyAndroidManager
{
    public static event Action<int> getUpdatePointsEvent;

    internal static void UpdatePoints(int points)
    {
        Action<int> handler = getUpdatePointsEvent;
        if (handler != null)
        {
            handler(points);
        }
    }
}

public static class TapjoyAndroid
{
    /// <summary>
    /// Stand-in setting: the player's tap points, 0 unless a test sets it.
    /// </summary>
    public static int Balance;

    public static void init(string appId, string secretKey, bool debug)
    {
        // Nothing to set up: the balance is kept here.
    }

    public static void getTapPoints()
    {
        Engine.Later(delegate
        {
            TapjoyAndroidManager.UpdatePoints(Balance);
        });
    }

    /// <summary>
    /// Lowers the balance; a spend larger than the balance (or not positive) is refused and leaves
    /// it unchanged.
    /// </summary>
    public static void spendTapPoints(int points)
    {
        if (points <= 0 || points > Balance)
        {
            Debug.Log("Tapjoy: spend of " + points + " refused, balance " + Balance);
            return;
        }

        Balance -= points;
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
