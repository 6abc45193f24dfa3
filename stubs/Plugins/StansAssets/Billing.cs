// Stand-in for Stan's Assets Android Native billing (Google Play), with the project's own consume
// bookkeeping (GoogleConsumeTemplate, TempleteType, AndroidInventory.consume...). No store is
// reached: setup, product details, purchases and consumes all answer failed (a device where Google
// Play billing is unavailable). Only a test may set AndroidInAppPurchaseManager.TestPaid, to get paid
// purchases and successful consumes. The consume records are written to PlayerPrefs by saveConsumeData
// (the game calls it when paused or quitting) and read back by loadConsumeData.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public enum TempleteType { Purchased, Consumed }

public class GooglePurchaseTemplate
{
	public string orderId;
	public string SKU;
	public string originalJson;
	public string signature;
	public string developerPayload;
}

public class GoogleConsumeTemplate
{
	public string orderId;
	public string SKU;
	public string originalJson;
	public string signature;
	public string productkey;
	public string buyDToken;
	public float tapjoyPrice;
	public TempleteType type;
}

public class BillingResult
{
	public const int OK = 0, BILLING_UNAVAILABLE = 3, ITEM_NOT_OWNED = 8;

	public int response { get; private set; }
	public string message { get; private set; }
	public GooglePurchaseTemplate purchase { get; private set; }
	public bool isSuccess { get { return response == OK; } }
	public bool isFailure { get { return !isSuccess; } }

	public BillingResult(int code, string msg, GooglePurchaseTemplate p)
	{
		response = code;
		message = msg;
		purchase = p;
	}
}

public class AndroidNativeSettings
{
	static readonly AndroidNativeSettings instance = new AndroidNativeSettings();

	public static AndroidNativeSettings Instance { get { return instance; } }

	public List<string> InAppProducts = new List<string>();
	public string base64EncodedPublicKey = string.Empty;
}

public class AndroidInventory
{
	const string ConsumeKey = "SA_GoogleConsumeData";

	public List<GooglePurchaseTemplate> purchases { get; private set; }
	public List<GoogleConsumeTemplate> consume { get; private set; }

	public AndroidInventory()
	{
		purchases = new List<GooglePurchaseTemplate>();
		consume = new List<GoogleConsumeTemplate>();
	}

	/// <summary>Adds the record, or replaces the one with the same order id.</summary>
	public void addConsume(string orderId, GoogleConsumeTemplate template)
	{
		template.orderId = orderId;
		int i = consume.FindIndex(c => c.orderId == orderId);
		if (i >= 0)
			consume[i] = template;
		else
			consume.Add(template);
	}

	public void removeConsume(string orderId)
	{
		consume.RemoveAll(c => c.orderId == orderId);
	}

	public GoogleConsumeTemplate GetConsumeDetails(string orderId)
	{
		return consume.Find(c => c.orderId == orderId);
	}

	public int GetConsumeCount()
	{
		return consume.Count;
	}

	public void saveConsumeData()
	{
		PlayerPrefs.SetString(ConsumeKey, JsonConvert.SerializeObject(consume));
		PlayerPrefs.Save();
	}

	public void loadConsumeData()
	{
		string json = PlayerPrefs.GetString(ConsumeKey, string.Empty);
		consume = string.IsNullOrEmpty(json) ? new List<GoogleConsumeTemplate>() : JsonConvert.DeserializeObject<List<GoogleConsumeTemplate>>(json);
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	/// <summary>Test switch: when true the store answers paid. Only tests set it.</summary>
	public static bool TestPaid;

	const string Unavailable = "Billing service unavailable on device.";
	readonly List<string> products = new List<string>();
	readonly AndroidInventory _inventory = new AndroidInventory();
	int orders;

	public AndroidInventory inventory { get { return _inventory; } }

	public void addProduct(string SKU)
	{
		products.Add(SKU);
	}

	public void loadStore(string base64EncodedPublicKey)
	{
		dispatchLater("on_billing_setup_finished", Result(null, "Setup successful."));
	}

	public void retrieveProducDetails()
	{
		dispatchLater("on_retrieve_produc_finished", Result(null, "Inventory refresh succeeded."));
	}

	public void purchase(string SKU, string developerPayload = "")
	{
		var p = new GooglePurchaseTemplate { SKU = SKU, developerPayload = developerPayload, orderId = string.Empty };
		if (TestPaid)
		{
			p.orderId = "GPA.0000-0000-0000-" + (++orders).ToString("D5");
			p.originalJson = JsonConvert.SerializeObject(new { orderId = p.orderId, productId = SKU, purchaseState = 0, developerPayload });
			p.signature = string.Empty;
			inventory.purchases.Add(p);
		}
		dispatchLater("on_product_purchased", Result(p, "Purchase successful."));
	}

	public void consume(string SKU)
	{
		var p = inventory.purchases.Find(x => x.SKU == SKU);
		if (p != null && TestPaid)
		{
			inventory.purchases.Remove(p);
			dispatchLater("on_product_consumed", new BillingResult(BillingResult.OK, "Successful consume.", p));
		}
		else
			dispatchLater("on_product_consumed", new BillingResult(TestPaid ? BillingResult.ITEM_NOT_OWNED : BillingResult.BILLING_UNAVAILABLE,
				TestPaid ? "Item not owned." : Unavailable, p ?? new GooglePurchaseTemplate { SKU = SKU, orderId = string.Empty }));
	}

	BillingResult Result(GooglePurchaseTemplate p, string success)
	{
		return TestPaid ? new BillingResult(BillingResult.OK, success, p) : new BillingResult(BillingResult.BILLING_UNAVAILABLE, Unavailable, p);
	}
}
