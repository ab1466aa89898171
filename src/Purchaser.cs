/*
 * Sets up Unity IAP with five consumable products, buys them on request and turns each completed
 * purchase into hearts. Awake makes the newest instance the static Instance and starts
 * initialization only while the static store controller is unset. OnInitialized stores the store
 * references, and the other methods check IsInitialized before using them. BuyProductID only
 * starts a purchase; the store later calls ProcessPurchase, which adds 20, 50, 100, 200 or 300
 * hearts and logs an event, or OnPurchaseFailed. OsveziCene copies localized prices into public
 * static strings for the shop labels.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;


public class Purchaser : MonoBehaviour, IStoreListener
{

    public static Purchaser Instance;

	// General product identifiers and their Google Play specific identifiers.

    static string kProductIDNonConsumable_1 = "art_1";
    /// <summary>
    /// Each general id is paired with the Google Play id of the same number. ProcessPurchase
    /// matches purchases by the general id.
    /// </summary>
    static string kProductNameGooglePlayNonConsumable_1 = "talking_019_id_1";
    static string kProductIDNonConsumable_2 = "art_2";
    static string kProductNameGooglePlayNonConsumable_2 = "talking_019_id_2";
    static string kProductIDNonConsumable_3 = "art_3";
    static string kProductNameGooglePlayNonConsumable_3 = "talking_019_id_3";
    static string kProductIDNonConsumable_4 = "art_4";
    static string kProductNameGooglePlayNonConsumable_4 = "talking_019_id_4";
    static string kProductIDNonConsumable_5 = "art_5";
    static string kProductNameGooglePlayNonConsumable_5 = "talking_019_id_5";

    /// <summary>
    /// Written only by OsveziCene once the store is initialized; until then they stay string.Empty.
    /// </summary>
    public static string kProductIDNonConsumable_localPrice_1 = string.Empty;
    public static string kProductIDNonConsumable_localPrice_2 = string.Empty;
    public static string kProductIDNonConsumable_localPrice_3 = string.Empty;
    public static string kProductIDNonConsumable_localPrice_4 = string.Empty;
    public static string kProductIDNonConsumable_localPrice_5 = string.Empty;


    /// <summary>
    /// These are static, so they outlive any instance, and once they are set a later Awake does not
    /// initialize again. IsInitialized requires both to be non-null.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Holds the last event name passed to AdManager.FlurrySingle.
    /// </summary>
    string _event;


    public void Awake()

    {
        // The most recent Awake always takes Instance, so Purchaser.Instance refers to the newest
        // object.
        if (Instance != this)
        {
            Instance = this;
        }

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing

               InitializePurchasing();
        }
        
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct(kProductIDNonConsumable_1, ProductType.Consumable, new IDs(){
            { kProductNameGooglePlayNonConsumable_1, GooglePlay.Name },
        });
        // Every product is registered as ProductType.Consumable, so it can be bought again and
        // each purchase adds hearts again.
        builder.AddProduct(kProductIDNonConsumable_2, ProductType.Consumable, new IDs(){
            { kProductNameGooglePlayNonConsumable_2, GooglePlay.Name },
        });
        builder.AddProduct(kProductIDNonConsumable_3, ProductType.Consumable, new IDs(){
            { kProductNameGooglePlayNonConsumable_3, GooglePlay.Name },
        });
        builder.AddProduct(kProductIDNonConsumable_4, ProductType.Consumable, new IDs(){
            { kProductNameGooglePlayNonConsumable_4, GooglePlay.Name },
        });
        builder.AddProduct(kProductIDNonConsumable_5, ProductType.Consumable, new IDs(){
            { kProductNameGooglePlayNonConsumable_5, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Returns without changes before initialization, so the price fields keep their earlier
    /// values. Afterwards each field is read from its product's store metadata.
    /// </summary>
    public void OsveziCene()
    {
        if (!IsInitialized())
        {
            return;
        }
        kProductIDNonConsumable_localPrice_1 = m_StoreController.products.WithID(kProductIDNonConsumable_1).metadata.localizedPriceString;
        kProductIDNonConsumable_localPrice_2 = m_StoreController.products.WithID(kProductIDNonConsumable_2).metadata.localizedPriceString;
        kProductIDNonConsumable_localPrice_3 = m_StoreController.products.WithID(kProductIDNonConsumable_3).metadata.localizedPriceString;
        kProductIDNonConsumable_localPrice_4 = m_StoreController.products.WithID(kProductIDNonConsumable_4).metadata.localizedPriceString;
        kProductIDNonConsumable_localPrice_5 = m_StoreController.products.WithID(kProductIDNonConsumable_5).metadata.localizedPriceString;
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The five BuyNonConsumable methods differ only in the general id they pass to BuyProductID.
    /// </summary>
    public void BuyNonConsumable_1()


    {
        BuyProductID(kProductIDNonConsumable_1);
    }

    public void BuyNonConsumable_2()


    {
        BuyProductID(kProductIDNonConsumable_2);
    }

    public void BuyNonConsumable_3()


    {
        BuyProductID(kProductIDNonConsumable_3);
    }

    public void BuyNonConsumable_4()


    {
        BuyProductID(kProductIDNonConsumable_4);
    }

    public void BuyNonConsumable_5()


    {
        BuyProductID(kProductIDNonConsumable_5);
    }


    void BuyProductID(string productId)


    {
        // If Purchasing has been initialized ...
        try
        {
            // Any exception during the lookup or the purchase start is caught below and logged, so
            // a failed tap changes no hearts.
            if (IsInitialized())
            {

                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);


                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            
        }

        
    }


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Failure is only logged, so the references stay null and every later buy, restore or price
    /// refresh returns early.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Compares the general id ordinally and adds the matching heart amount through AddheartsShop;
    /// a purchase of the third product adds 100. Complete is returned for every product, recognised
    /// or not, so the store treats each purchase as delivered.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable_1, StringComparison.Ordinal))
        {
            
            MainMenuScript.Instance.AddheartsShop(20);
            AudioManager.Instance.PlayBtnSound();
            _event = "kupovina1";
            AdManager.FlurrySingle(_event);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable_2, StringComparison.Ordinal))
        {

            MainMenuScript.Instance.AddheartsShop(50);
            AudioManager.Instance.PlayBtnSound();
            _event = "kupovina2";
            AdManager.FlurrySingle(_event);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable_3, StringComparison.Ordinal))
        {

            MainMenuScript.Instance.AddheartsShop(100);
            AudioManager.Instance.PlayBtnSound();
            _event = "kupovina3";
            AdManager.FlurrySingle(_event);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable_4, StringComparison.Ordinal))
        {

            MainMenuScript.Instance.AddheartsShop(200);
            AudioManager.Instance.PlayBtnSound();
            _event = "kupovina4";
            AdManager.FlurrySingle(_event);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable_5, StringComparison.Ordinal))
        {

            MainMenuScript.Instance.AddheartsShop(300);
            AudioManager.Instance.PlayBtnSound();
            _event = "kupovina5";
            AdManager.FlurrySingle(_event);
        }
    
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs the store-specific id and the reason; hearts are unchanged and no UI opens here.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
