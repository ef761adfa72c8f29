// Stand-in for the Android native plugin's Google Play billing: setup and product retrieval succeed, the inventory holds no purchase, and a purchase is never paid for.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GooglePurchaseState { PURCHASED, CANCELED }

public class GoogleProductTemplate
{
	public string SKU;
}

public class GooglePurchaseTemplate
{
	public string orderId;
	public string SKU;
	public GooglePurchaseState state;
}

public class BillingResult
{
	// Google Play billing response codes.
	public const int OK = 0, USER_CANCELED = 1, ITEM_ALREADY_OWNED = 7, ITEM_NOT_OWNED = 8;

	public readonly int response;
	public readonly string message;
	public readonly GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess { get { return response == OK; } }
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

	public GoogleProductTemplate GetProductDetails(string SKU) { return products.Find(p => p.SKU == SKU); }

	public GooglePurchaseTemplate GetPurchaseDetails(string SKU) { return purchases.Find(p => p.SKU == SKU); }

	public bool IsProductPurchased(string SKU) { return GetPurchaseDetails(SKU) != null; }

	// For tests only: the store itself never adds a purchase.
	public void addPurchase(GooglePurchaseTemplate purchase) { purchases.Add(purchase); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	/// <summary>
	/// The inventory starts empty and only addPurchase fills it, while Google Play lists the
	/// purchases the signed-in account owns.
	/// </summary>
	public readonly AndroidInventory inventory = new AndroidInventory();
	readonly List<string> skus = new List<string>();

	// Registers a product the store sells, as the plugin's settings list them.
	public void addProduct(string SKU) { skus.Add(SKU); }

	public void loadStore()
	{
		Debug.Log("Billing: connected");
		// Setup always succeeds here, while Google Play can answer that billing is unavailable.
		Raise(ActionBillingSetupFinished, new BillingResult(BillingResult.OK, "Setup successful."));
	}

	public void retrieveProducDetails()
	{
		foreach (string sku in skus)
			if (inventory.GetProductDetails(sku) == null)
				inventory.products.Add(new GoogleProductTemplate { SKU = sku });
		Debug.Log("Billing: " + inventory.products.Count + " products, " + inventory.purchases.Count + " purchases");
		Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.OK, "Inventory refresh successful."));
	}

	public void purchase(string SKU)
	{
		GooglePurchaseTemplate owned = inventory.GetPurchaseDetails(SKU);
		// No purchase ever completes: the result is already owned or user cancelled, while Google
		// Play shows its purchase screen and can return OK with a new purchase.
		BillingResult result = owned != null
			? new BillingResult(BillingResult.ITEM_ALREADY_OWNED, "Item already owned.", owned)
			: new BillingResult(BillingResult.USER_CANCELED, "User canceled.", new GooglePurchaseTemplate { SKU = SKU, state = GooglePurchaseState.CANCELED });
		Debug.Log("Billing: purchase of " + SKU + " failed: " + result.message);
		Raise(ActionProductPurchased, result);
	}

	public void consume(string SKU)
	{
		GooglePurchaseTemplate owned = inventory.GetPurchaseDetails(SKU);
		BillingResult result;
		if (owned != null)
		{
			inventory.purchases.Remove(owned);
			result = new BillingResult(BillingResult.OK, "Successful consume of sku " + SKU, owned);
		}
		else result = new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned.", new GooglePurchaseTemplate { SKU = SKU });
		Debug.Log("Billing: consume of " + SKU + ": " + result.message);
		Raise(ActionProductConsumed, result);
	}

	static void Raise(Action<BillingResult> action, BillingResult result)
	{
		if (action != null) action(result);
	}
}
