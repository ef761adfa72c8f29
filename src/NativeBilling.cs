/*
 * Wraps an in-app billing backend behind static methods and shared static lists. Init picks the
 * market from NativeAPI settings and, for Google Play, subscribes to AndroidInAppPurchaseManager
 * events and loads the store. The setup-finished event chains into product retrieval, which fills
 * products and purchases and then sets isReady, firing onReady. Purchase and Consume keep caller
 * callbacks in single static slots, which the purchased and consumed event handlers invoke and
 * then clear. The lookup methods scan the shared lists in order and return the first match.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NativeBilling: MonoBehaviour {
	/// <summary>
	/// Invoked by the isReady setter only when readiness changes from false to true.
	/// </summary>
	public static System.Action onReady;
	public static NativeBilling me;

	/// <summary>
	/// Stays Undefined until Init recognises an IAP build with a Google Play or iOS target;
	/// Purchase and Consume act only on the market stored here.
	/// </summary>
	public static NativeBillingMarket market = NativeBillingMarket.Undefined;
	public static List<NativeBillingProduct> products = new List<NativeBillingProduct>();
	public static List<string> unavailableProducts = new List<string>();
	/// <summary>
	/// Holds receipts loaded from the store inventory and those added by successful purchases; a
	/// successful consume removes the matching receipt.
	/// </summary>
	public static List<NativeBillingReceipt> purchases = new List<NativeBillingReceipt>();
	public static List<string> revokedPurchases = new List<string>();
	public static List<NativeBillingReceipt> savedPurchases = new List<NativeBillingReceipt>();

	private static bool _isReady = false;
	private static string pathBData = string.Empty;
	/// <summary>
	/// Each pending-result slot holds one callback, so a second Purchase or Consume issued before
	/// the first result arrives replaces the earlier caller's handler.
	/// </summary>
	private static System.Action<NativeBillingReceipt> onPurchaseComplete;
	private static System.Action<string, NativeBillingReason> onPurchaseFailed;
	private static System.Action<NativeBillingReceipt> onConsumeComplete;
	private static System.Action<string, NativeBillingReason> onConsumeFailed;

	public static System.Action onPurchasesUpdated;

	#region Public Properties
	public static bool isReady {
		get {
			return _isReady;
		}
		// Assigning the current value does nothing, so setting true twice fires onReady once;
		// setting false never fires it.
		set {
			if (value != _isReady) {
				_isReady = value;
				if (value) {
					if(onReady != null)
						onReady();
					NativeAPI.LogDebug("NativeBilling.Init: Ready");
				}
			}
		}
	}
	#endregion

	#region MonoBehaviour methods
	private void Awake() {
		me = this;
		DontDestroyOnLoad(gameObject);
		// The path is only stored here, and Awake must run before anything else reads it.
		pathBData = Path.Combine(Application.persistentDataPath, "bdata");
		NativeAPI.LogDebug("NativeBilling.Awake");
	}

	#endregion

	#region Public Static Methods

	/// <summary>
	/// Requires NativeAPI.me to exist. Handlers are subscribed before loadStore, so setup and later
	/// purchase events are not missed.
	/// </summary>
	public static void Init() {
		if ( NativeAPI.me.versionType == NativeAPIVersionType.IAP ) {
			if ( NativeAPI.me.target == NativeAPITarget.GooglePlay ) {
				NativeAPI.LogDebug("NativeBilling.Init: initialising Google Play");
				market = NativeBillingMarket.GooglePlay;
				AndroidInAppPurchaseManager.ActionProductConsumed += OnGooglePlayProductConsumed;
				AndroidInAppPurchaseManager.ActionProductPurchased += OnGooglePlayProductPurchased;
				AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnGooglePlayBillingSetupFinished;
				AndroidInAppPurchaseManager.Instance.loadStore();
				// In the editor, readiness is reported at once instead of waiting for product
				// retrieval.
				if(Application.isEditor) {
					isReady = true;
				}
			}
			if ( NativeAPI.me.target == NativeAPITarget.iOS ) {
				market = NativeBillingMarket.iOS;
			}
		}
	}

	/// <summary>
	/// The callbacks are stored before the request so that the purchased handler can find them.
	/// Only the Google Play market sends a request from here.
	/// </summary>
	public static void Purchase(string productId, System.Action<NativeBillingReceipt> onPurchaseComplete, System.Action<string, NativeBillingReason> onPurchaseFailed = null) {
		NativeBilling.onPurchaseFailed = onPurchaseFailed;
		NativeBilling.onPurchaseComplete = onPurchaseComplete;
		if (market==NativeBillingMarket.GooglePlay) {
			AndroidInAppPurchaseManager.Instance.purchase(productId);
		}
	}

	/// <summary>
	/// On Google Play a consume is a purchase followed by a consume of the purchased product.
	/// onConsumeFailed also serves as the purchase failure callback.
	/// </summary>
	public static void Consume(string productId, System.Action<NativeBillingReceipt> onConsumeComplete, System.Action<string, NativeBillingReason> onConsumeFailed = null) {
		if (market == NativeBillingMarket.Amazon) {
			if (onConsumeFailed != null)
				onConsumeFailed("Consume not supported for Amazon IAP", NativeBillingReason.Failed);
		} else if ( market == NativeBillingMarket.GooglePlay ) {
			// The consume callbacks are installed only after the purchase succeeds, so a failed
			// purchase never reaches the consume handler.
			Purchase(productId, ( NativeBillingReceipt receipt ) => {
				NativeBilling.onConsumeFailed = onConsumeFailed;
				NativeBilling.onConsumeComplete = onConsumeComplete;
				AndroidInAppPurchaseManager.Instance.consume(receipt.productId);
			}, onConsumeFailed);
		}
	}

	/// <summary>
	/// Uses the first receipt for the product, so a product with no receipt or a cancelled first
	/// receipt both give false.
	/// </summary>
	public static bool HasPurchasedByProductId(string productId) {
		NativeAPI.LogDebug("NativeBilling.HasPurchased: " + productId);
		NativeBillingReceipt receipt = GetReceiptByProductId(productId);
		if (receipt == null)
			return false;
		return !receipt.isCancelled;
	}

	public static bool HasProduct(string productId) {
		NativeAPI.LogDebug("NativeBilling.HasProduct: " + productId);
		return GetProduct(productId)!=null;
	}

	/// <summary>
	/// Linear search; returns null when no receipt matches, for example before retrieval has
	/// finished.
	/// </summary>
	public static NativeBillingReceipt GetReceiptByProductId(string productId) {
		foreach (NativeBillingReceipt receipt in purchases) {
			if (receipt.productId == productId)
				return receipt;
		}
		return null;
	}

	/// <summary>
	/// Matches against the receipt id; the consumed handler passes the purchase orderId here.
	/// </summary>
	public static NativeBillingReceipt GetReceiptByReceiptId(string receiptId) {
		foreach (NativeBillingReceipt receipt in purchases) {
			if (receipt.id == receiptId)
				return receipt;
		}
		return null;
	}

	public static NativeBillingProduct GetProduct(string productId) {
		foreach (NativeBillingProduct product in products) {
			if (product.id == productId)
				return product;
		}
		return null;
	}

	#endregion


	#region Private Static Methods

	/// <summary>
	/// The handler unsubscribes itself so it runs for one setup result only. On failure nothing
	/// else is requested and isReady stays false.
	/// </summary>
	static void OnGooglePlayBillingSetupFinished(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnGooglePlayBillingSetupFinished;
		if (result.isSuccess) {
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnGooglePlayRetriveProductsFinised;
			AndroidInAppPurchaseManager.Instance.retrieveProducDetails();
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayBillingSetupFinished: successfully connected");
		} else {
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayBillingSetupFinished: failed to connect: " + result.message);
		}
	}

	/// <summary>
	/// Also unsubscribes itself. Products and receipts are appended to the shared lists without
	/// clearing them first.
	/// </summary>
	static void OnGooglePlayRetriveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnGooglePlayRetriveProductsFinised;
		if (result.isSuccess) {
			List<string> productList = new List<string>();
			foreach (GoogleProductTemplate template in AndroidInAppPurchaseManager.Instance.inventory.products) {
				NativeBillingProduct product = new NativeBillingProduct(template);
				productList.Add(product.id);
				NativeBilling.products.Add(product);
			}
			List<string> purchaseList = new List<string>();
			foreach(GooglePurchaseTemplate template in  AndroidInAppPurchaseManager.Instance.inventory.purchases) {
				NativeBillingReceipt receipt = new NativeBillingReceipt(template);
				// The log entry has the form productId:isCancelled, for example "coins:False".
				purchaseList.Add(receipt.productId + ":" + receipt.isCancelled.ToString());
				Debug.Log(AndroidInAppPurchaseManager.Instance.inventory.IsProductPurchased(receipt.productId));
				NativeBilling.purchases.Add(receipt);
			}
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayRetriveProductsFinised: products = (" + AndroidInAppPurchaseManager.Instance.inventory.products.Count + ")" + string.Join(", ", productList.ToArray()));
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayRetriveProductsFinised: purchases = (" + AndroidInAppPurchaseManager.Instance.inventory.purchases.Count + ")" + string.Join(", ", purchaseList.ToArray()));
			// Set only after both lists are filled, so onReady subscribers can query products and
			// purchases.
			isReady = true;
		} else {
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayRetriveProductsFinised: failed to retrieve products: " + result.message);
		}
	}

	/// <summary>
	/// Records the receipt before the callback runs, so HasPurchasedByProductId already sees it
	/// inside onPurchaseComplete.
	/// </summary>
	static void OnGooglePlayProductPurchased(BillingResult result) {
		if (result.isSuccess) {
			NativeBillingReceipt receipt = new NativeBillingReceipt(result.purchase);
			purchases.Add(receipt);
			if (onPurchaseComplete != null) {
				NativeAPI.LogDebug("NativeBilling.OnGooglePlayProductPurchased: success with callback");
				onPurchaseComplete(receipt);
			} else {
				NativeAPI.LogDebug("NativeBilling.OnGooglePlayProductPurchased: success without callback");
			}
		} else {
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayProductPurchased: failed " + result.message);
			// Error is the default, so response 2 and any code not listed in the switch produce
			// Error; for example response 7 gives AlreadyPurchased and 1 gives Cancelled.
			NativeBillingReason reason = NativeBillingReason.Error;
			switch (result.response) {
				case -1005:
				case 1: reason = NativeBillingReason.Cancelled; break;
				case -1007:
				case -1002:
				case -1001:
				case 5:
				case 6: reason = NativeBillingReason.Error; break;
				case -1009:
				case -1004:
				case -1003:
				case 3: reason = NativeBillingReason.Failed; break;
				case -1010:
				case 4: reason = NativeBillingReason.InvalidProduct; break;
				case 7: reason = NativeBillingReason.AlreadyPurchased; break;
				case -1008:
				case -1006: reason = NativeBillingReason.Undefined; break;
				case 2: break;
			}
			if (onPurchaseFailed != null)
				onPurchaseFailed(result.purchase.SKU, reason);
		}
		// Both slots are cleared after every result, success or failure, so a callback fires at
		// most once per Purchase call.
		onPurchaseComplete = null;
		onPurchaseFailed = null;
	}
		
	/// <summary>
	/// If no stored receipt matches the orderId, the list is left unchanged and onConsumeComplete
	/// receives null.
	/// </summary>
	static void OnGooglePlayProductConsumed(BillingResult result) {
		if (result.isSuccess) {
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayProductConsumed: success");
			NativeBillingReceipt receipt = GetReceiptByReceiptId(result.purchase.orderId);
			if ( receipt!=null ) {
				purchases.Remove(receipt);
			}
			if (onConsumeComplete != null) {
				onConsumeComplete(receipt);
			}
		} else {
			NativeAPI.LogDebug("NativeBilling.OnGooglePlayProductConsumed: failed " + result.message);
			if (onConsumeFailed != null)
				onConsumeFailed(result.purchase.SKU, NativeBillingReason.Error);
		}
		// Cleared after every result, like the purchase slots, so a later consume needs new
		// callbacks.
		onConsumeComplete = null;
		onConsumeFailed = null;
	}
		
	#endregion

}
