// Stand-in for the Prime31 Facebook plug-in (sign-in service): a session opens on login, publish
// permission is granted to an open session, graph "me" and the friend list answer from the
// stand-in user and friends, feed and request dialogs complete with the urls Facebook returns, and
// wall posts get ids that count up. Every answer arrives on a later frame through Engine.Later;
// offline, or with login refused, the failed events fire or the handler gets an error text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public enum HTTPVerb
    {
        GET,
        POST
    }

    public enum FacebookSessionDefaultAudience
    {
        OnlyMe,
        Friends,
        Everyone
    }

    public class P31Error
    {
        public string message;

        public P31Error(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }

    public static class FacebookManager
    {
        public static Action sessionOpenedEvent;
        public static Action<P31Error> loginFailedEvent;
        public static Action reauthorizationSucceededEvent;
        public static Action<P31Error> reauthorizationFailedEvent;
        public static Action<string> dialogCompletedWithUrlEvent;
        public static Action<P31Error> dialogFailedEvent;
    }

    public static class FacebookAndroid
    {
        /// <summary>
        /// Stand-in settings: the user who signs in, the user's friends, and whether the user
        /// declines login and publish permission.
        /// </summary>
        public static string UserId = "1000001";
        public static string UserName = "Player One";
        public static List<KeyValuePair<string, string>> Friends = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("1000002", "Friend Two"),
            new KeyValuePair<string, string>("1000003", "Friend Three")
        };
        public static bool RefuseLogin;

        internal static bool sessionOpen;
        private static int lastId;
        private static List<string> posts = new List<string>();

        /// <summary>
        /// The text of every wall post, from the feed dialog or a direct post, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Posts
        {
            get { return posts.AsReadOnly(); }
        }

        internal static string Offline
        {
            get { return Application.internetReachability == NetworkReachability.NotReachable ? "The Internet connection appears to be offline." : null; }
        }

        public static void init(bool printKeyHash)
        {
        }

        public static bool isSessionValid()
        {
            return sessionOpen;
        }

        public static void loginWithReadPermissions(string[] permissions)
        {
            string error = Offline ?? (RefuseLogin ? "The user denied the app." : null);
            Engine.Later(() =>
            {
                sessionOpen = error == null;
                if (sessionOpen)
                    FacebookManager.sessionOpenedEvent?.Invoke();
                else
                    FacebookManager.loginFailedEvent?.Invoke(new P31Error(error));
            });
        }

        public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
        {
            string error = Offline ?? (RefuseLogin || !sessionOpen ? "The user denied the permissions." : null);
            Engine.Later(() =>
            {
                if (error == null)
                    FacebookManager.reauthorizationSucceededEvent?.Invoke();
                else
                    FacebookManager.reauthorizationFailedEvent?.Invoke(new P31Error(error));
            });
        }

        /// <summary>
        /// A feed dialog posts its description; a request dialog goes to the "to" id, or to every
        /// friend.
        /// </summary>
        public static void showDialog(string dialogType, Dictionary<string, string> parameters)
        {
            string error = Offline;
            Engine.Later(() =>
            {
                if (error != null)
                {
                    FacebookManager.dialogFailedEvent?.Invoke(new P31Error(error));
                    return;
                }
                string url;
                if (dialogType == "feed")
                {
                    url = "fbconnect://success?post_id=" + AddPost(parameters["description"]);
                }
                else
                {
                    string to;
                    IEnumerable<string> ids = parameters.TryGetValue("to", out to) ? new[] { to } : Friends.Select(friend => friend.Key);
                    url = "fbconnect://success?request=" + ++lastId + string.Concat(ids.Select((id, i) => "&to%5B" + i + "%5D=" + id));
                }
                FacebookManager.dialogCompletedWithUrlEvent?.Invoke(url);
            });
        }

        public static void logout()
        {
            sessionOpen = false;
        }

        internal static string AddPost(string message)
        {
            posts.Add(message);
            return UserId + "_" + ++lastId;
        }
    }

    public class Facebook
    {
        private static Facebook single = new Facebook();

        public static Facebook instance
        {
            get { return single; }
        }

        public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
        {
            Answer(completionHandler, () => new Dictionary<string, object> { { "id", FacebookAndroid.AddPost(message) } });
        }

        /// <summary>
        /// Only "me" is known: the signed-in user's id and name.
        /// </summary>
        public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            Answer(completionHandler, () => graphPath == "me"
                ? new Dictionary<string, object> { { "id", FacebookAndroid.UserId }, { "name", FacebookAndroid.UserName } }
                : null);
        }

        /// <summary>
        /// The friend list as JSON text: {"data":[{"id":..,"name":..},...]}.
        /// </summary>
        public void getFriends(Action<string, object> completionHandler)
        {
            Answer(completionHandler, () => JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "data", FacebookAndroid.Friends.Select(friend => new Dictionary<string, string> { { "id", friend.Key }, { "name", friend.Value } }) }
            }));
        }

        /// <summary>
        /// On a later frame: the result for an open session online, else an error text.
        /// </summary>
        private static void Answer(Action<string, object> completionHandler, Func<object> result)
        {
            string error = FacebookAndroid.Offline;
            Engine.Later(() =>
            {
                object value = error == null && FacebookAndroid.sessionOpen ? result() : null;
                completionHandler(value == null ? error ?? "An active access token must be used to query information about the current user." : null, value);
            });
        }
    }

    public static class Utils
    {
        /// <summary>
        /// Logs a readable dump: dictionaries as { key: value, ... }, lists as [ item, ... ].
        /// </summary>
        public static void logObject(object obj)
        {
            Debug.Log(Dump(obj));
        }

        private static string Dump(object obj)
        {
            IDictionary dictionary = obj as IDictionary;
            if (dictionary != null)
                return "{" + Items(dictionary.Keys.Cast<object>().Select(key => Dump(key) + ": " + Dump(dictionary[key]))) + "}";
            if (obj is IEnumerable && !(obj is string))
                return "[" + Items(((IEnumerable)obj).Cast<object>().Select(Dump)) + "]";
            return obj == null ? "null" : obj.ToString();
        }

        private static string Items(IEnumerable<string> items)
        {
            string joined = string.Join(", ", items);
            return joined.Length == 0 ? "" : " " + joined + " ";
        }
    }
}
