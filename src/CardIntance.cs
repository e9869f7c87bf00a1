using System.Collections;
using UnityEngine;

/// <summary>
/// The card shown for the box a token landed on.
/// </summary>
public class CardIntance : MonoBehaviour
{
    public enum CardType
    {
        Product,
        Tax,
        SuperSale,
        Insurance,
        MasterClearing,
        NationalShipping,
        Prospect,
        Business,
        Investment,
        MarketMax
    }

    public static CardIntance Instance;

    public GameObject cardObj;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A new game starts with no card shown.
    /// </summary>
    public void reset()
    {
        StopAllCoroutines();
        cardObj.SetActive(false);
    }

    /// <summary>
    /// Takes the card away after delay seconds.
    /// </summary>
    public void DestroyCard(int delay = 1)
    {
        StartCoroutine(HideCard(delay));
    }

    IEnumerator HideCard(int delay)
    {
        yield return new WaitForSeconds(delay);
        cardObj.SetActive(false);
    }
}
