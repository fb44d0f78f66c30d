/*
 * Provides an on-screen test panel for social features. OnGUI draws buttons that connect through
 * SocialManager and that post an achievement, a score, a recommendation or an invite through
 * ShareManager. Handler methods are wrapped in ActionCallable and passed as callbacks. The
 * handlers write only to the console log; debugMsg on the label reflects just the boolean that
 * Connect returns.
 */
using UnityEngine;
using System;

[Serializable()]
public class TestShare : MonoBehaviour
{
    public GUISkin skin;

    string debugMsg;

    public TestShare()
    {
        debugMsg = @"Debug";
    }

    public virtual void Start()
    {
    }

    public virtual void OnGUI()
    {
        GUI.skin = skin;
        GUILayout.BeginArea(new Rect(20, 10, 200, 600));
        if (GUILayout.Button(@"Connect")) {
            // The label is set at once from this return value, apart from the success and failure
            // callbacks, which only log.
            if (SocialManager.Connect(new ActionCallable(SucceededHandler), new ActionCallable(FailedHandler))) {
                debugMsg = @"Did connect";
            } else {
                debugMsg = @"Didn't connect";
            }
        }
        if (GUILayout.Button(@"Unlock Achievement")) {
            // No callback is passed here, so nothing reports whether the post worked.
            ShareManager.PostAchievement(@"th.co.dralano.proengine.firsttime", 100);
        }
        if (GUILayout.Button(@"Share score")) {
            int score = 100;
            // Score and recommend both use DialogHandler, so their log lines are the same.
            ShareManager.PostScore(score, new ActionCallable(DialogHandler));
        }
        if (GUILayout.Button(@"Share recommend")) {
            ShareManager.PostRecommend(new ActionCallable(DialogHandler));
        }
        if (GUILayout.Button(@"Invite")) {
            ShareManager.Invite(new ActionCallable(InviteHandler));
        }
        GUILayout.Label(debugMsg);
        GUILayout.EndArea();
    }

    public virtual void InviteHandler(bool succeeded, int totalInvite)
    {
        // Both values go on one line, for example "succeeded=True, totalInvite=3".
        Debug.Log(@"succeeded=" + succeeded + @", totalInvite=" + totalInvite);
    }

    public virtual void DialogHandler(bool succeeded)
    {
        if (succeeded) {
            Debug.Log(@"succeeded");
        } else {
            Debug.Log(@"failed");
        }
    }

    public virtual void SucceededHandler()
    {
        Debug.Log(@"Login succeeded");
    }

    public virtual void FailedHandler(string error)
    {
        Debug.Log(error);
    }
}
