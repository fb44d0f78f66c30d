/*
 * Provides an on-screen test panel for local notifications. OnGUI draws buttons that schedule or
 * cancel notifications through PushManager, keyed by the strings type1 to type3, and draws a label
 * that shows debugMsg. The handler methods overwrite that same debugMsg field, so the label shows
 * whichever button press or callback wrote to it last.
 */
using UnityEngine;
using System;

[Serializable()]
public class TestNotification : MonoBehaviour
{
    public GUISkin skin;

    string debugMsg;

    public TestNotification()
    {
        // This starting text stays on the label until a button press or a handler replaces it.
        debugMsg = @"Debug";
    }

    public virtual void Start()
    {
    }

    public virtual void LoginHandler(bool succeeded)
    {
        if (succeeded) {
            debugMsg = @"Login Succeeded";
        } else {
            debugMsg = @"Login Failed";
        }
    }

    public virtual void TopWorldHandler()
    {
        // Reads only the first entry, so the list needs at least one item when this runs, and its
        // id must hold a string for the cast to succeed.
        debugMsg = (string)SocialHelper.topWorld[0].id;
    }

    public virtual void TopFriendHandler()
    {
        debugMsg = (string)SocialHelper.topFriend[0].id;
    }

    public virtual void InviteHandler()
    {
        debugMsg = (string)SocialHelper.invite[0].id;
    }

    /// <summary>
    /// Success is checked before delay. A failure with a delay of zero or less gets the generic
    /// failure text. For example, succeeded=false with delay=30 shows "You need to wait for 30
    /// seconds".
    /// </summary>
    public virtual void SendGiftHandler(bool succeeded, int delay)
    {
        if (succeeded) {
            debugMsg = @"Send gift succeeded";
        } else if (delay > 0) {
            // A positive delay means the gift was refused for timing rather than failing outright.
            debugMsg = @"You need to wait for " + delay + @" seconds";
        } else {
            debugMsg = @"Send gift failed";
        }
    }

    public virtual void GetGiftHandler()
    {
        // Like the other list handlers, this shows only the first entry's id.
        debugMsg = (string)SocialHelper.gift[0].id;
    }

    public virtual void AcceptGiftHandler()
    {
        debugMsg = @"Accept gift succeeded";
    }

    public virtual void OnGUI()
    {
        // The skin is reassigned on every OnGUI pass, so a change to the field shows up on the
        // next repaint.
        GUI.skin = skin;
        // All controls stack vertically inside a 200-by-600 area at position (20, 10).
        GUILayout.BeginArea(new Rect(20, 10, 200, 600));
        if (GUILayout.Button(@"Schedule type1")) {
            // The type string is the key that the matching Cancel button passes back, so each
            // schedule and cancel pair must use the same string.
            PushManager.ScheduleLocalNotification(@"type1", @"Title1", @"Message1", 10);
            debugMsg = @"Schedule type1";
        }
        if (GUILayout.Button(@"Schedule type2")) {
            PushManager.ScheduleLocalNotification(@"type2", @"Title2", @"Message2", 10);
            debugMsg = @"Schedule type2";
        }
        if (GUILayout.Button(@"Schedule type3")) {
            PushManager.ScheduleLocalNotification(@"type3", @"Title3", @"Message3", 10);
            debugMsg = @"Schedule type3";
        }
        if (GUILayout.Button(@"Cancel type1")) {
            PushManager.CancelLocalNotification(@"type1");
            debugMsg = @"Cancel type1";
        }
        if (GUILayout.Button(@"Cancel type2")) {
            PushManager.CancelLocalNotification(@"type2");
            debugMsg = @"Cancel type2";
        }
        if (GUILayout.Button(@"Cancel type3")) {
            PushManager.CancelLocalNotification(@"type3");
            debugMsg = @"Cancel type3";
        }
        // The label is drawn after the buttons, so a click shows its new message in the same pass.
        GUILayout.Label(debugMsg);
        GUILayout.EndArea();
    }

    public virtual void DoNothing()
    {
    }
}
