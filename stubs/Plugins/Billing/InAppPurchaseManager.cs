// Stand-in for the app-store billing plug-in's InAppPurchaseManager (outside library): it answers unpaid, so every purchase fails.
using System;
using System.Collections;
using UnityEngine;

public class InAppPurchaseManager : UnitySingletonPersistent<InAppPurchaseManager>
{
	// Only a test sets this, to have purchases succeed.
	public static bool approvePurchasesForTests;

	public event Action OnPurchaseSuccess, OnPurchaseFailed;

	public bool IsAvailable(string productId) { return true; }
	public string GetPrice(string productId) { return "$0.99"; }
	public void RestorePurchases() { }

	// Answers on the next frame.
	public void PurchaseProduct(string productId) { StartCoroutine(Answer(productId)); }

	IEnumerator Answer(string productId)
	{
		yield return null;
		Debug.Log("[InAppPurchaseManager] purchase of " + productId + (approvePurchasesForTests ? " approved" : " failed: no payment"));
		Action answer = approvePurchasesForTests ? OnPurchaseSuccess : OnPurchaseFailed;
		if (answer != null) answer();
	}
}
