/*
 * Handles in-app purchases through two paths, Google Play billing or Tapjoy points, chosen by
 * usingGooglePlay. Callers pass ICallable callbacks that are stored on the single instance and
 * called later from plugin events, so each new Purchase or Restore replaces the callbacks stored
 * before it. Start attaches the event handlers, initializes both plugins and asks for the point
 * balance, which is cached in tapjoyPoint. Product IDs, credit prices and the consumable flag come
 * from DataManager.iap.items, so DataManager must have loaded its config first.
 */
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;

[System.Serializable]
public class IAPManager : MonoBehaviour {
	[System.NonSerialized]
	public static int tapjoyPoint;
	private ICallable callbackGetPoint;
	private ICallable callbackPurchaseSucceeded;
	private ICallable callbackPurchaseFailed;
	private ICallable callbackRestoreSucceeded;
	private ICallable callbackRestoreFailed;
	private bool usingGooglePlay = true;
	private string purchasingItem;
	
	
	[System.NonSerialized]
	private static IAPManager instance;
	
	void Awake () {
		if(instance != null) {
			enabled = false; return;
		}
		DontDestroyOnLoad(gameObject);
		instance = this;
	}
	
	void Start () {
		string googlePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		// Listen to some events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent += purchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		// The handlers are attached before init so that the billing supported or not supported
		// result reaches them.
		GoogleIAB.init(googlePlayPublicKey);

        TapjoyAndroid.init("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY", true);
		TapjoyAndroidManager.getUpdatePointsEvent += UpdatePointEvent;
		// No callback is passed here, so this first reply only fills tapjoyPoint.
		GetPoint(null);
	}
	
	/// <summary>
	/// On the Google path quantity is ignored and the result arrives later through the billing
	/// events as (index, 1) or "failed". On the points path the cost is Credit times quantity: with
	/// Credit 5, quantity 3 and 20 points, 15 points are spent, 5 remain and success gets (index,
	/// 3) at once; with 10 points fail gets "Not enough credit" and nothing is spent.
	/// </summary>
	public static void Purchase (int index, int quantity, ICallable success, ICallable fail) {
		if(instance.usingGooglePlay) {
			instance.callbackPurchaseSucceeded = success; instance.callbackPurchaseFailed = fail;
			GoogleIAB.purchaseProduct(DataManager.iap.items[index].ID, string.Empty);
		} else {
			int price = DataManager.iap.items[index].Credit*quantity;
			if(tapjoyPoint >= price) {
				TapjoyAndroid.spendTapPoints(price);
				// Lowered locally so the next check sees the new balance before the server sends
				// an update.
				tapjoyPoint -= price;
				success.Call(new object[] { index, quantity });
			} else {
				fail.Call(new object[] { "Not enough credit" });
			}
		}
		
	}
	
	/// <summary>
	/// Asks for inventory over every configured SKU; owned items come back through
	/// queryInventorySucceededEvent, which reports them through purchaseSuccess.
	/// </summary>
	public static void Restore (ICallable restoreSuccess, ICallable restoreFail, ICallable purchaseSuccess, ICallable purchaseFail) {
		instance.callbackRestoreSucceeded = restoreSuccess; instance.callbackRestoreFailed = restoreFail;
		instance.callbackPurchaseSucceeded = purchaseSuccess; instance.callbackPurchaseFailed = purchaseFail;
		
		string[] skus = new string[DataManager.iap.items.Count];
		for(int i = 0; i<DataManager.iap.items.Count; i++)
			skus[i] = DataManager.iap.items[i].ID;
		GoogleIAB.queryInventory(skus);
	}
	
	
	/// <summary>
	/// Runs the same inventory query as Restore, so items already owned are reported at startup
	/// through whichever purchase callback is stored.
	/// </summary>
	void billingSupportedEvent () {
		Debug.Log("billingSupportedEvent");
		
		string[] skus = new string[DataManager.iap.items.Count];
		for(int i = 0; i<DataManager.iap.items.Count; i++)
			skus[i] = DataManager.iap.items[i].ID;
		GoogleIAB.queryInventory(skus);
	}
	
	void billingNotSupportedEvent (string error) {
		Debug.Log("billingNotSupportedEvent: " + error);
	}
	
	/// <summary>
	/// Only the exact string "true" marks a consumable; a consumable is consumed first and reported
	/// only from consumePurchaseSucceededEvent, while any other item is reported at once.
	/// </summary>
	void purchaseSuccessful (GooglePurchase purchase) {
		int i = GetProductIndex(purchase.productId);
		if (DataManager.iap.items[i].Consumable == "true") {
			GoogleIAB.consumeProduct(purchase.productId);
		} else {
			callbackPurchaseSucceeded.Call(new object[] { i, 1 });
		}
	}
	
	void purchaseFailed (string error) {
		callbackPurchaseFailed.Call(new object[] { "failed" });
	}
	
	void consumePurchaseSucceededEvent(GooglePurchase purchase) {
		int i = GetProductIndex(purchase.productId);
		callbackPurchaseSucceeded.Call(new object[] { i, 1 });
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
	}
	
	void consumePurchaseFailedEvent(string error) {
		callbackPurchaseFailed.Call(new object[] { "failed" });
		Debug.Log("consumePurchaseFailedEvent: " + error);
	}
	
	/// <summary>
	/// Each owned purchase follows the same rule as purchaseSuccessful: consumables are consumed
	/// first, other items are reported right away as (index, 1).
	/// </summary>
	void queryInventorySucceededEvent(System.Collections.Generic.List<GooglePurchase> purchases, System.Collections.Generic.List<GoogleSkuInfo> skus) {
		for(int i = 0; i<purchases.Count; i++) {
			int j = GetProductIndex(purchases[i].productId);
			if (DataManager.iap.items[j].Consumable == "true") {
				GoogleIAB.consumeProduct(purchases[i].productId);
			} else {
				callbackPurchaseSucceeded.Call(new object[] { j, 1 });
			}
		}
		Debug.Log (string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
	}
	
	void queryInventoryFailedEvent(string error) {
		Debug.Log("queryInventoryFailedEvent: " + error);
	}
	
	public static void ShowOffer () {
		TapjoyAndroid.showOffers();
	}
	
	public static void ShowFullScreenAd () {
		TapjoyAndroid.showFullScreenAd();
	}
	
	public static void GetPoint (ICallable callback) {
		instance.callbackGetPoint = callback;
		TapjoyAndroid.getTapPoints();
	}
	
	public static void SpendPoint (int val) {
		TapjoyAndroid.spendTapPoints(val);
	}
	
	/// <summary>
	/// The callback receives the new value as its argument before the cached balance is updated.
	/// </summary>
	void UpdatePointEvent (int point) {
		if(callbackGetPoint != null)
			callbackGetPoint.Call(new object[] { point });
		tapjoyPoint = point;
	}
	
	/// <summary>
	/// Linear search by ID; when nothing matches it returns 0, the same index as the first item.
	/// </summary>
	public int GetProductIndex (string productId) {
		int index = 0;
		for(int i = 0; i<DataManager.iap.items.Count; i++) {
			if(productId == DataManager.iap.items[i].ID) {
				index = i;
				break;
			}	
		}
		return index;
	}
}
