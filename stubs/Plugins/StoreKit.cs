// Stand-in for the StoreKit plug-in's product data: a plain data class; nothing reaches a real
// service.

public class StoreKitProduct
{
	public string productIdentifier;
	public string currencySymbol;
	public string price;
}
