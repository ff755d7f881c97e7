using System;
using System.Collections.Generic;

/// <summary>
/// The game's in-app purchases. Listeners given to purchaseProduct stay until clearListeners
/// removes them, and each billing answer goes to every listener of its kind.
/// </summary>
public static class IAPInterface
{
	private static Action<string> s_PurchaseSucceeded;
	private static Action<string> s_PurchaseFailed;
	// The billing service never reports a cancel; these are only kept and removed.
	private static Action<string> s_PurchaseCancelled;

	public static void purchaseProduct(string ProductId, Action<string> Success, Action<string> Failure, Action<string> Cancelled)
	{
		s_PurchaseSucceeded += Success;
		s_PurchaseFailed += Failure;
		s_PurchaseCancelled += Cancelled;

		BillingService.Purchase(ProductId, OnPurchaseSucceeded, OnPurchaseFailed);
	}

	/// <summary>
	/// Removing null leaves a list as it is, so null arguments are skipped. Nothing here asks for
	/// product data, so no product-data listener is ever kept.
	/// </summary>
	public static void clearListeners(Action<string> Success, Action<string> Failure, Action<string> Cancelled, Action<List<StoreKitProduct>> ProductData)
	{
		s_PurchaseSucceeded -= Success;
		s_PurchaseFailed -= Failure;
		s_PurchaseCancelled -= Cancelled;
	}

	private static void OnPurchaseSucceeded(string ProductId)
	{
		if (null != s_PurchaseSucceeded)
		{
			s_PurchaseSucceeded(ProductId);
		}
	}

	private static void OnPurchaseFailed(string Error)
	{
		if (null != s_PurchaseFailed)
		{
			s_PurchaseFailed(Error);
		}
	}
}
