// Stand-in for Unity IAP: a local store that declines payment unless a test sets PayForTest.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing;

public enum ProductType { Consumable, NonConsumable }
public enum InitializationFailureReason { NoProductsAvailable }
public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction, ProductUnavailable }
public enum PurchaseProcessingResult { Complete, Pending }

public interface IExtensionProvider
{
}

public interface IStoreListener
{
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
}

public interface IStoreController
{
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
}

public class ProductDefinition
{
    public string id;
    public ProductType type;
}

public class ProductMetadata
{
    public string localizedTitle, localizedPriceString = "0.99", localizedDescription, isoCurrencyCode = "USD";
}

public class Product
{
    public ProductDefinition definition;
    public ProductMetadata metadata;
    public bool availableToPurchase = true;
    public bool hasReceipt => UnityPurchasing.owned.Contains(definition.id);
}

public class ProductCollection
{
    public Product[] all;

    public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
}

public class PurchaseEventArgs
{
    public Product purchasedProduct;
}

public class StandardPurchasingModule
{
    public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
}

public class ConfigurationBuilder
{
    internal readonly List<Product> list = new List<Product>();

    public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

    public ConfigurationBuilder AddProduct(string id, ProductType type)
    {
        list.Add(new Product { definition = new ProductDefinition { id = id, type = type }, metadata = new ProductMetadata { localizedTitle = id, localizedDescription = type.ToString() } });
        return this;
    }
}

public class UnityPurchasing : IStoreController, IExtensionProvider
{
    public static bool PayForTest;
    internal static readonly HashSet<string> owned = new HashSet<string>();
    IStoreListener listener;

    public ProductCollection products { get; private set; }

    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
        UnityPurchasing s = new UnityPurchasing { listener = listener, products = new ProductCollection { all = builder.list.ToArray() } };
        if (builder.list.Count == 0)
        {
            listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
        }
        else
        {
            listener.OnInitialized(s, s);
        }
    }

    public void InitiatePurchase(Product product)
    {
        string id = product.definition.id;
        PurchaseFailureReason r = product.hasReceipt ? PurchaseFailureReason.DuplicateTransaction : PurchaseFailureReason.PaymentDeclined;
        bool paid = PayForTest && !product.hasReceipt;
        Debug.Log("Purchasing: buy " + id);
        Debug.Log("Purchasing: " + id + (paid ? " paid" : " failed, " + r));
        if (!paid)
        {
            listener.OnPurchaseFailed(product, r);
            return;
        }
        if (product.definition.type == ProductType.NonConsumable)
        {
            owned.Add(id);
        }
        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
    }

    public static void Reset()
    {
        PayForTest = false;
        owned.Clear();
    }
}
