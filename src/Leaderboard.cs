/*
 * Fetches and submits leaderboard scores through HTTP POST coroutines built on Unity's WWW and
 * WWWForm. GetScores fills three parallel lists from the JSON reply and then runs the callback,
 * which is expected to read those lists. SubmitScore posts a single entry and only logs an error.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Leaderboard : MonoBehaviour
{
    	/// <summary>
    	/// These are parallel lists: index i in ids, scores and names describes the same row. All
    	/// three keep the strings exactly as the reply gave them.
    	/// </summary>
    	[HideInInspector] public List<string> ids = new List<string>();
        [HideInInspector] public List<string> scores = new List<string>();
        [HideInInspector] public List<string> names = new List<string>();

		public string webURL = "https://cloud.example/api/leaderboard";

        public virtual IEnumerator GetScores(int limit, List<string> friends, Boo.Lang.ICallable callback)
        {
		// Fresh lists are made before the request is sent, so after a failed request the callback
		// sees empty lists instead of the previous results.
		ids = new List<string>();
		scores = new List<string>();
		names = new List<string>();
        
                WWWForm form = new WWWForm();
                form.AddField("limit", limit);
                if (friends != null)
                {
                        foreach (string friend in friends)
                                form.AddField("fbid[]", friend);
                }
                
                WWW w = new WWW (webURL + "/getscore", form);
                yield return w;
                if (w.error == null)
                {
					// The reply is read as a JSON object whose data entry is a list of rows, each
					// with string fbid, name and score fields.
					IDictionary result = MiniJSONDecode.Json.Deserialize(w.text) as IDictionary;
					IList rows = result["data"] as IList;
					foreach (IDictionary row in rows)
					{
						ids.Add((string)row["fbid"]);
						names.Add((string)row["name"]);
						scores.Add((string)row["score"]);
					}

                }else{
					Debug.Log("error: " + w.error);
                }
          		callback.Call(new object[0]);
        }

        public virtual IEnumerator SubmitScore (string fbid, string name, int score)
        {
                WWWForm form = new WWWForm();
                form.AddField("fbid", fbid);
                form.AddField("name", name);
                form.AddField("score", score.ToString());

                WWW w = new WWW (webURL + "/submitscore", form);
                yield return w;
                if (w.error != null)
                        Debug.Log("error: " + w.error);

        }
}
