// Unity engine stand-in: WWW posts its form over HTTP with HttpClient; a coroutine that yields it
// goes on once the answer is in, with its text and error.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    public class WWW
    {
        /// <summary>
        /// The 30-second limit turns a slow answer into an error carrying the exception's message;
        /// Unity's WWW has no timeout.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task<string[]> request;

        public WWW(string url, WWWForm form)
        {
            request = Post(url, form);
        }

        private static async Task<string[]> Post(string url, WWWForm form)
        {
            try
            {
                using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return new[] { body, error };
                }
            }
            catch (Exception e)
            {
                return new[] { string.Empty, e.Message };
            }
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        internal void WaitUntilDone()
        {
            request.Wait();
        }

        public string text
        {
            get { return request.Result[0]; }
        }

        public string error
        {
            get { return request.Result[1]; }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
