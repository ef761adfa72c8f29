/// <summary>
/// Why a purchase or consume failed.
/// </summary>
public enum NativeBillingReason {
	Undefined,
	Cancelled,
	Error,
	Failed,
	InvalidProduct,
	AlreadyPurchased
}
