// Stand-in for the Prime31 Facebook plug-in (sign-in service): a session opens on login, publish
// permission is granted to an open session, graph "me" and the friend list answer from the
// stand-in user and friends, feed and request dialogs complete with the urls Facebook returns, and
// wall posts get ids that count up. Every answer arrives on a later frame through Engine.Later;
// offline, or with login refused, the failed events fire or the handler gets an error text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public enum HTTPVerb
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    public enum FacebookSessionDefaultAudience
    {
        None,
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
        public static event Action sessionOpenedEvent;

        public static event Action<P31Error> loginFailedEvent;

        public static event Action reauthorizationSucceededEvent;

        public static event Action<P31Error> reauthorizationFailedEvent;

        public static event Action<string> dialogCompletedWithUrlEvent;

        public static event Action<P31Error> dialogFailedEvent;

        internal static void SessionOpened()
        {
            Action handler = sessionOpenedEvent;
            if (handler != null)
            {
                handler();
            }
        }

        internal static void LoginFailed(P31Error error)
        {
            Action<P31Error> handler = loginFailedEvent;
            if (handler != null)
            {
                handler(error);
            }
        }

        internal static void ReauthorizationSucceeded()
        {
            Action handler = reauthorizationSucceededEvent;
            if (handler != null)
            {
                handler();
            }
        }

        internal static void ReauthorizationFailed(P31Error error)
        {
            Action<P31Error> handler = reauthorizationFailedEvent;
            if (handler != null)
            {
                handler(error);
            }
        }

        internal static void DialogCompleted(string url)
        {
            Action<string> handler = dialogCompletedWithUrlEvent;
            if (handler != null)
            {
                handler(url);
            }
        }

        internal static void DialogFailed(P31Error error)
        {
            Action<P31Error> handler = dialogFailedEvent;
            if (handler != null)
            {
                handler(error);
            }
        }
    }

    public static class FacebookAndroid
    {
        /// <summary>
        /// Stand-in setting: the id of the user who signs in.
        /// </summary>
        public static string UserId = "1000001";

        /// <summary>
        /// Stand-in setting: the name of the user who signs in.
        /// </summary>
        public static string UserName = "Player One";

        /// <summary>
        /// Stand-in setting: the user's friends as (id, name) pairs.
        /// </summary>
        public static List<KeyValuePair<string, string>> Friends = DefaultFriends();

        /// <summary>
        /// Stand-in setting: when true the user declines login and publish permission.
        /// </summary>
        public static bool RefuseLogin;

        private static bool sessionOpen;
        private static bool canPublish;
        private static int lastPostId;
        private static int lastRequestId;
        private static List<string> posts = new List<string>();
        private static List<string> requests = new List<string>();

        /// <summary>
        /// Inspection: the text of every wall post, from the feed dialog or a direct post, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Posts
        {
            get { return posts.AsReadOnly(); }
        }

        /// <summary>
        /// Inspection: every request sent, as "id: message -> recipient ids", oldest first.
        /// </summary>
        public static IReadOnlyList<string> Requests
        {
            get { return requests.AsReadOnly(); }
        }

        /// <summary>
        /// Inspection: whether publish permission has been granted to the open session.
        /// </summary>
        public static bool CanPublish
        {
            get { return canPublish; }
        }


        private static List<KeyValuePair<string, string>> DefaultFriends()
        {
            List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
            friends.Add(new KeyValuePair<string, string>("1000002", "Friend Two"));
            friends.Add(new KeyValuePair<string, string>("1000003", "Friend Three"));
            return friends;
        }

        internal static bool Offline
        {
            get { return Application.internetReachability == NetworkReachability.NotReachable; }
        }

        internal static bool SessionOpen
        {
            get { return sessionOpen; }
        }

        public static void init(bool printKeyHash)
        {
            // Nothing to set up: there is no cached session on this device.
        }

        public static bool isSessionValid()
        {
            return sessionOpen;
        }

        public static void loginWithReadPermissions(string[] permissions)
        {
            bool offline = Offline;
            Engine.Later(delegate
            {
                if (offline)
                {
                    FacebookManager.LoginFailed(new P31Error("The Internet connection appears to be offline."));
                }
                else if (RefuseLogin)
                {
                    FacebookManager.LoginFailed(new P31Error("The user denied the app."));
                }
                else
                {
                    sessionOpen = true;
                    FacebookManager.SessionOpened();
                }
            });
        }

        public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
        {
            bool offline = Offline;
            Engine.Later(delegate
            {
                if (offline)
                {
                    FacebookManager.ReauthorizationFailed(new P31Error("The Internet connection appears to be offline."));
                }
                else if (!sessionOpen)
                {
                    FacebookManager.ReauthorizationFailed(new P31Error("No open session to reauthorize."));
                }
                else if (RefuseLogin)
                {
                    FacebookManager.ReauthorizationFailed(new P31Error("The user denied the permissions."));
                }
                else
                {
                    canPublish = true;
                    FacebookManager.ReauthorizationSucceeded();
                }
            });
        }

        public static void showDialog(string dialogType, Dictionary<string, string> parameters)
        {
            bool offline = Offline;
            Engine.Later(delegate
            {
                if (offline)
                {
                    FacebookManager.DialogFailed(new P31Error("The Internet connection appears to be offline."));
                }
                else if (dialogType == "feed")
                {
                    string postId = AddPost(Parameter(parameters, "description"));
                    FacebookManager.DialogCompleted("fbconnect://success?post_id=" + postId);
                }
                else if (dialogType == "apprequests")
                {
                    FacebookManager.DialogCompleted(SendRequest(parameters));
                }
                else
                {
                    FacebookManager.DialogFailed(new P31Error("Unknown dialog: " + dialogType));
                }
            });
        }

        public static void logout()
        {
            sessionOpen = false;
            canPublish = false;
        }

        internal static string AddPost(string message)
        {
            lastPostId++;
            posts.Add(message);
            return UserId + "_" + lastPostId;
        }

        /// <summary>
        /// The request goes to the "to" ids, or, when none are given, to every friend (the dialog's
        /// friend picker); with nobody to send to the dialog ends without a request.
        /// </summary>
        private static string SendRequest(Dictionary<string, string> parameters)
        {
            List<string> to = new List<string>();
            string given = Parameter(parameters, "to");
            if (!string.IsNullOrEmpty(given))
            {
                foreach (string id in given.Split(','))
                {
                    if (id.Trim().Length > 0)
                    {
                        to.Add(id.Trim());
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, string> friend in Friends)
                {
                    to.Add(friend.Key);
                }
            }

            if (to.Count == 0)
            {
                return "fbconnect://success";
            }

            lastRequestId++;
            requests.Add(lastRequestId + ": " + Parameter(parameters, "message") + " -> " + string.Join(",", to));
            StringBuilder url = new StringBuilder("fbconnect://success?request=" + lastRequestId);
            for (int i = 0; i < to.Count; i++)
            {
                url.Append("&to%5B" + i + "%5D=" + Uri.EscapeDataString(to[i]));
            }

            return url.ToString();
        }

        private static string Parameter(Dictionary<string, string> parameters, string key)
        {
            string value;
            if (parameters != null && parameters.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }

    public class Facebook
    {
        private static Facebook single = new Facebook();

        private Facebook()
        {
        }

        public static Facebook instance
        {
            get { return single; }
        }

        public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
        {
            bool offline = FacebookAndroid.Offline;
            Engine.Later(delegate
            {
                if (offline)
                {
                    Answer(completionHandler, "The Internet connection appears to be offline.", null);
                }
                else if (!FacebookAndroid.SessionOpen)
                {
                    Answer(completionHandler, "An active access token must be used to query information about the current user.", null);
                }
                else
                {
                    Dictionary<string, object> result = new Dictionary<string, object>();
                    result.Add("id", FacebookAndroid.AddPost(message));
                    Answer(completionHandler, null, result);
                }
            });
        }

        /// <summary>
        /// Only the "me" path is known: it answers the signed-in user's id and name.
        /// </summary>
        public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            bool offline = FacebookAndroid.Offline;
            Engine.Later(delegate
            {
                if (offline)
                {
                    Answer(completionHandler, "The Internet connection appears to be offline.", null);
                }
                else if (!FacebookAndroid.SessionOpen)
                {
                    Answer(completionHandler, "An active access token must be used to query information about the current user.", null);
                }
                else if (graphPath == "me" && httpMethod == HTTPVerb.GET)
                {
                    Dictionary<string, object> me = new Dictionary<string, object>();
                    me.Add("id", FacebookAndroid.UserId);
                    me.Add("name", FacebookAndroid.UserName);
                    Answer(completionHandler, null, me);
                }
                else
                {
                    Answer(completionHandler, "Unknown graph path: " + httpMethod + " " + graphPath, null);
                }
            });
        }

        /// <summary>
        /// Answers the friend list as JSON text: {"data":[{"id":..,"name":..},...]}.
        /// </summary>
        public void getFriends(Action<string, object> completionHandler)
        {
            bool offline = FacebookAndroid.Offline;
            Engine.Later(delegate
            {
                if (offline)
                {
                    Answer(completionHandler, "The Internet connection appears to be offline.", null);
                }
                else if (!FacebookAndroid.SessionOpen)
                {
                    Answer(completionHandler, "An active access token must be used to query information about the current user.", null);
                }
                else
                {
                    List<Dictionary<string, string>> data = new List<Dictionary<string, string>>();
                    foreach (KeyValuePair<string, string> friend in FacebookAndroid.Friends)
                    {
                        Dictionary<string, string> row = new Dictionary<string, string>();
                        row.Add("id", friend.Key);
                        row.Add("name", friend.Value);
                        data.Add(row);
                    }

                    Dictionary<string, object> answer = new Dictionary<string, object>();
                    answer.Add("data", data);
                    Answer(completionHandler, null, JsonSerializer.Serialize(answer));
                }
            });
        }

        private static void Answer(Action<string, object> completionHandler, string error, object result)
        {
            if (completionHandler != null)
            {
                completionHandler(error, result);
            }
        }
    }

    public static class Utils
    {
        /// <summary>
        /// Logs a readable dump: dictionaries as { key: value, ... }, lists as [ item, ... ].
        /// </summary>
        public static void logObject(object obj)
        {
            StringBuilder text = new StringBuilder();
            Dump(obj, text);
            Debug.Log(text.ToString());
        }

        private static void Dump(object obj, StringBuilder text)
        {
            if (obj == null)
            {
                text.Append("null");
            }
            else if (obj is string)
            {
                text.Append((string)obj);
            }
            else if (obj is IDictionary)
            {
                IDictionary dictionary = (IDictionary)obj;
                text.Append("{");
                bool first = true;
                foreach (DictionaryEntry entry in dictionary)
                {
                    text.Append(first ? " " : ", ");
                    first = false;
                    Dump(entry.Key, text);
                    text.Append(": ");
                    Dump(entry.Value, text);
                }

                text.Append(first ? "}" : " }");
            }
            else if (obj is IEnumerable)
            {
                text.Append("[");
                bool first = true;
                foreach (object item in (IEnumerable)obj)
                {
                    text.Append(first ? " " : ", ");
                    first = false;
                    Dump(item, text);
                }

                text.Append(first ? "]" : " ]");
            }
            else
            {
                text.Append(obj.ToString());
            }
        }
    }
}
