// Stand-in for the device's in-app billing store (the platform's store can't be reached here). It answers
// unpaid: every purchase fails and nothing is owed, unless a test's own call sets how the next purchase ends.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PurchaseResult
{
	Paid,
	Failed,
	Cancelled
}

public static class BillingStore
{
	static readonly List<string> unfinished = new List<string>();

	public static bool isConnected;

	/// <summary>How the next purchase ends; only a test's own call sets it.</summary>
	public static PurchaseResult nextPurchaseResult = PurchaseResult.Failed;

	public static void Connect(Action<bool> onConnected)
	{
		isConnected = true;
		Debug.Log("Billing store connected.");
		onConnected(isConnected);
	}

	/// <summary>A paid purchase stays unfinished, and owed, until FinishPurchase.</summary>
	public static void Purchase(string productId, Action<PurchaseResult> onResult)
	{
		PurchaseResult result = isConnected ? nextPurchaseResult : PurchaseResult.Failed;
		nextPurchaseResult = PurchaseResult.Failed;
		if (PurchaseResult.Paid == result)
			unfinished.Add(productId);
		Debug.Log("Billing store purchase " + productId + ": " + result);
		onResult(result);
	}

	public static string[] GetUnfinishedPurchases()
	{
		return unfinished.ToArray();
	}

	public static void FinishPurchase(string productId)
	{
		unfinished.Remove(productId);
	}

	public static void Reset()
	{
		unfinished.Clear();
		isConnected = false;
		nextPurchaseResult = PurchaseResult.Failed;
	}
}
