/*
 * Wraps AndroidInAppPurchaseManager as a singleton kept across scene loads. init registers the
 * configured products and event listeners, then calls loadStore with the configured public key;
 * the setup handler and the product-retrieval handler run in turn, and isInited is set on success.
 * Purchase and consume results come back through OnProductPurchased and OnProductConsumed, which
 * pass each result to a general callback and a main-menu callback chosen by success or failure.
 * checkConsume works through inventory purchases one per round: InventoryConsume subscribes to the
 * main-menu consume callbacks and consumes purchases[0], and whichever handler runs unsubscribes
 * and starts the next round.
 */
using UnityEngine;
using UnionAssets.FLE;
using System;
using Newtonsoft.Json;


public class BillingManager : MonoBehaviour 
{
	/// <summary>
	/// Set only after product details load successfully, and read or written through isInited.
	/// </summary>
	private static bool _isManagedProductsInited = false;
	/// <summary>
	/// Guards init so products and listeners register once per manager lifetime; RemoveGameObject
	/// clears it.
	/// </summary>
	private static bool ListnersAdded = false;
	
	/// <summary>
	/// Each result goes to both the plain delegate and the main-menu delegate for that outcome; a
	/// delegate that is not set is skipped.
	/// </summary>
	public Action<BillingResult> OnPuchaseSuccess;
	public Action<BillingResult> OnPuchaseFailed;
	
	public Action<BillingResult> onPuchaseMainMenuFinished;
	public Action <BillingResult>  onPuchaseMainMenuFailed;
	
	public Action<BillingResult> OnConsumeSuccess;
	public Action<BillingResult> OnConsumeFailed;
	
	public Action<BillingResult> onConsumeMainMenuFinished;
	public Action <BillingResult>  onConsumeMainMenuFailed;
	
	static BillingManager _instance = null;
	/// <summary>
	/// Creates a GameObject holding the component on first access; Awake then keeps it across scene
	/// loads.
	/// </summary>
	public static BillingManager instance {
		
		get 
		{
			if(_instance == null) 
			{
				GameObject go = new GameObject("BillingManager");
				_instance = go.AddComponent<BillingManager>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Resets both static flags along with the object, so a later instance can run init and load
	/// products again.
	/// </summary>
	public static void RemoveGameObject() 
	{
		if(_instance != null)
		{
			_isManagedProductsInited = false;
			ListnersAdded = false;

			GameObject.DestroyObject (_instance.gameObject);
			_instance = null;
		}
	}
	
	
	
	
	void Awake() 
	{	
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Order matters: products and listeners go in before loadStore, so OnBillingConnected is
	/// already registered when the setup-finished event arrives. While ListnersAdded is set, a
	/// second call returns at once.
	/// </summary>
	public void init() 
	{

		if(ListnersAdded)
			return;
		
		foreach (string product in AndroidNativeSettings.Instance.InAppProducts) 
		{
			AndroidInAppPurchaseManager.instance.addProduct(product);
		}
			
		AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);

		AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
		AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);	
		AndroidInAppPurchaseManager.instance.loadStore(AndroidNativeSettings.Instance.base64EncodedPublicKey);
			
			
		ListnersAdded = true;
		AndroidInAppPurchaseManager.instance.inventory.loadConsumeData();
	}
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public static void purchase(string SKU)
	{
		AndroidInAppPurchaseManager.instance.purchase(SKU);
	}

	/// <summary>
	/// productKey is passed on as its decimal string, e.g. 42 becomes "42".
	/// </summary>
	public static void purchase(string SKU, int productKey)
	{
		Debug.Log ("BillingManager purchase : " + SKU + " " + productKey);
		AndroidInAppPurchaseManager.instance.purchase(SKU, productKey+"");
	}
	
	public static void consume(string SKU) 
	{
		Debug.Log("BillingManager consume : " + SKU);
		AndroidInAppPurchaseManager.instance.consume(SKU);
	}
	
	public static void removeConsume(string orderId) 
	{
		AndroidInAppPurchaseManager.instance.inventory.removeConsume (orderId);
	}
	
	#region getters

	private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
	}
	
	#endregion
	//--------------------------------------
	// Event Handlers
	//--------------------------------------
	public static bool isInited
	{
		set {
			_isManagedProductsInited = value;
		}
		get {
			return _isManagedProductsInited;
		}
	}
	/// <summary>
	/// Expects the event data to be a BillingResult; otherwise the as-cast gives null and reading
	/// result.message throws.
	/// </summary>
	private void OnProductPurchased(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;	
		Debug.Log("OnProductPurchased " + result.message);
		if (result.isSuccess) 
		{
			if(OnPuchaseSuccess != null)
				OnPuchaseSuccess (result);

			if(onPuchaseMainMenuFinished != null)	
				onPuchaseMainMenuFinished(result);
		} 
		else 
		{
			if(OnPuchaseFailed != null)	
				OnPuchaseFailed (result);

			if(onPuchaseMainMenuFailed != null)	
				onPuchaseMainMenuFailed (result);
		}
	}
	
	
	private void OnProductConsumed(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;	
		string jsonResult = JsonConvert.SerializeObject(result);
		Debug.Log("result.isSuccess: " + result.isSuccess);
		Debug.Log("result.isFailure: " + result.isFailure);
		Debug.Log("OnProductConsumed: " + jsonResult);
		if (result.isSuccess) {
			if(OnConsumeSuccess != null)
				OnConsumeSuccess (result);
			
			if(onConsumeMainMenuFinished != null)	
				onConsumeMainMenuFinished(result);
		} 
		else 
		{
			if(OnConsumeFailed != null)	
				OnConsumeFailed (result);
			
			if(onConsumeMainMenuFailed != null)	
				onConsumeMainMenuFailed (result);
		}
	}
	
	
	private void OnRetrieveProductsFinised(CEvent e)
	{
		BillingResult result = e.data as BillingResult;	
		string jsonResult = JsonConvert.SerializeObject(result);
		Debug.Log("OnRetrieveProductsFinised: " + jsonResult);

		// Unregisters under the same event name used in OnBillingConnected, so a later setup round
		// adds the handler again instead of stacking a second copy.
		AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);
		
		if(result.isSuccess) 
		{	
			_isManagedProductsInited = true;
		}
	}
	
	/// <summary>
	/// One-shot setup handler: it unregisters itself, and only on success registers the retrieval
	/// handler and asks for product details. A failed setup leaves isInited false.
	/// </summary>
	private void OnBillingConnected(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;	
		AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
		
		if(result.isSuccess) 
		{
			AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);	
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		}
	}

	public void checkConsume()
	{
		Debug.Log ("checkConsume");
		if (AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0) {
			InventoryConsume();
		}
	}

	/// <summary>
	/// Does nothing unless the master server is connected or connecting, so the purchases wait for
	/// a later checkConsume. removeConsume runs on the order of purchases[0] before the consume
	/// request, and ConsumedInvetory re-adds the details when GetConsumeDetails finds none.
	/// </summary>
	void InventoryConsume()
	{
		Debug.Log ("InventoryConsume");
		if (!ServerManager.Instance.MasterServer.IsConnected && !ServerManager.Instance.MasterServer.IsConnecting) {
			return;
		}

		// Both handlers are added each round and removed by whichever of them runs, so each
		// consume result reaches one of them once.
		onConsumeMainMenuFinished += ConsumedInvetory;

		onConsumeMainMenuFailed += ConsumedInvetoryFailed;

		AndroidInAppPurchaseManager.instance.inventory.removeConsume (AndroidInAppPurchaseManager.instance.inventory.purchases [0].orderId);
		consume (AndroidInAppPurchaseManager.instance.inventory.purchases [0].SKU);
	}

	void ConsumedInvetory (BillingResult result)
	{
		Debug.Log ("ConsumedInvetory");
		// Unsubscribing before the recursive InventoryConsume call keeps a single copy of each
		// handler. Without it, every round would add another copy and the next result would run
		// this method several times.
		onConsumeMainMenuFinished -= ConsumedInvetory;

		onConsumeMainMenuFailed -= ConsumedInvetoryFailed;

		// Builds a consume record only when none exists for the order. It copies the purchase
		// fields, the stored CapsaSaveData string and a price looked up by SKU, and the record is
		// stored before the payment request goes out.
		if (AndroidInAppPurchaseManager.instance.inventory.GetConsumeDetails (result.purchase.orderId) == null) 
		{
			GoogleConsumeTemplate gct = new GoogleConsumeTemplate();
			gct.buyDToken = PlayerPrefs.GetString("CapsaSaveData");
			gct.orderId = result.purchase.orderId;
			gct.SKU = result.purchase.SKU;
			gct.originalJson = result.purchase.originalJson;
			gct.signature = result.purchase.signature;
			gct.productkey = result.purchase.developerPayload;
			gct.tapjoyPrice = CapsaUtilities.GetTapjoyPrice(gct.SKU);
			AndroidInAppPurchaseManager.instance.inventory.addConsume(result.purchase.orderId, gct);
		} 

		ServerManager.Instance.GooglePaymentRequest (result, true, "dd", 0f);


		// Starts another round with whatever purchases[0] now is, while the inventory still lists
		// purchases.
		if (AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0) {
			InventoryConsume();
		}
	}

	/// <summary>
	/// A failed consume still unsubscribes both handlers and starts another round while purchases
	/// remain.
	/// </summary>
	void ConsumedInvetoryFailed (BillingResult result)
	{
		onConsumeMainMenuFinished -= ConsumedInvetory;
		onConsumeMainMenuFailed -= ConsumedInvetoryFailed;
		
		if (AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0) {
			InventoryConsume();
		}
	}
}
