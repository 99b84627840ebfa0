// Stand-in for the in-app billing plugin (the store's purchase service that BillingStage asks on the device).
// It has only the two calls BillingStage makes: a purchase request and a restore of the items the store holds as
// paid, each answering through a callback as the plugin did. It answers unpaid to every purchase and holds nothing
// as paid. The one exception is an item that a test's own call marks paid (MarkPaidForTest), for that test, until
// ResetForTest; no environment variable, file, setting, date or start can mark an item paid.
using System;
using System.Collections.Generic;

public static class BillingPlugin
{
	static readonly object gate = new object();
	static readonly HashSet<string> paidItems = new HashSet<string>();

	/// <summary>
	/// Asks the store to buy productId. onFinished gets true only when the item is held as paid.
	/// </summary>
	public static void Purchase(string productId, Action<bool> onFinished)
	{
		bool paid;
		lock (gate)
		{
			paid = productId != null && paidItems.Contains(productId);
		}
		if (onFinished != null)
			onFinished(paid);
	}

	/// <summary>
	/// Asks the store for every item it holds as paid. onFinished gets their product ids (empty when none).
	/// </summary>
	public static void RestorePurchases(Action<string[]> onFinished)
	{
		string[] owned;
		lock (gate)
		{
			owned = new string[paidItems.Count];
			paidItems.CopyTo(owned);
		}
		Array.Sort(owned, StringComparer.Ordinal);
		if (onFinished != null)
			onFinished(owned);
	}

	/// <summary>
	/// Test only: the store holds productId as paid from now until ResetForTest.
	/// </summary>
	public static void MarkPaidForTest(string productId)
	{
		if (productId == null)
			throw new ArgumentNullException("productId");
		lock (gate)
		{
			paidItems.Add(productId);
		}
	}

	/// <summary>
	/// Test only: the store holds nothing as paid again.
	/// </summary>
	public static void ResetForTest()
	{
		lock (gate)
		{
			paidItems.Clear();
		}
	}
}
