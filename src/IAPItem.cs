/*
 * Holds the UI fields of one product; BuyItem requests ProductID through M_IAP and then reports
 * the click to M_Firebase.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPItem : MonoBehaviour
{
    public Text LocalizedTitleText;
    public Text LocalizedPriceStringText;
    public Text LocalizedDescriptionText;
    public Text IsoCurrencyCodeText;
    public Button ButtonIAPItemBuy;
    public string ProductID;
    public Image Image_128_128;

    public void BuyItem()
    {
        // The button is renamed before the click is reported, so the object passed on is named
        // Button_Buy_ followed by ProductID.
        ButtonIAPItemBuy.gameObject.name = "Button_Buy_" + ProductID;
        M_IAP.I.BuyProductID(ProductID);

        M_Firebase.I.ButtonClicked(ButtonIAPItemBuy.gameObject);
    }
}
