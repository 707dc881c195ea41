/*
 * Listens for consumable purchases and, on each one, logs the product id, sets buyT to 0 and
 * deletes the saveTime key.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class BuyTime : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
        PurchaseManager.OnPurchaseConsumable += PurchaseManager_OnPurchaseConsumable;
    }
    private void PurchaseManager_OnPurchaseConsumable(PurchaseEventArgs args)
    {
        Debug.Log("You purchase: " + args.purchasedProduct.definition.id);
        PlayerPrefs.SetInt("buyT",0);
        PlayerPrefs.DeleteKey("saveTime");
    }
}
