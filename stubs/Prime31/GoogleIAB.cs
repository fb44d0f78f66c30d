// Stand-in for the Prime31 Google Play in-app billing plug-in (billing service): it answers
// unpaid, so a purchase fails, unless a test's own call sets PurchasesPay; a paid product is owned
// until it is consumed, and the inventory lists the owned products. Every answer arrives on a
// later frame through Engine.Later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public string productId;
    public string orderId;

    public override string ToString()
    {
        return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId;
    }
}

public class GoogleSkuInfo
{
    public string productId;

    public override string ToString()
    {
        return "<GoogleSkuInfo> productId: " + productId;
    }
}

public static class GoogleIABManager
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
}

public static class GoogleIAB
{
    /// <summary>
    /// Stand-in setting, for tests only: when true purchases are paid; by default they fail unpaid.
    /// </summary>
    public static bool PurchasesPay;

    private static Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
    private static int lastOrder;

    public static void init(string publicKey)
    {
        Engine.Later(() => GoogleIABManager.billingSupportedEvent?.Invoke());
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        Engine.Later(() =>
        {
            if (!PurchasesPay)
            {
                GoogleIABManager.purchaseFailedEvent?.Invoke("Purchase of " + sku + " was not paid.");
                return;
            }
            lastOrder++;
            GooglePurchase purchase = new GooglePurchase { productId = sku, orderId = "GPA.0000-" + lastOrder.ToString("0000") };
            owned[sku] = purchase;
            GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase);
        });
    }

    public static void consumeProduct(string sku)
    {
        Engine.Later(() =>
        {
            GooglePurchase purchase;
            if (owned.TryGetValue(sku, out purchase) && owned.Remove(sku))
                GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(purchase);
            else
                GoogleIABManager.consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku);
        });
    }

    public static void queryInventory(string[] skus)
    {
        Engine.Later(() =>
        {
            List<GooglePurchase> purchases = new List<GooglePurchase>();
            List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
            {
                infos.Add(new GoogleSkuInfo { productId = sku });
                if (owned.ContainsKey(sku))
                    purchases.Add(owned[sku]);
            }
            GoogleIABManager.queryInventorySucceededEvent?.Invoke(purchases, infos);
        });
    }
}
