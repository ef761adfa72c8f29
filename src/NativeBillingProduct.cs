/// <summary>
/// A product the store sells, known by its store id.
/// </summary>
public class NativeBillingProduct {
	
	public string id;
	
	public NativeBillingProduct (GoogleProductTemplate template) {
		id = template.SKU;
	}
}
