/*
 * Sets up Unity IAP from a JSON list of products and reports each callback through M_Response.
 * ReInitializePurchasing has to run and OnInitialized has to arrive before anything can be bought.
 * Until then GetProductsAll gives an empty array and BuyProductID only logs. ProcessPurchase
 * applies each purchase by product id.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;

public class M_IAP : MonoBehaviour, IStoreListener
{
    public static M_IAP I;

    IStoreController storeController;

    public void ReInitializePurchasing(JsonData inAppList)
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < inAppList.Count; i++)
        {
            // Each entry needs "product_id" and "product_type". Only "consumable" makes a
            // consumable; any other type is non-consumable.
            builder.AddProduct(inAppList[i]["product_id"].ToString(),
                inAppList[i]["product_type"].ToString() == "consumable" ? ProductType.Consumable : ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public Product[] GetProductsAll()
    {
        return storeController == null ? new Product[0] : storeController.products.all;
    }

    public void BuyProductID(string productId)
    {
        Product product = storeController == null ? null : storeController.products.WithID(productId);
        if (product != null && product.availableToPurchase)
        {
            storeController.InitiatePurchase(product);
        }
        else
        {
            M_Response.I.Print("BuyProductID: not purchasing " + productId + ", not found or not available");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        M_Response.I.Print("IAP initialized: " + controller.products.all.Length + " products");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        M_Response.I.Print("IAP initialize failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        if (id == "removeads")
        {
            M_Heyzap.I.RemoveAdsPurchased();
        }
        else if (id.StartsWith("buycoin"))
        {
            // The rest of the id is the coin amount: "buycoin500" calls CoinPurchased(500). A
            // non-numeric rest makes int.Parse throw.
            M_Coin.I.CoinPurchased(int.Parse(id.Substring("buycoin".Length)));
        }
        M_Response.I.Print("ProcessPurchase: " + id);
        // Complete tells Unity IAP that the purchase is finished and needs no further delivery.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        M_Response.I.Print("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
    }

    void Awake()
    {
        I = this;
    }
}
