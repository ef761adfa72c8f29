/// <summary>
/// The store that handles in-app purchases.
/// </summary>
public enum NativeBillingMarket {
	Undefined,
	GooglePlay,
	Amazon,
	iOS
}
