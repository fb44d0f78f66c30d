/*
 * Enables remote push by calling a static method on an Android Java activity class, passing it the
 * name of this object so the Java side can send the push ID back to OnRegistered. OnRegistered
 * stores the ID and posts it with the player's social ID to the game server; a "succeeded" reply
 * sets a PushRegistered flag in PlayerPrefs. Local notifications are scheduled and cancelled by
 * type, with each type's notification ID kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PushManager : MonoBehaviour {
	[System.NonSerialized]
	private static PushManager instance;
	[System.NonSerialized]
	private static string apid;

	[System.NonSerialized]
	private static Dictionary<string, int> userInfo = new Dictionary<string, int>();

	void Awake () {
		if (instance != null) {
			this.enabled = false;
			return;
		}
		DontDestroyOnLoad(gameObject);
		instance = this;
	}

	void Start () {
	}

	public static void Register () {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject curAct = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass mainActivity = new AndroidJavaClass("th.co.dralano.push.MainActivity");
		// The object name is read when Register is called, so the Java side targets whatever this
		// object is named at that moment.
		mainActivity.SetStatic<string>("gameObjectName", instance.gameObject.name);
		mainActivity.CallStatic("enablePush", curAct);
	}

	/// <summary>
	/// Cancelling first and storing the returned ID under "notif_" plus the type, for example
	/// "notif_daily", keeps at most one tracked notification per type.
	/// </summary>
	public static void ScheduleLocalNotification (string type, string title, string message, int delay) {
		CancelLocalNotification(type);
		PlayerPrefs.SetInt("notif_" + type, ELANManager.SendNotification(title, message, delay));
	}

	public static void CancelLocalNotification (string type) {
		// PlayerPrefs.GetInt returns 0 for a missing key, so 0 is passed when nothing of this type
		// was stored.
		ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notif_" + type));
	}

	public static void CancelAllLocalNotifications () {
		ELANManager.CancelAllNotifications();
	}

	void OnRegistered (string _apid) {
		Debug.Log("Urban Airship Registered succeeded: APID = " + _apid);
		apid = _apid;
		StartCoroutine(SubmitDevice());
	}

	/// <summary>
	/// Uses SocialManager.meId rather than DataManager.fbId for the fbid field, and stops quietly
	/// when the reply is not JSON.
	/// </summary>
	IEnumerator SubmitDevice () {
		WWWForm form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("fbid", SocialManager.meId);
		form.AddField("os", "android");
		form.AddField("apid", apid);
		
		WWW www = new WWW(DataManager.app.serverURL + "/usage/add", form);
		yield return www;
		IDictionary result = (MiniJSONDecode.Json.Deserialize(www.text)  as IDictionary);
		if (result == null) yield break;
		Debug.Log(result["status"]);
		if ("succeeded".Equals(result["status"])) {
			PlayerPrefs.SetInt("PushRegistered", 1);
		}
	}
}
