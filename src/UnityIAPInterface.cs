/*
 * Wraps Unity IAP: registers the game's products, starts the store, starts purchases and restores,
 * and validates and grants completed purchases. IAPInterface creates it and calls Initialize.
 * Unity IAP then calls back OnInitialized or OnInitializeFailed, and later ProcessPurchase or
 * OnPurchaseFailed for each purchase that Purchase started. Results go back through the
 * IAPInterface singleton, which updates price labels and grants rewards, while GameFlowService
 * holds the full version unlock. Only OnInitialized sets controller and extensions, and Purchase
 * and RestorePurchases do nothing until both are set.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class UnityIAPInterface : IStoreListener 
{
	bool debug = false;
	// The Unity Purchasing system.
	private IStoreController controller;
	// The store-specific Purchasing subsystems.
	private IExtensionProvider extensions;
	// A receipt validator used to show how Unity IAP can read the receipts it generates.
	private CrossPlatformValidator validator;

	public enum STATUS {
		NONE = 0,
		INITIALIZING,
		READY,
		FAILED,
        FULL_VERSION,
        FREE_VERSION
    }
	/// <summary>
	/// Starts at READY because Initialize accepts only READY. It becomes INITIALIZING during setup,
	/// then returns to READY or becomes FAILED through the callbacks.
	/// </summary>
	public STATUS status = STATUS.READY;
	public string error;

	public UnityIAPInterface ()
	{

	}

	/// <summary>
	/// A second call while setup is running, or after a failure, is refused with an error log.
	/// </summary>
	public void Initialize ()
	{
		if (status != STATUS.READY) {
			Debug.LogError ("Initialize impossible: iap not ready");
			return;
		}

		if (debug)
			Debug.Log ("Initialize()");

		// Create a builder, first passing in a suite of Unity provided stores
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // The prefix is empty, so the registered ids equal the IAPInterface constants.
        string prefix = string.Empty;
        
        // Full and promo versions are registered without a suffix and with suffixes _1 to _4,
        // matching the ids IAPInterface builds from price 0 to 4. A price outside that range gives
        // an id the store does not know.
        builder.AddProduct(prefix+IAPInterface.IAP_FULL_VERSION, ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_FULL_VERSION+"_1", ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_FULL_VERSION+"_2", ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_FULL_VERSION+"_3", ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_FULL_VERSION+"_4", ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_PROMO_VERSION, ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_PROMO_VERSION+"_1", ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_PROMO_VERSION+"_2", ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_PROMO_VERSION+"_3", ProductType.NonConsumable);
        builder.AddProduct(prefix+IAPInterface.IAP_PROMO_VERSION+"_4", ProductType.NonConsumable);
        // Diamond packs are consumable, so they can be bought again and again.
        builder.AddProduct(prefix+IAPInterface.IAP_DIAMONDS_10, ProductType.Consumable);
        builder.AddProduct(prefix+IAPInterface.IAP_DIAMONDS_40, ProductType.Consumable);
        builder.AddProduct(prefix+IAPInterface.IAP_DIAMONDS_100, ProductType.Consumable);
        builder.AddProduct(prefix+IAPInterface.IAP_DIAMONDS_200, ProductType.Consumable);
        
        status = STATUS.INITIALIZING;
		// The validator is built from the store tangle data and the bundle identifier before
		// initialization, so ProcessPurchase can use it from the first purchase callback on.
		validator = new CrossPlatformValidator (GooglePlayTangle.Data (), AppleTangle.Data (), Application.bundleIdentifier);
		UnityPurchasing.Initialize (this, builder);
	}


	// Initialization was successful
	public void OnInitialized (UnityEngine.Purchasing.IStoreController controller, UnityEngine.Purchasing.IExtensionProvider extensions) {

		if (debug)
			Debug.Log ("OnInitialized()");

		status = STATUS.READY;

		this.controller = controller;
		this.extensions = extensions;

        // Every product, owned or not, has its localized price sent to the page. An owned full or
        // promo product also unlocks the full version, which restores an earlier purchase at
        // startup.
        foreach (var product in controller.products.all) {

            if (product.definition.id.StartsWith(IAPInterface.IAP_FULL_VERSION) || product.definition.id.StartsWith(IAPInterface.IAP_PROMO_VERSION)) {
                if (product.receipt != null) {
                    CheckFullversion(product);
                }
            }

            IAPInterface.instance.InitializePage(product.definition.id, product.metadata.localizedTitle, product.metadata.localizedPriceString);
        }
	}

	/// <summary>
	/// OnInitialized calls this only for a product that has a receipt, so from there it always
	/// unlocks. The relock branch runs only for a caller that passes a product without one.
	/// </summary>
	void CheckFullversion(Product product) {

        if (product != null) {
			if (product.receipt == null) {
				if (debug)
					Debug.LogError ("Cannot find product IAP_FULL_VERSION");
                GameFlowService.instance.Relock(FLOW.FULL_VERSION);
            } else {
            
				if (debug)
					Debug.Log ("Find product IAP_FULL_VERSION");

                IAPInterface.instance.gameObject_PromoDialog.SetActive (false);
                GameFlowService.instance.Unlock(FLOW.FULL_VERSION, -1);
            }
		} else {

			GoogleAnalytics.LogEvent ("Error","UnityIAPInterface","NULL product IAP_FULL_VERSION");
			Debug.LogError ("NULL product IAP_FULL_VERSION");
		}
    }

	/// <summary>
	/// The failure is only reported to analytics, together with the installer; nothing retries.
	/// </summary>
	public void OnInitializeFailed (InitializationFailureReason error) {
		status = STATUS.FAILED;
		GoogleAnalytics.LogEvent ("Error","UnityIAPInterface","Init failed " + error.ToString()+ " " + GoogleAnalytics.instance.GetInstaller());
	}

	private bool IsInitialized ()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return controller != null && extensions != null;
	}


	/// <summary>
	/// Only starts the flow; the result arrives later in ProcessPurchase or OnPurchaseFailed.
	/// Unknown or unavailable ids are only logged.
	/// </summary>
	public void Purchase (string productId) {
		try {
			if (IsInitialized ()) {
				Product product = controller.products.WithID (productId);
				if (product != null && product.availableToPurchase) {

					if (debug)
						Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));

					controller.InitiatePurchase (product);
					return;
				} else {
					Debug.Log ("BuyProductID (" + productId + "): FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
			} else {

				if (debug)
					Debug.Log ("BuyProductID FAIL. Not initialized.");

				GoogleAnalytics.LogEvent ("Error","UnityIAPInterface","BuyProductID FAIL. Not initialized.");
				return;
			}
		} catch (Exception e) {

			GoogleAnalytics.LogEvent ("Error","UnityIAPInterface","BuyProductID failed " +e.ToString());

			if (debug)
				Debug.LogError ("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}


	public void RestorePurchases ()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized ()) {

			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {

			// ... begin restoring purchases
			Debug.Log ("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = extensions.GetExtension<IAppleExtensions> ();

			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions ( delegate (bool result) {

				// The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
				// are available to be restored.
				Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {

			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	// Validates the receipt of a purchased product and grants it
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e) {

        // Clears the value returned by IAPInterface.error.
        error = null;
		// Random number used as the transaction id for analytics unless a validated receipt
		// provides a real one.
		string transactionID = UnityEngine.Random.Range(10,1000000).ToString();

        // Receipts are validated only on Android, iPhone and macOS players; on other platforms the
        // purchase is granted without validation.
        if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer) {

			// Test the receipt validator on any Unity IAP supported platform
			try {

                var result = validator.Validate(e.purchasedProduct.receipt);
                Debug.Log ("Receipt is valid. Contents:");
                // A receipt can hold several entries, and the last one's transactionID is kept.
                foreach (IPurchaseReceipt productReceipt in result) {

                    transactionID = productReceipt.transactionID;
                    if (debug) {
                        Debug.Log(productReceipt.productID);
                        Debug.Log(productReceipt.purchaseDate);
                        Debug.Log(productReceipt.transactionID);
                    }
                    if (debug) {
                        GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                        if (null != google) {
                            Debug.Log(google.purchaseState);
                            Debug.Log(google.purchaseToken);
                        }

                        AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                        if (null != apple) {
                            Debug.Log(apple.originalTransactionIdentifier);
                            Debug.Log(apple.subscriptionExpirationDate);
                            Debug.Log(apple.cancellationDate);
                            Debug.Log(apple.quantity);
                        }
                    }
                }

            } catch (IAPSecurityException e2) {
				GoogleAnalytics.LogEvent("Invalid receipt",e2.ToString().Substring(0,40),Game.instance.gameData.user.ID);
				// An invalid receipt still returns Complete, which closes the transaction, but it
				// returns before PurchaseConfirmed, so nothing is granted.
				return PurchaseProcessingResult.Complete;
			}
		}

        Product purchase = e.purchasedProduct;
        if (purchase != null && purchase.definition != null) {
            string productId = purchase.definition.id;
            
            // Revenue is logged only while the full version is still locked, so diamonds bought by
            // full version owners are granted but not recorded.
            if (!GameFlowService.instance.IsUnlocked(FLOW.FULL_VERSION)) {

                Analytics.Transaction(productId, purchase.metadata.localizedPrice, purchase.metadata.isoCurrencyCode, purchase.receipt, null);
                GoogleAnalytics.LogTransaction(transactionID,productId,purchase.metadata.localizedPrice,purchase.metadata.isoCurrencyCode);
                GoogleAnalytics.LogEvent("Buy",productId,purchase.metadata.localizedPrice.ToString());
            }

            IAPInterface.instance.PurchaseConfirmed(productId);
        }
        
        // Always returns Complete and never Pending, so every transaction is finished as soon as
        // it has been processed.
        return PurchaseProcessingResult.Complete;
	}


	// Callback method provided when IStoreListener buying fails
	public void OnPurchaseFailed (Product i, PurchaseFailureReason p) {

        // A cancellation by the user is not logged.
        if(p == PurchaseFailureReason.UserCancelled) {
            return;
        }

        GoogleAnalytics.LogEvent ("Error","UnityIAPInterface","Purchase failed " + p.ToString());

        if (debug)
            Debug.LogError ("OnPurchaseFailed " + p.ToString());
    }
}
