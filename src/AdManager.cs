/*
 * Keeps a single AdManager alive across scene loads. The first instance to wake becomes the shared
 * static instance and is kept by DontDestroyOnLoad, while any later copy turns itself off.
 */
using UnityEngine;

[System.Serializable]
public class AdManager : MonoBehaviour {

	private string adMobBannerID = "YOUR_ADMOB_BANNER_ID";
	private string adMobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
	private string[] adMobTestDevices = new string[] {"YOUR_TEST_DEVICE_ID"};
	
	private string chartBoostID = "YOUR_CHARTBOOST_APP_ID";
	private string chartBoostKey = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	[System.NonSerialized]
	private static AdManager instance;
	
	private void Awake() {
		
		// A second copy is only disabled, not destroyed, so its GameObject stays in the scene but
		// its Update never runs.
		if (instance != null) {
			enabled = false;
			return;
		}
		
		DontDestroyOnLoad(gameObject);
	
		instance = this;
	}


	public virtual void  Start (){
		
	}
	
	public virtual void  Update (){
		
	}
	
	public static void  ShowAd (){
		
	}
	
	public static void  HideAd (){
		
	}
	
	public static void  ShowInterstitial (){
		
	}
	
}
