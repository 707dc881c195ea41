/*
 * Registers each id in consumableProducts as a consumable with Unity IAP when Start runs, then
 * buys them by index once OnInitialized has handed over the store controller. The store calls
 * ProcessPurchase for a finished purchase, and consumable ones go to any subscribers of the static
 * OnPurchaseConsumable event.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sets up the store with the consumable products and buys them; a completed consumable purchase
/// raises OnPurchaseConsumable.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    private IStoreController storeController;
    public string[] consumableProducts;

    public static event Action<PurchaseEventArgs> OnPurchaseConsumable;

    // Use this for initialization
    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in consumableProducts)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(int index)
    {
        // storeController stays null until OnInitialized has run, so this must not be called
        // before then; an id the store did not return, or one not yet purchasable, is skipped
        // without a message.
        Product product = storeController.products.WithID(consumableProducts[index]);
        if (product != null && product.availableToPurchase)
        {
            storeController.InitiatePurchase(product);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.type == ProductType.Consumable && OnPurchaseConsumable != null)
        {
            OnPurchaseConsumable(args);
        }
        // Complete tells the store that the purchase is done, so it does not hand the purchase to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + ", " + failureReason);
    }
}
