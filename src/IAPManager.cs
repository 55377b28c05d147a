/*
 * Bridges the Sdkbox IAP plugin to the game: it sends product, purchase and restore requests, and
 * takes the plugin's result events through its public handler methods. Product names are mapped to
 * numeric ids and passed to the callback saved by Purchase or Restore. DataCtrl.iapType records
 * which request is in flight, so a success is logged as a sale only during a purchase. Purchase
 * and Restore do nothing until onProductRequestSuccess sets isInitialized, so getProducts must
 * succeed first. Restored ids are gathered one by one and delivered together when the restore
 * completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

public class IAPManager : MonoBehaviour {

    #region Singleton

    /// <summary>
    /// Set by Awake to the most recent instance; Instance returns null until some Awake has run.
    /// </summary>
    private static IAPManager sInstance = null;

	/// <summary>
	/// Stays false until a product list arrives in onProductRequestSuccess; Purchase and Restore
	/// return early while it is false.
	/// </summary>
	public bool isInitialized{ get; set; }

    public static IAPManager Instance
    {
        get
        {
            return sInstance;
        }
    }
    #endregion

    #region Unity Event
    void Awake()
    {
        sInstance = this;

        isInitialized = false;

        restoredItems = new List<int>();
    }

    void Start()
    {
        // If no plugin object is found, _iap stays null and getProducts, Purchase, Refresh and
        // Restore quietly do nothing.
        _iap = FindObjectOfType<Sdkbox.IAP>();
        log("IAP====>Start" + _iap);
        if (_iap == null)
        {
            log("IAP====>Failed to find IAP instance");
        }
    }
    #endregion

    public Text  priceGift;
	public Text  priceCar1;
	public Text  priceCar2;
	public Text  priceCar3;

    public Text messageText;
    Sdkbox.IAP _iap;

    public void getProducts()
    {
        if (_iap != null)
        {
            log("IAP====>About to getProducts, will trigger onProductRequestSuccess event");
            _iap.getProducts();
        }
    }

	public void Purchase(string item, Action<int> callback)
	{
		if (!isInitialized) {
			log ("IAP====>Not Initialized");
			return;
		}
		if (_iap != null)
		{
			log ("IAP====>About to purchase " + item);
            // Kept so onSuccess can hand the bought product id back; a later Purchase replaces it.
            callbackPurchase = callback;
            // Marks the request as a purchase so that onSuccess reports the price to SdkCtrl.
            DataCtrl.Instance.iapType = IAPType.PURCHASE;
            PurchaseStart();
			_iap.purchase(item);
		}
	}

    public void Refresh()
    {
        if (_iap != null)
        {
            log("IAP====>About to refresh");
            _iap.refresh();
        }
    }

    public void Restore(Action<List<int>> callback)
    {
        if (!isInitialized)
        {
            log("IAP====>Not Initialized");
            return;
        }
        if (_iap != null)
        {
            log("IAP====>About to restore");
            callbackRestore = callback;
            DataCtrl.Instance.iapType = IAPType.RESTORE;
            PurchaseStart();
            // Emptied before the request so that onRestored collects only this restore's products.
            restoredItems.Clear();
            _iap.restore();
        }
    }

    #region Helpers
    private string mLogBuffer;
    const int MAX_LOG_LINE = 5;

    Action<int> callbackPurchase;
    Action<List<int>> callbackRestore;
    Action<bool> callbackLoading;
    List<int> restoredItems;

    /// <summary>
    /// Appends the message to a rolling buffer, shows it in messageText if one is assigned, and
    /// writes it to the Unity console.
    /// </summary>
    private void log(string msg)
    {
        mLogBuffer += msg;
        mLogBuffer += Environment.NewLine;
        // The trailing newline leaves an empty last piece, so count is one more than the stored
        // messages; with a "\n" newline the fifth message gives six pieces, Skip(1) drops the
        // oldest, and four messages remain.
        int count = mLogBuffer.Split('\n').Length;
        if (count > MAX_LOG_LINE)
        {
            var lines = mLogBuffer.Split(Environment.NewLine.ToCharArray()).Skip(count - MAX_LOG_LINE).ToArray();
            mLogBuffer = string.Join(Environment.NewLine, lines);
        }
        if (messageText)
        {
            messageText.text = mLogBuffer;
        }
        UnityEngine.Debug.Log(msg);
    }

    void PurchaseStart()
    {
    }
    void PurchaseReset()
    {
        DataCtrl.Instance.iapType = IAPType.NONE;
    }

	public void SetLoadingCallback(Action<bool> callback)
	{
		callbackLoading = callback;
	}

    /// <summary>
    /// Ignoring case, maps Car1 to 10, Car2 to 11, Car3 to 12 and gift_package to 1; any other name
    /// gives 0.
    /// </summary>
    int GetProductId(string productName)
    {
		int productId = 0;
		if (string.Compare(productName, "Car1", System.StringComparison.OrdinalIgnoreCase) == 0)
		{
			productId = 10;
		}
		else if (string.Compare(productName, "Car2", System.StringComparison.OrdinalIgnoreCase) == 0)
		{
			productId = 11;
		}
		else if (string.Compare(productName, "Car3", System.StringComparison.OrdinalIgnoreCase) == 0)
		{
			productId = 12;
		}
		else if (string.Compare(productName, "gift_package", System.StringComparison.OrdinalIgnoreCase) == 0)
		{
			productId = 1;
		}

        return productId;
    }
    #endregion IAP listeners
    // IAP: On Init
    public void onInitialized(bool status)
    {
        log("IAP====>Init " + status);
    }

    // IAP: Successful transaction
    public void onSuccess(Sdkbox.Product product)
    {
        log("IAP====>onSuccess: " + product.name);

        // Check purchase type
        int id = GetProductId(product.name);
		// Car ids (10 to 12) always reach the purchase callback, the gift package only while
		// DataCtrl.noAds is 0, and an unknown name (id 0) never does.
		if (id >= 10 || (id == 1 && DataCtrl.Instance.noAds == 0)) {
			callbackPurchase.Invoke (id);
		}

        // log event
        float price = 0;
        // Fixed price per id for analytics; an unknown id keeps a price of 0.
        switch (id)
        {
            case 1:
                price = 3.99f;
                break;
            case 10:
                price = 0.99f;
                break;
            case 11:
                price = 1.99f;
                break;
            case 12:
                price = 4.99f;
                break;
        }
        // A success that arrives during a restore is not logged as a sale.
        if (DataCtrl.Instance.iapType == IAPType.PURCHASE)
        {
            SdkCtrl.Instance.LogPurchase(price);
        }

		PurchaseReset ();
    }

    // IAP: Transaction Failed
    public void onFailure(Sdkbox.Product product, string message)
    {
        log("IAP====>onFailure " + message);
        PurchaseReset();
    }

    // IAP: Transaction Cancelled
    public void onCanceled(Sdkbox.Product product)
    {
        log("IAP====>onCanceled product: " + product.name);        
        PurchaseReset();
    }

    // IAP: Restored items
    public void onRestored(Sdkbox.Product product)
    {
        log("IAP====>onRestored: " + product.name);
        int id = GetProductId(product.name);
        // Unknown names are still added, as id 0.
        restoredItems.Add(id);
    }

    // IAP: Product list received, update displayed prices
    public void onProductRequestSuccess(Sdkbox.Product[] products)
    {

        foreach (var p in products)
        {
            log("IAP====>Product: " + p.name + " price: " + p.price);
			// These names must match exactly, case included, unlike in GetProductId.
			if (p.name == "gift_package") {
				priceGift.text = p.price;
			} else if (p.name == "Car1") {
				priceCar1.text = p.price;
			} else if (p.name == "Car2") {
				priceCar2.text = p.price;
			} else if (p.name == "Car3") {
				priceCar3.text = p.price;
			} 
        }

        // Set after the loop, so the first successful product list unlocks Purchase and Restore.
        isInitialized = true;
    }

    public void onProductRequestFailure(string message)
    {
        log("IAP====>onProductRequestFailure: " + message);
    }

    public void onRestoreComplete(string message)
    {
        log("IAP====>onRestoreComplete: " + message);
        // If nothing was restored, neither the restored flag nor the callback is set, but the
        // request type is still reset.
        if (restoredItems.Count > 0)
        {
            DataCtrl.Instance.SetRestored(1);
            callbackRestore(restoredItems);
        }
        
        PurchaseReset();
    }
}
