/*
 * Wraps Google Play in-app billing with one persistent instance. It initializes billing, queries
 * the inventory to learn which configured products exist and which are owned, and runs one
 * purchase at a time. Callers invoke Purchase and listen to the Transaction events. Consumables
 * are consumed right after purchase, and their success is reported once consumption succeeds.
 * Shared flags gate Purchase: billing must be allowed, a product list must have returned, and no
 * other purchase may be in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoStore : MonoBehaviour {
	
	public delegate void OnAction();
	public event OnAction HandleTransactionStart;
	public delegate void OnFail(string inError);
	public event OnFail HandleTransactionCancel;
	public event OnFail HandleTransactionFail;
	public delegate void OnTransaction(ProductInfo inProductInfo);
	public event OnTransaction HandleTransactionSuccess;
	public event OnTransaction HandleTransactionRefund;
		
	public static NoStore sInstance;
	

	/// <summary>
	/// When on, each successful inventory query appends the four Android test product ids to the
	/// product list.
	/// </summary>
	public bool mIsDebugAndroid;
	
	public enum DebugTransactionType{kSuccess, kFail, kCancel}
	public  DebugTransactionType mDebugTrans;
	
	/// <summary>
	/// Passed to GoogleIAB.init in Start; an empty key only logs a warning.
	/// </summary>
	public  string mIABPublicKey = string.Empty;
	
	/// <summary>
	/// Order matters: Purchase(int) indexes into this list, and GetProductIds sends ids in this
	/// order.
	/// </summary>
	public  List<ProductInfo> mProductInfos;
	
	/// <summary>
	/// True once an inventory query has succeeded; a failed query clears it again.
	/// </summary>
	private bool mIsProductListReturned;
	private bool mIsProductListProcessing;
	/// <summary>
	/// Set by the billing-supported callback or when Start finds no network; cleared when billing
	/// is not supported.
	/// </summary>
	private bool mIsPurchaseAllowed;
	/// <summary>
	/// Marks a purchase in flight. It is set just before purchaseProduct and cleared when the
	/// purchase or consume step finishes or fails, or when DebugTransaction ends.
	/// </summary>
	private bool mIsProcessing;
	
	/// <summary>
	/// When not empty, the query callbacks clear it and either retry Purchase with it or report "No
	/// List".
	/// </summary>
	private string mPurchaseRequestedProductId = string.Empty;
		
	void Awake () {
		
		if (sInstance == null)
		{
			sInstance = this;
			// Keeps the store alive across scene loads so its purchase state and subscriptions
			// survive.
			DontDestroyOnLoad(gameObject);
			if (mIsDebugAndroid){
				Debug.LogWarning("NoStoreKit: mIsDebugAndroid is ON!");
			}
		}
		else if (sInstance != this)
		{
			Destroy(gameObject);
		}
	}
	
	IEnumerator Start () {
		if (mIABPublicKey == string.Empty){
			Debug.LogWarning("NoStoreKit:IAB Key Not Set");
		}
		
		yield return null;
		// Android ids, where set, replace the generic id, so all later lookups and queries use
		// them.
		for (int i = 0; i < mProductInfos.Count; i++){
			if (mProductInfos[i].mProductIdAndroid != string.Empty){
				mProductInfos[i].mProductId = mProductInfos[i].mProductIdAndroid;
			}
		}
		
		GoogleIABManager.billingSupportedEvent += OnIABBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnIABBillingNotSupported;
		
		// When offline at start, billing is not initialized here but purchases are still marked
		// allowed; Purchase then fails on its own network check while offline.
		if (Application.internetReachability !=  NetworkReachability.NotReachable)
		{
			GoogleIAB.init(mIABPublicKey);
		}
		else
		{
			mIsPurchaseAllowed = true;
		}
	}
	
	IEnumerator DebugTransaction(string inProductId){
		Debug.Log("NoStoreKit: DebugTransaction");
		// Waits three seconds, then reports the outcome chosen by mDebugTrans; a success passes
		// null when the id is not in the list.
		yield return new WaitForSeconds(3);
		switch (mDebugTrans)
		{
		case DebugTransactionType.kSuccess:
			if (HandleTransactionSuccess != null){
				HandleTransactionSuccess.Invoke(GetProductInfo(inProductId));
			}
			break;
		case DebugTransactionType.kFail:
			if (HandleTransactionFail != null){
				HandleTransactionFail.Invoke("Debug Fail");
			}
			break;
		case DebugTransactionType.kCancel:
			if (HandleTransactionCancel != null){
				HandleTransactionCancel.Invoke("Debug Cancel");
			}
			break;
		}
		mIsProcessing = false;
	}
		
	string[] GetProductIds(){
		string[] retVal = new string[mProductInfos.Count];
		for (int i = 0; i < mProductInfos.Count; i++){
			retVal[i] = mProductInfos[i].mProductId;
		}
		return retVal;		
	}
	
	/// <summary>
	/// Linear search by id that returns the first match, or null when none matches.
	/// </summary>
	ProductInfo GetProductInfo(string inProductId){
		for (int i = 0; i < mProductInfos.Count; i++){
			if (mProductInfos[i].mProductId == inProductId){
				return mProductInfos[i];
			}
		}
		return null;
	}
	
	public void Purchase(int inProductIndex){
		// An out-of-range index returns without firing any event, not even TransactionStart.
		if (inProductIndex < 0 || inProductIndex >= mProductInfos.Count){
			return;
		}
		Purchase(mProductInfos[inProductIndex].mProductId);
	}
	
	public void Purchase(string inProductIdentifier){
		// TransactionStart fires before any check, so each purchase refused below also raises a
		// TransactionFail after it.
		if (HandleTransactionStart != null){
			HandleTransactionStart.Invoke();
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("NoStoreKit:Fail:No Internet");
			if (HandleTransactionFail != null){
				HandleTransactionFail.Invoke("No Net");
			}	
			return;
		}
		
		if (!mIsPurchaseAllowed)
		{
			Debug.Log("NoStoreKit:Fail:Purchase Not Allowed");
			if (HandleTransactionFail != null){
				HandleTransactionFail.Invoke("Locked");
			}	
			return;
		}
		
		// With no returned list and no query running, the call ends with "No Products".
		if (!mIsProductListReturned || mIsProductListProcessing)
		{
			if (mIsProductListProcessing)
			{
				Debug.Log("NoStoreKit:Fail:Product List Processing");
				if (HandleTransactionFail != null){
					HandleTransactionFail.Invoke("Try Again");
				}	
			}
			else
			{
				Debug.Log("NoStoreKit:Fail:No Product List");
				if (HandleTransactionFail != null){
					HandleTransactionFail.Invoke("No Products");
				}	
				return;
			}
		} 
		
		if (mIsProcessing){
			Debug.Log("NoStoreKit:Fail:Busy");
			if (HandleTransactionFail != null){
				HandleTransactionFail.Invoke("Busy");
			}	
			return;
		}
		
		ProductInfo info = null;
		for (int i = 0; i < mProductInfos.Count; i++){
			if (mProductInfos[i].mProductId == inProductIdentifier){
				info = mProductInfos[i];
				break;
			}
		}
		// A product is purchasable only if it is configured and marked available, either by an
		// inventory query or by ProductInfo.Create.
		if (info == null || !info.mIsAvailable){
			Debug.Log("NoStoreKit:Fail:Product Not Found:" + inProductIdentifier);
			if (HandleTransactionFail != null){
				HandleTransactionFail.Invoke("No Product");
			}
			return;	
		}

		// Set before the request so a second Purchase made during the store flow gets "Busy".
		mIsProcessing = true;
		GoogleIAB.purchaseProduct(inProductIdentifier);
	
	}
	
	public void RestorePurchases (){
		GoogleIAB.queryInventory(GetProductIds());
		mIsProductListProcessing = true;
	}

	/// <summary>
	/// The billing callbacks are static events, so handlers are attached only while this component
	/// is enabled and are removed again in OnDisable.
	/// </summary>
	void OnEnable(){
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
	}
	
	void OnDisable(){
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
	}
	
	void OnDestroy(){
		GoogleIAB.unbindService();
	}
	
	void OnIABBillingNotSupported (string obj)
	{
		mIsPurchaseAllowed = false;
	}
	
	void OnIABBillingSupported ()
	{
		mIsPurchaseAllowed = true;
		GoogleIAB.queryInventory(GetProductIds());
		mIsProductListProcessing = true;
	}
	
	void OnConsumePurchaseFailed (string obj)
	{
		if (HandleTransactionFail != null){
			HandleTransactionFail.Invoke("Fail");
		}	
		mIsProcessing = false;
	}
	
	/// <summary>
	/// Final step of a consumable purchase: success is reported only after the item is consumed.
	/// </summary>
	void OnConsumePurchaseSucceeded (GooglePurchase obj)
	{
		Debug.Log("Consume" + obj.purchaseState);
		if (HandleTransactionSuccess != null){
			HandleTransactionSuccess.Invoke(GetProductInfo(obj.productId));
		}	
		mIsProcessing = false;
	}
	
	void OnPurchaseFailed (string obj, int inId)
	{
		if (HandleTransactionFail != null){
			HandleTransactionFail.Invoke("Fail");
		}	
		mIsProcessing = false;
	}
	
	/// <summary>
	/// Consumables are consumed first and keep mIsProcessing set until the consume callback;
	/// non-consumables report success at once.
	/// </summary>
	void OnPurchaseSucceeded (GooglePurchase obj)
	{
		Debug.Log("Purchase:" + obj.purchaseState);
		for (int i = 0; i < mProductInfos.Count; i++)
		{
			if (obj.productId == mProductInfos[i].mProductId){
				if (mProductInfos[i].mIsConsumable){
					GoogleIAB.consumeProduct(mProductInfos[i].mProductId);
				}
				else
				{
					if (HandleTransactionSuccess != null){
						HandleTransactionSuccess.Invoke(GetProductInfo(obj.productId));
					}	
					mIsProcessing = false;
				}
				return;
			}
		}
	}
	
	void OnQueryInventoryFailed (string obj)
	{
		Debug.Log("NoStoreKit:QueryInventoryFailed");
		// Both flags clear, so Purchase answers "No Products" until a later query succeeds.
		mIsProductListProcessing = false;
		mIsProductListReturned = false;
		if (mPurchaseRequestedProductId != string.Empty)
		{
			Debug.Log("NoStoreKit:Fail:No Product List");
			mPurchaseRequestedProductId = string.Empty;
			if (HandleTransactionFail != null){
				HandleTransactionFail.Invoke("No List");
			}	
		}
	}
	
	void OnQueryInventorySucceeded (List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2)
	{
		if (mIsDebugAndroid){
			mProductInfos.Add(ProductInfo.Create("android.test.purchased"));
			mProductInfos.Add(ProductInfo.Create("android.test.canceled"));
			mProductInfos.Add(ProductInfo.Create("android.test.refunded"));
			mProductInfos.Add(ProductInfo.Create("android.test.item_unavailable"));
		}
		
		Debug.Log("NoStoreKit:ProcuctAvailableCount:" + arg2.Count);
		// Flags each configured product that the store returned as a SKU; products not returned
		// keep their current mIsAvailable value.
		for (int i = 0; i < arg2.Count; i++)
		{
			Debug.Log("NoStoreKit:ProductAvailable:" + arg2[i].productId);
			for (int j = 0; j < mProductInfos.Count; j++)
			{
				if (mProductInfos[j].mProductId == arg2[i].productId){
					mProductInfos[j].mIsAvailable = true;
					break;
				}
			}
		}
		// For owned purchases, purchased consumables are consumed, which reports success through
		// the consume callback. Purchased non-consumables report success directly, refunds raise
		// TransactionRefund, and cancels are only logged.
		for (int i = 0; i < arg1.Count; i++)
		{
			for (int j = 0; j < mProductInfos.Count; j++)
			{
				if (mProductInfos[j].mProductId == arg1[i].productId){
					switch (arg1[i].purchaseState)
					{
					case GooglePurchase.GooglePurchaseState.Purchased:
						if (mProductInfos[j].mIsConsumable){
							GoogleIAB.consumeProduct(mProductInfos[j].mProductId);
						}						
						else if (HandleTransactionSuccess != null)
						{
							Debug.Log("NoStoreKit:" + arg1[i].productId + ":Purchased");
							HandleTransactionSuccess.Invoke(mProductInfos[j]);
						}
						break;
					case GooglePurchase.GooglePurchaseState.Canceled:
						Debug.Log("NoStoreKit:" + arg1[i].productId + ":Canceled");
						break;
					case GooglePurchase.GooglePurchaseState.Refunded:
						if (HandleTransactionRefund != null)
						{
							Debug.Log("NoStoreKit:" + arg1[i].productId + ":Refunded");
							HandleTransactionRefund.Invoke(mProductInfos[j]);
						}
						break;
					}
				}	
			}
		}
		mIsProductListReturned = true;
		mIsProductListProcessing = false;
		// The pending id is cleared before the call, so the retry runs once.
		if (mPurchaseRequestedProductId != string.Empty){
			string pi = mPurchaseRequestedProductId;
			mPurchaseRequestedProductId = string.Empty;
			Purchase(pi);
		}
	}
}
