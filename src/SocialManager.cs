/*
 * Connects the player to Facebook through the plugin and posts on the player's behalf, using one
 * persistent instance behind static entry points. Each entry point stores its callback in an
 * instance field and subscribes handlers that unsubscribe themselves when they fire. Connect logs
 * in with read permission, asks for publish permission once the session opens, and only then
 * reports success. GetMeAndFriends chains the "me" request, the friends request and the final
 * callback, filling the static ID and name fields that ShareManager and DataManager read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using MiniJSONDecode;
using Prime31;
using UnityEngine;

[Serializable]
public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until the "me" request succeeds; ShareManager skips score reporting while it is
    /// null.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public static string meId;

    [NonSerialized]
    [HideInInspector]
    public static string meName;

    /// <summary>
    /// Filled in parallel with friendNames, so index i in both lists refers to the same friend.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public static ArrayList friendIds;

    [NonSerialized]
    [HideInInspector]
    public static ArrayList friendNames;

    /// <summary>
    /// Set to true only after the friends lists are filled and the callback has run.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public static bool meAndFriendReady;

    private string[] READ_PERMISSION;

    private string[] WRITE_PERMISSION;

    private string LINK;

    private string LINKNAME;

    private string CAPTION;

    private string message;

    private string iconURL;

    /// <summary>
    /// Callback slots hold one pending callback each; a second call of the same kind replaces the
    /// first before its result arrives.
    /// </summary>
    private ICallable callBackSucceeded;

    private ICallable callBackFailed;

    private ICallable purchaseSucceeded;

    private ICallable purchaseFailed;

    private ICallable meAndFriendCallback;

    private ICallable requestCallback;

    private string screenshotFilename;

    [NonSerialized]
    private static SocialManager instance;

    public SocialManager()
    {
        READ_PERMISSION = new string[1] { "email" };
        WRITE_PERMISSION = new string[1] { "publish_actions" };
        LINK = "https://www.facebook.com/CountryLifeGame";
        LINKNAME = "Country Life | Game on iOS/Android";
        CAPTION = "Get into Thai-style country love story! If you are impressed with the way " +
            "Thai people live in countryside, this is the first time you will really get involved.";
        screenshotFilename = "capture.png";
    }

    private void Awake()
    {
        // A duplicate is disabled, so the plugin init and the creation of the friend lists happen
        // once, for the first instance.
        if (instance != null)
        {
            enabled = false;
        }
        else
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            instance = this;
            FacebookAndroid.init(true);
            // Created here because FriendsHandler clears these lists without checking them for
            // null.
            friendIds = new ArrayList();
            friendNames = new ArrayList();
        }
    }

    public static bool Connect(ICallable succeeded, ICallable failed)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        
        // With a session already valid, success is reported at once without storing the callbacks
        // or asking for permissions again.
        if (FacebookAndroid.isSessionValid())
        {
            PlayerPrefs.SetInt("FacebookConnected", 1);
            succeeded.Call(new object[0]);
            return true;
        }
        
        instance.callBackSucceeded = succeeded;
        instance.callBackFailed = failed;
        // These handlers unsubscribe themselves, and a pair still pending from an earlier Connect
        // is taken off first, so only one pair is ever pending.
        FacebookManager.sessionOpenedEvent -= instance.LoggedInSucceeded;
        FacebookManager.loginFailedEvent -= instance.LoggedInFailed;
        FacebookManager.sessionOpenedEvent += instance.LoggedInSucceeded;
        FacebookManager.loginFailedEvent += instance.LoggedInFailed;
        // True means the login flow has started; its result arrives later through
        // LoggedInSucceeded or LoggedInFailed.
        FacebookAndroid.loginWithReadPermissions(instance.READ_PERMISSION);
        return true;
    }

    public static void GetMeAndFriends(ICallable callback)
    {
        // The callback is stored just after the request starts. Only FriendsHandler, at the end of
        // the request chain, reads it.
        instance.GetMe();
        instance.meAndFriendCallback = callback;
    }

    public static void PostStartGame()
    {
        // Posts once per install: the HavePlayedOnce key is set only after a post. When offline,
        // the key stays unset and a later call tries again.
        if (instance.IsReadyToPost() && !PlayerPrefs.HasKey("HavePlayedOnce"))
        {
            instance.message =
                "I have started playing Country Life on iOS/Android. Why don't you come and join us!";
            instance.iconURL = "http://www.countrylifegame.example/download/icon-256.jpg";
            instance.PostToWall();
            PlayerPrefs.SetInt("HavePlayedOnce", 1);
        }
    }

    public static bool PostAchievement(int achievementID)
    {
        if (!instance.IsReadyToPost())
        {
            return false;
        }
        
        string achievementName = null;
        string iconName = null;
        // Only ID 1 has a name and icon. For any other ID both stay null, and string concatenation
        // then renders them as empty text in the message and icon address.
        switch (achievementID)
        {
            case 1:
            {
                achievementName = "Master of Corn";
                iconName = "corn";
                break;
            }
        }

        instance.message = "I have completed " + achievementName +
            " achievement. Come and see could you achieve this as well!";
        instance.iconURL = "http://www.countrylifegame.example/download/icon-" + iconName + ".jpg";
        instance.PostToWall();
        return true;
    }

    /// <summary>
    /// Opens the feed dialog with this class's fixed link, name and caption. The dialog result is
    /// not handled here.
    /// </summary>
    public static bool ShowShareDialog()
    {
        if (!instance.IsReadyToPost())
        {
            return false;
        }
        
        instance.message = "Let's play Elmedex One-by-One";
        instance.iconURL = "http://www.bookstoredash.example/download/icon-256.jpg";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("link", instance.LINK);
        dictionary.Add("name", instance.LINKNAME);
        dictionary.Add("picture", instance.iconURL);
        dictionary.Add("caption", instance.CAPTION);
        dictionary.Add("description", instance.message);
        FacebookAndroid.showDialog("feed", dictionary);
        return true;
    }

    /// <summary>
    /// Returns false without opening anything when offline. A null or empty receiverId leaves out
    /// the "to" field.
    /// </summary>
    public static bool SendRequest(string receiverId, string message, ICallable callback)
    {
        if (!instance.IsReadyToPost())
        {
            return false;
        }
        
        instance.requestCallback = callback;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("app_id", DataManager.app.appKey);
        dictionary.Add("message", message);
        dictionary.Add("title", "Invite your friends.");
        if (!string.IsNullOrEmpty(receiverId))
        {
            dictionary.Add("to", receiverId);
        }

        // The handlers are added on each call and removed when either one fires, so the result
        // reaches requestCallback once per dialog.
        FacebookManager.dialogCompletedWithUrlEvent += instance.requestCompletedEvent;
        FacebookManager.dialogFailedEvent += instance.requestFailedEvent;
        FacebookAndroid.showDialog("apprequests", dictionary);
        return true;
    }

    private void PostToWall()
    {
        Facebook.instance.postMessageWithLinkAndLinkToImage(message, LINK, LINKNAME, iconURL, CAPTION,
            CompleteHandler);
    }

    private void GetMe()
    {
        Facebook.instance.graphRequest("me", HTTPVerb.GET, null, MeHandler);
    }

    private void MeHandler(string error, object data)
    {
        // A failed "me" request logs the user out and ends the chain, so the friends request and
        // the GetMeAndFriends callback do not run.
        if (error != null)
        {
            Debug.Log("MeHandler:error:" + error);
            FacebookAndroid.logout();
            return;
        }

        // The response is read as a dictionary with "id" and "name" entries; a missing key throws
        // here.
        Dictionary<string, object> dictionary = (Dictionary<string, object>)data;
        meId = (string)dictionary["id"];
        meName = (string)dictionary["name"];
        GetFriends();
    }

    private void GetFriends()
    {
        Facebook.instance.getFriends(FriendsHandler);
    }

    /// <summary>
    /// On an error, or when data holds no "data" list, the friend lists stay empty.
    /// </summary>
    private void FriendsHandler(string error, object data)
    {
        // The lists are cleared first, so repeated calls replace the friends instead of adding to
        // them.
        friendIds.Clear();
        friendNames.Clear();
        // The response is parsed from its text as JSON; e.g. {"data":[{"id":"1","name":"A"}]}
        // gives friendIds ["1"] and friendNames ["A"].
        IDictionary dictionary = error == null ? Json.Deserialize(data.ToString()) as IDictionary : null;
        IList list = dictionary != null ? dictionary["data"] as IList : null;
        foreach (IDictionary friend in list ?? new ArrayList())
        {
            friendIds.Add(friend["id"]);
            friendNames.Add(friend["name"]);
        }

        // The callback and the ready flag run even when loading friends failed, so callers get an
        // empty list rather than no answer.
        DataManager.fbId = meId;
        meAndFriendCallback.Call(new object[0]);
        meAndFriendReady = true;
    }

    private void RequestHandler(string data)
    {
        if (data == "succeeded")
        {
            requestCallback.Call(new object[] { true });
            return;
        }

        requestCallback.Call(new object[] { false });
    }

    /// <summary>
    /// Read-permission login succeeded: the login handlers are removed and publish permission is
    /// requested with an Everyone audience, whose result goes to the reauthorization handlers.
    /// </summary>
    private void LoggedInSucceeded()
    {
        FacebookManager.reauthorizationSucceededEvent += ReauthorizationSucceeded;
        FacebookManager.reauthorizationFailedEvent += ReauthorizationFailed;
        FacebookManager.sessionOpenedEvent -= LoggedInSucceeded;
        FacebookManager.loginFailedEvent -= LoggedInFailed;
        FacebookAndroid.reauthorizeWithPublishPermissions(WRITE_PERMISSION,
            FacebookSessionDefaultAudience.Everyone);
    }

    private void LoggedInFailed(P31Error error)
    {
        FacebookManager.sessionOpenedEvent -= LoggedInSucceeded;
        FacebookManager.loginFailedEvent -= LoggedInFailed;
        // A failed login passes the plugin's error object to the failure callback.
        callBackFailed.Call(new object[] { error });
    }

    private void ReauthorizationSucceeded()
    {
        FacebookManager.reauthorizationSucceededEvent -= ReauthorizationSucceeded;
        FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailed;
        // The connected flag is saved only once publish permission is also granted.
        PlayerPrefs.SetInt("FacebookConnected", 1);
        callBackSucceeded.Call(new object[0]);
    }

    private void ReauthorizationFailed(P31Error error)
    {
        FacebookManager.reauthorizationSucceededEvent -= ReauthorizationSucceeded;
        FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailed;
        callBackFailed.Call(new object[] { error });
    }

    private void requestCompletedEvent(string url)
    {
        // A returned URL that contains "request" counts as sent; any other URL reports false.
        if (url.IndexOf("request") != -1)
        {
            requestCallback.Call(new object[] { true });
        }
        else
        {
            requestCallback.Call(new object[] { false });
        }

        FacebookManager.dialogCompletedWithUrlEvent -= requestCompletedEvent;
        FacebookManager.dialogFailedEvent -= requestFailedEvent;
    }

    private void requestFailedEvent(P31Error error)
    {
        Utils.logObject(error);
        requestCallback.Call(new object[] { false });
        FacebookManager.dialogCompletedWithUrlEvent -= requestCompletedEvent;
        FacebookManager.dialogFailedEvent -= requestFailedEvent;
    }

    private void CompleteHandler(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
        }
        else
        {
            Utils.logObject(result);
        }
    }

    /// <summary>
    /// Checks only network reachability, not whether a Facebook session is open.
    /// </summary>
    private bool IsReadyToPost()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
