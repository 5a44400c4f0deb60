/*
 * Sets up Unity IAP with two consumable products on Awake and keeps the controller once setup
 * succeeds. OnPurchaseClicked starts a purchase. The store then calls ProcessPurchase, which
 * checks the receipt locally against Google Play and Apple data. It credits PointManager's pinko
 * count for each matching product receipt and saves after each one. A receipt that fails the check
 * is logged and grants nothing. Every purchase is returned as Complete, so the store treats it as
 * finished either way.
 */
using UnityEngine;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing;

public class ShopManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// This stays null until OnInitialized runs, so OnPurchaseClicked before then throws a
    /// NullReferenceException.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    // Use this for initialization
    void Awake()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct("com.brinemex.bralelix.pinko1000", ProductType.Consumable);

        builder.AddProduct("com.brinemex.bralelix.pinko10000", ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);

        Debug.Log("Initialize");
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Initialize failed");
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Receipts are also checked against this app's bundle identifier, so a receipt issued to
        // another app fails validation.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

        try
        {
            var result = validator.Validate(e.purchasedProduct.receipt);

            Debug.Log("Receipt is valid. Contents:");

            // One validated receipt can hold several product receipts. Each one is credited by its
            // own product ID.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                if (productReceipt.productID == "com.brinemex.bralelix.pinko1000")
                {
                    PointManager.Point.MyPinko += 1000;
                    PointManager.Point.ActivatePinkoParticle();
                }
                else if (productReceipt.productID == "com.brinemex.bralelix.pinko10000")
                {
                    PointManager.Point.MyPinko += 10000;
                    PointManager.Point.ActivatePinkoParticle();
                }

                // The save runs for every product receipt, including ones whose ID matches neither
                // product.
                PointManager.Point.SavePlayerInfo();
            }
        }
        catch (IAPSecurityException)
        {
            // No pinko is credited here, but the purchase is still marked Complete below.
            Debug.Log("Invalid receipt");
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (p == PurchaseFailureReason.PurchasingUnavailable)
        {
        }
    }

    public void OnPurchaseClicked(string productID)
    {
        // The store answers later through ProcessPurchase or OnPurchaseFailed; this call does not
        // wait.
        controller.InitiatePurchase(productID);
        Debug.Log("Start Purchase Process");
    }
}
