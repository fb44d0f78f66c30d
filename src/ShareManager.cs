/*
 * Shares game content on Facebook and Twitter through one persistent instance, and records
 * achievements and scores. Post looks up a share template by ID and fills any empty field from the
 * "default" template. It then substitutes the placeholders into the description and either opens
 * the feed dialog or posts directly. The outcome reaches the caller through the single
 * dialogCallback slot, which the dialog events subscribed in Start and DialogHandler both call.
 * Achievements are kept in the player profile, and scores go to a Leaderboard component on the
 * same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Prime31;
using UnityEngine;

[Serializable]
public class ShareManager : MonoBehaviour
{
    [NonSerialized]
    private static ShareManager instance;

    /// <summary>
    /// One slot shared by every share action: a later Post or Invite replaces it before an earlier
    /// dialog reports back.
    /// </summary>
    private ICallable dialogCallback;

    private void Awake()
    {
        // A duplicate is disabled in Awake, so Unity does not run its Start and the dialog events
        // are not subscribed a second time.
        if (instance != null)
        {
            enabled = false;
        }
        else
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    private void Start()
    {
        // Subscribed once for the object's whole lifetime; these handlers also fire for dialogs
        // opened by other code, such as the request dialog in SocialManager.
        FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedHandler;
        FacebookManager.dialogFailedEvent += dialogFailedHandler;
    }

    public static void PostRecommend(ICallable callback)
    {
        // A null callback becomes a no-op so the handlers can always call dialogCallback without a
        // null check.
        ICallable callable = callback != null
            ? callback
            : new ActionCallable(instance.DoNothing);
        ShareManager.Post("recommend", true, null, callable);
    }

    public static void TwitRecommend()
    {
        ShareObject shareObject = ShareManager.instance.GetShareObject("recommend");
        // The template text is URL-escaped so that spaces and symbols survive inside the query
        // string.
        string text = WWW.EscapeURL(shareObject.Description);
        Application.OpenURL("https://twitter.com/share?text=" + text);
    }

    public static void PostScore(int score, ICallable callback)
    {
        ICallable callable = callback != null ? callback : new ActionCallable(instance.DoNothing);
        Hashtable hashtable = new Hashtable();
        hashtable["[score]"] = score;
        ShareManager.Post("score", true, hashtable, callable);
    }

    public static void ReportScore(int score)
    {
        // Skipped until SocialManager has loaded the signed-in user's ID.
        if (SocialManager.meId == null) return;
        // Needs a Leaderboard component on the same GameObject as the instance; the submission
        // runs as a coroutine on that object.
        Leaderboard leaderboard = (Leaderboard)instance.GetComponent(typeof(Leaderboard));
        instance.StartCoroutine(leaderboard.SubmitScore(SocialManager.meId, SocialManager.meName, score));
    }

    public static void PostAchievement(string id, float percent)
    {
        // The achievement is stored locally first, so it stays unlocked even when posting is
        // offline and Post returns early.
        ShareManager.instance.UnlockAchievement(id);
        ShareManager.Post(id, true, null, new ActionCallable(instance.DoNothing));
    }

    public static bool isAchievementUnlocked(string id)
    {
        foreach (string text in DataManager.player.achievements)
        {
            if (text == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when offline or when no template has this ID, and also returns false after
    /// opening the dialog or starting the post. The real outcome arrives only through the callback
    /// as true or false.
    /// </summary>
    public static bool Post(string id, bool showDialog, Hashtable data, ICallable callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        
        // Stored before the template lookup, so the callback is replaced even when the ID turns
        // out to be unknown.
        instance.dialogCallback = callback;
        ShareObject defaultShare = instance.GetShareObject("default");
        ShareObject shareObject = instance.GetShareObject(id);
        if (shareObject == null)
        {
            return false;
        }
        
        // A null or empty field in the chosen template falls back to the same field of the
        // "default" template; e.g. a template with only a Description takes its link, name,
        // picture and caption from "default".
        string description = !string.IsNullOrEmpty(shareObject.Description)
            ? shareObject.Description
            : defaultShare.Description;
        string link = !string.IsNullOrEmpty(shareObject.Link) ? shareObject.Link : defaultShare.Link;
        string name = !string.IsNullOrEmpty(shareObject.Name) ? shareObject.Name : defaultShare.Name;
        string picture = !string.IsNullOrEmpty(shareObject.Picture)
            ? shareObject.Picture
            : defaultShare.Picture;
        string caption = !string.IsNullOrEmpty(shareObject.Caption)
            ? shareObject.Caption
            : defaultShare.Caption;
        if (data != null)
        {
            foreach (DictionaryEntry dictionaryEntry in data)
            {
                // Appending string.Empty turns a value such as an int into text. Every occurrence
                // of each key is replaced.
                description = description.Replace((string)dictionaryEntry.Key, dictionaryEntry.Value + string.Empty);
            }
        }
        
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("link", link);
        dictionary.Add("name", name);
        dictionary.Add("picture", picture);
        dictionary.Add("caption", caption);
        dictionary.Add("description", description);
        // With showDialog the native feed dialog opens and its result comes back through the
        // events subscribed in Start; otherwise the message is posted directly and DialogHandler
        // reports the result.
        if (showDialog)
        {
            FacebookAndroid.showDialog("feed", dictionary);
        }
        else
        {
            Facebook.instance.postMessageWithLinkAndLinkToImage(description, link, name, picture, caption,
                instance.DialogHandler);
        }

        return false;
    }

    public static void Invite(ICallable callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // The request dialog also raises the dialog events subscribed in Start, so the slot is set
        // to a no-op to stop them from calling an earlier Post's callback. The caller's callback
        // goes to SocialManager instead.
        instance.dialogCallback = new ActionCallable(instance.DoNothing);
        ShareObject shareObject = instance.GetShareObject("default");
        string message = shareObject.Description;
        SocialManager.SendRequest(null, message, callback);
    }

    public static void OpenFacebookURL()
    {
        Application.OpenURL("http://play.dralano.example/fb-redirect");
    }

    public static void OpenTwitterURL()
    {
        Application.OpenURL("http://www.twitter.com/dralanoplay");
    }

    public virtual void UnlockAchievement(string id)
    {
        // The ID is added once only, and the profile is saved at once.
        if (!ShareManager.isAchievementUnlocked(id))
        {
            DataManager.player.achievements.Add(id);
            DataManager.SaveProfile();
        }
    }

    /// <summary>
    /// Returns the first template with a matching ID, or null when none matches.
    /// </summary>
    private ShareObject GetShareObject(string id)
    {
        foreach (ShareObject shareObject in DataManager.share.objects)
        {
            if (shareObject.ID == id)
            {
                return shareObject;
            }
        }

        return null;
    }

    private void dialogCompletedHandler(string url)
    {
        // A returned URL containing "post_id" means the post was made; any other URL reports
        // false.
        if (url.Contains("post_id"))
        {
            dialogCallback.Call(new object[] { true });
            return;
        }

        dialogCallback.Call(new object[] { false });
    }

    private void dialogFailedHandler(P31Error error)
    {
        dialogCallback.Call(new object[] { false });
    }

    /// <summary>
    /// A non-null error reports false and success reports true.
    /// </summary>
    private void DialogHandler(string error, object result)
    {
        if (error != null)
        {
            dialogCallback.Call(new object[] { false });
            Debug.LogError(error);
            return;
        }

        dialogCallback.Call(new object[] { true });
        Utils.logObject(result);
    }

    private void DoNothing()
    {
    }
}
