/*
 * Describes one store product as set in the Inspector; Create builds a consumable, already
 * available entry from an id.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductInfo {
	
	public static ProductInfo Create(string inID){
		ProductInfo retVal = new ProductInfo();
		retVal.mIsConsumable = true;
		retVal.mProductId = inID;
		retVal.mIsAvailable = true;
		return retVal;
	}
	
	[HideInInspector] public bool mIsAvailable;
	public string mProductId;
	public string mProductIdAndroid;
	public bool mIsConsumable = true;
	
	public int mValue = 1;
}
