// Replacement for the Prime31 StoreKit (in-app purchase) plug-in: a billing service that answers unpaid; the store lists no products and every purchase fails.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StoreKitBinding
{
	public static bool canMakePayments()
	{
		return true;
	}

	// The store has no product list to give.
	public static void requestProductData(string productIdentifiers)
	{
		StoreKitManager.RaiseProductListRequestFailed("store not available");
	}

	// Nothing is ever paid for here.
	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		StoreKitManager.RaisePurchaseFailed("store not available");
	}
}

public class StoreKitManager : MonoBehaviour
{
	public static event Action<List<StoreKitProduct>> productListReceived;
	public static event Action<string> productListRequestFailed;
	public static event Action<string, string, int> purchaseSuccessful;
	public static event Action<string> purchaseFailed;
	public static event Action<string> purchaseCancelled;
	public static event Action<string> receiptValidationFailed;
	public static event Action receiptValidationSuccessful;

	internal static void RaiseProductListRequestFailed(string error)
	{
		if (productListRequestFailed != null)
			productListRequestFailed(error);
	}

	internal static void RaisePurchaseFailed(string error)
	{
		if (purchaseFailed != null)
			purchaseFailed(error);
	}

	// For tests only: reports a completed purchase as the store would (nothing in the game calls it).
	public static void ReportPurchaseForTest(string productId, int quantity)
	{
		if (purchaseSuccessful != null)
			purchaseSuccessful(productId, "", quantity);
	}
}

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
}
