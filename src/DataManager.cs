/*
 * Keeps game-wide data in static fields: a player profile and eight config objects, each filled
 * from XML text. Awake keeps the first instance across scene loads, creates the objects and loads
 * every config from built-in resources. The static methods reach file paths and coroutines through
 * that instance, so Awake must run before any of them. The profile is read from a file under the
 * persistent data path, or from a bundled template when no file exists, and is written back as
 * XML. Coroutines also load, save or clear the profile on a remote server by posting form fields
 * and reading a JSON status.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class DataManager : MonoBehaviour {
	[System.NonSerialized]
	[HideInInspector]
	public static PlayerProfile player;
	[System.NonSerialized]
	[HideInInspector]
	public static AppConfig app;
	[System.NonSerialized]
	[HideInInspector]
	public static IAPConfig iap;
	[System.NonSerialized]
	[HideInInspector]
	public static ShareConfig share;
	[System.NonSerialized]
	[HideInInspector]
	public static PlayerSkillConfig playerSkill;
	[System.NonSerialized]
	[HideInInspector]
	public static StageConfig stage;
	[System.NonSerialized]
	[HideInInspector]
	public static MonsterSkillConfig monsterSkill;
	[System.NonSerialized]
	[HideInInspector]
	public static MonsterConfig monster;
	[System.NonSerialized]
	[HideInInspector]
	public static DialogConfig dialog;
	
	private string dataPath;
	private string debugMsg;
	/// <summary>
	/// Written after the profile XML on cloud save; on cloud load the server data is split on this
	/// text and only the first piece is used.
	/// </summary>
	private string profileSeparator = "[End of ProEngine Profile]";
	
	[System.NonSerialized]
	private static DataManager instance;
	[System.NonSerialized]
	public static string fbId = "00000";
	
	void Awake () {
		// A later copy, for example from reloading the scene that holds this object, only disables
		// itself, so the statics built by the first instance are kept.
		if(instance != null) {
			enabled = false; return;
		}
		DontDestroyOnLoad(gameObject);
		instance = this;
		
		// Initialize Config
		player = new PlayerProfile();
		app = new AppConfig();
		iap = new IAPConfig();
		share = new ShareConfig();
		playerSkill = new PlayerSkillConfig();
		stage = new StageConfig();
		monsterSkill = new MonsterSkillConfig();
		monster = new MonsterConfig();
		dialog = new DialogConfig();
		// LoadConfig reads through instance, so it has to come after the assignment above; it uses
		// resources only, so setting dataPath afterwards does not affect it.
		LoadConfig();
		
		// Folder that holds the profile file; ReadProfile, SaveProfile and ResetProfile all build
		// their paths from it.
		dataPath = System.IO.Path.Combine(Application.persistentDataPath, "Data");
	}
	
	/// <summary>
	/// Each config is filled in a fixed order from a text asset under Resources/Config whose name
	/// is the file name without its extension, for example "appconfig.xml" is loaded as
	/// "Config/appconfig".
	/// </summary>
	public static void LoadConfig () {
		string xml = instance.ReadConfig("appconfig.xml");
		app.Init(xml);
		xml = instance.ReadConfig("iapconfig.xml");
		iap.Init(xml);
		xml = instance.ReadConfig("shareconfig.xml");
		share.Init(xml);
		xml = instance.ReadConfig("playerskillconfig.xml");
		playerSkill.Init(xml);
		xml = instance.ReadConfig("stageconfig.xml");
		stage.Init(xml);
		xml = instance.ReadConfig("monsterskillconfig.xml");
		monsterSkill.Init(xml);
		xml = instance.ReadConfig("monsterconfig.xml");
		monster.Init(xml);
		xml = instance.ReadConfig("dialogconfig.xml");
		dialog.Init(xml);
	}
	
	public static void LoadProfile () {
		LoadFromLocal();
	}
	
	public static void LoadFromLocal () {
		string xml = instance.ReadProfile("playerprofile.xml");
		player.Init(xml);
	}
	
	/// <summary>
	/// The folder is created first because StreamWriter does not create missing directories; the
	/// whole file is overwritten, and the integrity record is taken only after the write is closed.
	/// </summary>
	public static void SaveProfile () {
		if(!System.IO.Directory.Exists(instance.dataPath))
			System.IO.Directory.CreateDirectory(instance.dataPath);
		System.IO.StreamWriter writer = new System.IO.StreamWriter(System.IO.Path.Combine(instance.dataPath, "playerprofile.xml"));
		writer.Write(player.GetXML());
		writer.Close();
		AppManager.RecordIntegrity();
	}
	
	/// <summary>
	/// Deletes every file directly inside the data folder, not only the profile, and leaves
	/// subfolders alone; with no folder it does nothing. After this, ReadProfile falls back to the
	/// template.
	/// </summary>
	public static void ResetProfile () {
		if(!System.IO.Directory.Exists(instance.dataPath))
			return;
		System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(instance.dataPath);
		foreach(System.IO.FileInfo info in directory.GetFiles()) {
			info.Delete();
		}
	}
	
	/// <summary>
	/// Coroutine, so it must be run with StartCoroutine. If the response is not JSON or its status
	/// is not "succeeded", the profile is left as it was. Zero stored rows means the local file or
	/// template is used; otherwise the first piece before the separator becomes the profile. The
	/// callback runs in every case, with no arguments.
	/// </summary>
	public static IEnumerator LoadFromCloud (ICallable callback) {
		WWWForm form = new WWWForm();
		form.AddField("app_key", app.appKey);
		form.AddField("app_secret", app.appSecret);
		form.AddField("fbid", fbId);
		WWW w = new WWW(app.serverURL+"/storage/load", form);
		yield return w;
		System.Collections.IDictionary result = MiniJSONDecode.Json.Deserialize(w.text) as System.Collections.IDictionary;
		if(result != null && "succeeded".Equals(result["status"])) {
			// Convert.ToInt64 accepts whichever numeric type the JSON decoder produced for
			// num_rows.
			if(System.Convert.ToInt64(result["num_rows"]) == 0) {
				LoadFromLocal();
			} else {
				string[] separator = new string[1] { instance.profileSeparator };
				string[] profiles = (result["data"] as string).Split(separator, System.StringSplitOptions.None);
				player.Init(profiles[0]);
			}
		}
		if(callback != null)
			callback.Call(new object[0]);
	}
	
	public static IEnumerator SaveToCloud (ICallable callback) {
		WWWForm form = new WWWForm();
		form.AddField("app_key", app.appKey);
		form.AddField("app_secret", app.appSecret);
		form.AddField("fbid", fbId);
		
		string data = string.Empty;
		// The stored text is the profile XML followed by the separator, so splitting it in
		// LoadFromCloud gives the XML as element 0 and an empty string after it.
		data += player.GetXML() + instance.profileSeparator;
		
		form.AddField("data", data);
		WWW w = new WWW(app.serverURL+"/storage/save", form);
		yield return w;
		System.Collections.IDictionary result = MiniJSONDecode.Json.Deserialize(w.text) as System.Collections.IDictionary;
		if(result != null && "succeeded".Equals(result["status"])) {
		}
		// The callback runs whatever the server answered, so callers cannot tell success from
		// failure through it.
		if(callback != null)
			callback.Call(new object[0]);
	}
	
	/// <summary>
	/// The remove response is not checked: once the request finishes, the current profile is
	/// uploaded again and the callback is passed on, so it fires only after that save.
	/// </summary>
	public static IEnumerator ResetCloudData (ICallable callback) {
		WWWForm form = new WWWForm();
		form.AddField("app_key", app.appKey);
		form.AddField("app_secret", app.appSecret);
		form.AddField("fbid", fbId);
		WWW w = new WWW(app.serverURL+"/storage/remove", form);
		yield return w;
		instance.StartCoroutine(SaveToCloud(callback));
	}
	
	string ReadProfile (string fileName) {
		string xml;
		if(System.IO.File.Exists(System.IO.Path.Combine(dataPath, fileName))) {
			System.IO.StreamReader reader = new System.IO.StreamReader(System.IO.Path.Combine(dataPath, fileName));
			xml = reader.ReadToEnd();
			reader.Close();
		} else {
			// Resources.Load takes a path without an extension, so "playerprofile.xml" becomes
			// "Template/playerprofile".
			string name = fileName.Substring(0, fileName.LastIndexOf("."));
			TextAsset asset = Resources.Load("Template/"+name) as TextAsset;
			xml = asset.text;
		}
		
		return xml;
	}
	
	string ReadConfig (string fileName) {
		string name = fileName.Substring(0, fileName.LastIndexOf("."));
		TextAsset asset = Resources.Load("Config/"+name) as TextAsset;
		return asset.text;
	}
}
