/*
 * Fills the store popup with one IAPItem for each purchasable product from M_IAP, copying the
 * localized title, price, description and currency code, then sizes the scroll content to fit.
 * CloseStorePopup destroys every IAPItem in the scene before going back, so each opening builds
 * the list anew. RemoveAds only opens the store.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class M_Store : MonoBehaviour
{
    public Sprite RemoveAdsSprite;
    public Sprite BuyCoinSprite;

    public IAPItem IAPItemPrefab;

    public RectTransform Scene06_StoreContent;

    public static M_Store I;

    public void OpenStorePopup()
    {
        M_Menu.I.ChooseSceneMultiple(6);

        Product[] M_IAP_Products = M_IAP.I.GetProductsAll();
        int ProductCount = 0;
        foreach (Product p in M_IAP_Products)
        {
            if (p.availableToPurchase == true)
            {
                IAPItem go = Instantiate(IAPItemPrefab);
                go.transform.SetParent(Scene06_StoreContent.transform);
                // SetParent keeps the world transform by default, so local scale and rotation are
                // reset to match the parent.
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localEulerAngles = new Vector3(0, 0, 0);

                go.LocalizedTitleText.text = p.metadata.localizedTitle;
                go.LocalizedPriceStringText.text = p.metadata.localizedPriceString;
                go.LocalizedDescriptionText.text = p.metadata.localizedDescription;
                go.IsoCurrencyCodeText.text = p.metadata.isoCurrencyCode;

                go.ProductID = p.definition.id;

                if (p.definition.type == ProductType.NonConsumable)
                {
                    // A non-consumable that has a receipt is already owned and cannot be bought
                    // again. Other product types keep the prefab's button state.
                    go.ButtonIAPItemBuy.interactable = !p.hasReceipt;
                }

                // The icon is chosen by a substring of the product id. An id containing neither
                // keeps the prefab's sprite.
                if (p.definition.id.Contains("removeads"))
                {
                    go.Image_128_128.sprite = RemoveAdsSprite;
                }
                else
                if (p.definition.id.Contains("buycoin"))
                {
                    go.Image_128_128.sprite = BuyCoinSprite;
                }
                ProductCount++;
            }
        }

        float Width = Scene06_StoreContent.transform.parent.GetComponent<RectTransform>().rect.width;
        // Each row is as wide as the viewport and 35% as tall. A parent 1000 wide gives cells 350
        // high, and four products give a content height of 1400.
        float Height = Width * 0.35f;
        Scene06_StoreContent.GetComponent<GridLayoutGroup>().cellSize=new Vector2(Width,Height);
        Scene06_StoreContent.sizeDelta=new Vector2(Scene06_StoreContent.sizeDelta.x, Height *ProductCount);
    }

    public void CloseStorePopup()
    {
        // Remove all
        foreach (IAPItem g in FindObjectsOfType<IAPItem>())
        {
            Destroy(g.gameObject);
        }

        M_Menu.I.GoToBackScene();
    }

    public void RemoveAds()
    {
        OpenStorePopup();
    }


    void Awake()
    {
        I = this;
    }
}
