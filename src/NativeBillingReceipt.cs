/// <summary>
/// A purchase from the store: its order id, the product bought, and whether it was cancelled or
/// refunded since.
/// </summary>
public class NativeBillingReceipt {
	
	public string id;
	public string productId;
	public bool isCancelled;
	
	public NativeBillingReceipt (GooglePurchaseTemplate template) {
		id = template.orderId;
		productId = template.SKU;
		isCancelled = template.state != GooglePurchaseState.PURCHASED;
	}
}
