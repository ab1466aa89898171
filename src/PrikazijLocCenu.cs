/*
 * Fills five price labels with the store's localized prices and forwards five buy buttons to
 * Purchaser. Outside the editor, Start refreshes the prices through OsveziCene and then copies
 * Purchaser's static price strings. If the store has not finished initializing, the labels get
 * whatever those fields already hold.
 */
using UnityEngine;



public class PrikazijLocCenu : MonoBehaviour
{

    public GameObject text1, text2, text3, text4, text5;

    // Use this for initialization
    void Start()
    {
        if (!Application.isEditor)
        {
            Debug.Log("PRODJESOSveziiiiiiiiiiii");
            Purchaser.Instance.OsveziCene();
            text1.GetComponent<UnityEngine.UI.Text>().text = Purchaser.kProductIDNonConsumable_localPrice_1;
            text2.GetComponent<UnityEngine.UI.Text>().text = Purchaser.kProductIDNonConsumable_localPrice_2;
            text3.GetComponent<UnityEngine.UI.Text>().text = Purchaser.kProductIDNonConsumable_localPrice_3;
            text4.GetComponent<UnityEngine.UI.Text>().text = Purchaser.kProductIDNonConsumable_localPrice_4;
            text5.GetComponent<UnityEngine.UI.Text>().text = Purchaser.kProductIDNonConsumable_localPrice_5;
        }
    }

    /// <summary>
    /// Each BuyN only starts the purchase of product N. The result arrives later in
    /// Purchaser.ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void Buy1()
    {
        Purchaser.Instance.BuyNonConsumable_1();
    }

    public void Buy2()
    {

        Purchaser.Instance.BuyNonConsumable_2();
    }

    public void Buy3()
    {

        Purchaser.Instance.BuyNonConsumable_3();
    }

    public void Buy4()
    {

        Purchaser.Instance.BuyNonConsumable_4();
    }

    public void Buy5()
    {

        Purchaser.Instance.BuyNonConsumable_5();
    }
}
