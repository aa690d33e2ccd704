// Stand-in for the Prime31 Android In-App Billing plug-in (IABAndroid, IABAndroidManager).
// It answers as an unpaid store: billing is not supported unless a test says so, and a purchase
// request only waits; it succeeds only when a test's own call completes it.
using System;
using System.Collections.Generic;

public class IABAndroidManager
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> purchaseRefundedEvent;
	public static event Action<string> transactionRestoreFailedEvent;
	public static event Action transactionsRestoredEvent;

	internal static void Raise(Action<string> handler, string arg)
	{
		if (handler != null) handler(arg);
	}

	internal static void RaiseSucceeded(string productId) { Raise(purchaseSucceededEvent, productId); }
}

public class IABAndroid
{
	private static bool s_BillingSupported;

	/// <summary>Products the game asked to buy, in order (each stays pending until a test completes or cancels it).</summary>
	public static readonly List<string> PurchaseRequests = new List<string>();

	/// <summary>Stand-in for tests: whether the device reports billing as supported (false by default).</summary>
	public static void StandInSetBillingSupported(bool supported)
	{
		s_BillingSupported = supported;
	}

	public static bool IsBillingSupported()
	{
		return s_BillingSupported;
	}

	/// <summary>Stand-in for tests: the store completes the purchase of this product (raises purchaseSucceededEvent).</summary>
	public static void StandInCompletePurchase(string productId)
	{
		PurchaseRequests.Remove(productId);
		IABAndroidManager.RaiseSucceeded(productId);
	}

	/// <summary>Opens the store's purchase flow; nothing is bought by the request itself.</summary>
	public static void purchaseProduct(string productId)
	{
		PurchaseRequests.Add(productId);
	}
}
