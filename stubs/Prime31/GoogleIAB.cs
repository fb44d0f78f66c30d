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
    public string developerPayload;

    public override string ToString()
    {
        return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", developerPayload: " + developerPayload;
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
    public static event Action billingSupportedEvent;

    public static event Action<string> billingNotSupportedEvent;

    public static event Action<GooglePurchase> purchaseSucceededEvent;

    public static event Action<string> purchaseFailedEvent;

    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

    public static event Action<string> consumePurchaseFailedEvent;

    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

    public static event Action<string> queryInventoryFailedEvent;

    internal static void BillingSupported()
    {
        Action handler = billingSupportedEvent;
        if (handler != null)
        {
            handler();
        }
    }

    internal static void BillingNotSupported(string error)
    {
        Action<string> handler = billingNotSupportedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }

    internal static void PurchaseSucceeded(GooglePurchase purchase)
    {
        Action<GooglePurchase> handler = purchaseSucceededEvent;
        if (handler != null)
        {
            handler(purchase);
        }
    }

    internal static void PurchaseFailed(string error)
    {
        Action<string> handler = purchaseFailedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }

    internal static void ConsumeSucceeded(GooglePurchase purchase)
    {
        Action<GooglePurchase> handler = consumePurchaseSucceededEvent;
        if (handler != null)
        {
            handler(purchase);
        }
    }

    internal static void ConsumeFailed(string error)
    {
        Action<string> handler = consumePurchaseFailedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }

    internal static void QuerySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = queryInventorySucceededEvent;
        if (handler != null)
        {
            handler(purchases, skus);
        }
    }

    internal static void QueryFailed(string error)
    {
        Action<string> handler = queryInventoryFailedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }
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
        Engine.Later(delegate
        {
            if (string.IsNullOrEmpty(publicKey))
            {
                GoogleIABManager.BillingNotSupported("No public key given.");
            }
            else
            {
                GoogleIABManager.BillingSupported();
            }
        });
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        Engine.Later(delegate
        {
            if (!PurchasesPay)
            {
                GoogleIABManager.PurchaseFailed("Purchase of " + sku + " was not paid.");
            }
            else if (owned.ContainsKey(sku))
            {
                GoogleIABManager.PurchaseFailed("Item already owned: " + sku);
            }
            else
            {
                lastOrder++;
                GooglePurchase purchase = new GooglePurchase();
                purchase.productId = sku;
                purchase.orderId = "GPA.0000-" + lastOrder.ToString("0000");
                purchase.developerPayload = developerPayload;
                owned[sku] = purchase;
                GoogleIABManager.PurchaseSucceeded(purchase);
            }
        });
    }

    public static void consumeProduct(string sku)
    {
        Engine.Later(delegate
        {
            GooglePurchase purchase;
            if (owned.TryGetValue(sku, out purchase))
            {
                owned.Remove(sku);
                GoogleIABManager.ConsumeSucceeded(purchase);
            }
            else
            {
                GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
            }
        });
    }

    public static void queryInventory(string[] skus)
    {
        Engine.Later(delegate
        {
            if (skus == null)
            {
                GoogleIABManager.QueryFailed("No skus given.");
                return;
            }

            List<GooglePurchase> purchases = new List<GooglePurchase>();
            List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
            {
                GoogleSkuInfo info = new GoogleSkuInfo();
                info.productId = sku;
                infos.Add(info);
                GooglePurchase purchase;
                if (owned.TryGetValue(sku, out purchase))
                {
                    purchases.Add(purchase);
                }
            }

            GoogleIABManager.QuerySucceeded(purchases, infos);
        });
    }
}
