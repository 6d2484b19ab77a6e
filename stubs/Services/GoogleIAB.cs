// Stand-in for the Google Play billing plugin (not the plugin): billing is supported, the inventory
// lists the asked products and nothing owned, and every purchase fails unpaid. Answers come on a
// later frame, as the plugin's do. Only a test's own call may approve purchases or give owned
// products.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
  static bool sIsPurchaseApproved;
  static List<string> sOwnedProductIds = new List<string>();

  /// <summary>
  /// For tests only: lets purchases succeed (or fail again).
  /// </summary>
  public static void ApprovePurchases(bool inIsApproved)
  {
    sIsPurchaseApproved = inIsApproved;
  }

  /// <summary>
  /// For tests only: the products the inventory lists as bought.
  /// </summary>
  public static void SetOwnedProducts(params string[] inProductIds)
  {
    sOwnedProductIds = new List<string>(inProductIds);
  }

  public static void init(string inPublicKey)
  {
    GoogleIABManager.Answer(() => GoogleIABManager.RaiseBillingSupported());
  }

  public static void queryInventory(string[] inSkus)
  {
    List<GooglePurchase> purchases = new List<GooglePurchase>();
    List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
    foreach (string sku in inSkus)
    {
      skus.Add(new GoogleSkuInfo(sku));
      if (sOwnedProductIds.Contains(sku))
      {
        purchases.Add(new GooglePurchase(sku));
      }
    }
    GoogleIABManager.Answer(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skus));
  }

  public static void purchaseProduct(string inSku)
  {
    if (sIsPurchaseApproved)
    {
      GoogleIABManager.Answer(() => GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase(inSku)));
    }
    else
    {
      Debug.Log("GoogleIAB: " + inSku + " not bought: the stand-in takes no payment");
      GoogleIABManager.Answer(() => GoogleIABManager.RaisePurchaseFailed("Unpaid", -1));
    }
  }

  public static void consumeProduct(string inSku)
  {
    sOwnedProductIds.Remove(inSku);
    GoogleIABManager.Answer(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(new GooglePurchase(inSku)));
  }

  public static void unbindService()
  {
  }
}

/// <summary>
/// The plugin's events; the stand-in raises them from its own object on the next frame.
/// </summary>
public class GoogleIABManager : MonoBehaviour
{
  public static event Action billingSupportedEvent;
  public static event Action<string> billingNotSupportedEvent;
  public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
  public static event Action<string> queryInventoryFailedEvent;
  public static event Action<GooglePurchase> purchaseSucceededEvent;
  public static event Action<string, int> purchaseFailedEvent;
  public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
  public static event Action<string> consumePurchaseFailedEvent;

  static GoogleIABManager sInstance;
  static List<Action> sAnswers = new List<Action>();

  internal static void Answer(Action inAnswer)
  {
    if (sInstance == null)
    {
      GameObject go = new GameObject("GoogleIABManager");
      DontDestroyOnLoad(go);
      sInstance = go.AddComponent<GoogleIABManager>();
      sAnswers.Clear();
    }
    sAnswers.Add(inAnswer);
  }

  void Update()
  {
    Action[] answers = sAnswers.ToArray();
    sAnswers.Clear();
    foreach (Action answer in answers)
    {
      answer();
    }
  }

  internal static void RaiseBillingSupported()
  {
    if (billingSupportedEvent != null)
    {
      billingSupportedEvent();
    }
  }

  internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> inPurchases, List<GoogleSkuInfo> inSkus)
  {
    if (queryInventorySucceededEvent != null)
    {
      queryInventorySucceededEvent(inPurchases, inSkus);
    }
  }

  internal static void RaisePurchaseSucceeded(GooglePurchase inPurchase)
  {
    if (purchaseSucceededEvent != null)
    {
      purchaseSucceededEvent(inPurchase);
    }
  }

  internal static void RaisePurchaseFailed(string inError, int inResponse)
  {
    if (purchaseFailedEvent != null)
    {
      purchaseFailedEvent(inError, inResponse);
    }
  }

  internal static void RaiseConsumePurchaseSucceeded(GooglePurchase inPurchase)
  {
    if (consumePurchaseSucceededEvent != null)
    {
      consumePurchaseSucceededEvent(inPurchase);
    }
  }
}

public class GooglePurchase
{
  public enum GooglePurchaseState
  {
    Purchased,
    Canceled,
    Refunded
  }

  public string productId { get; private set; }
  public GooglePurchaseState purchaseState { get; private set; }

  public GooglePurchase(string inProductId)
  {
    productId = inProductId;
    purchaseState = GooglePurchaseState.Purchased;
  }
}

public class GoogleSkuInfo
{
  public string productId { get; private set; }

  public GoogleSkuInfo(string inProductId)
  {
    productId = inProductId;
  }
}
