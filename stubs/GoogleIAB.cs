// Stand-in for the in-app billing plugin (a service, not rebuilt): the store answers a frame later, as a store
// does, and answers unpaid. Only a test's own call may report a product as paid, through GoogleIAB.paidForTest.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
	public string productId;

	public override string ToString() => "GooglePurchase " + productId;
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIAB
{
	/// <summary>For tests only: the products that the store reports as bought and owned.</summary>
	public static readonly List<string> paidForTest = new List<string>();

	public static void init(string publicKey) { Debug.Log("GoogleIAB: billing started"); }

	public static void queryInventory(string[] skus)
	{
		var purchases = skus.Where(paidForTest.Contains).Select(sku => new GooglePurchase { productId = sku }).ToList();
		var skuInfos = skus.Select(sku => new GoogleSkuInfo { productId = sku }).ToList();
		GoogleIABManager.Answer(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(purchases, skuInfos));
	}

	public static void purchaseProduct(string sku)
	{
		if (paidForTest.Contains(sku))
			GoogleIABManager.Answer(() => GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku }));
		else
			GoogleIABManager.Answer(() => GoogleIABManager.purchaseFailedEvent?.Invoke("not paid: " + sku));
	}
}

/// <summary>Lives across levels and delivers the store's answers on its next Update.</summary>
public class GoogleIABManager : MonoBehaviour
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;

	static readonly List<Action> answers = new List<Action>();

	internal static void Answer(Action answer)
	{
		if (GameObject.Find("GoogleIABManager") == null)
			DontDestroyOnLoad(new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>().gameObject);
		answers.Add(answer);
	}

	void Update()
	{
		var due = answers.ToArray();
		answers.Clear();
		foreach (var answer in due) answer();
	}
}
