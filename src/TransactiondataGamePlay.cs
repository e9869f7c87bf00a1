/*
 * Fills two card popups, one for business cards and one for prospect cards, with one row per card
 * id held in GameManager.Instance.pinfo, and wires each row's button to spend that card.
 * AddBusinesscard and AddProspectcard list the whole hand. The zone methods intersect the hand
 * with a fixed id set; when anything matches, they open the popup listing only those ids, and they
 * return whether they did. Each fill clears the content object, instantiates the row template,
 * sets its label from the ProspectBusinessCard message arrays indexed by card id, and reparents
 * it. The first instance is reachable through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class TransactiondataGamePlay : MonoBehaviour
{
    public Text businesscountxt;
    public Text prospectcounttxt;
    public GameObject ProspectCardPopup;
    public GameObject BusinessCarPopup;
    public GameObject businesscardinfo;
    public GameObject prospectcardinfo;
    public GameObject prospectcardContent;
    public GameObject businesscardContent;
    public static TransactiondataGamePlay Instance;
    /// <summary>
    /// Card id sets that the zone methods intersect with the player's hand; each Business...Zone or
    /// Prospect...Zone method uses the set whose name matches it.
    /// </summary>
    List<int> BusinessLeavingbuyingzone = new List<int>{ 0, 1, 2, 5, 6, 7 };
    List<int> BusinessLeavingStart = new List<int>{ 9, 12, 14, 15, 16};
    List<int> BusinessLeavingSellingzone=new List<int>{ 10, 15, 16, 17 };

    List<int> ProspectLeavingbuyingzone = new List<int> { 2,4, 5, 7, 9, 10, 11 };
    /// <summary>
    /// Empty as initialised, so ProspectStartZone finds no match and returns false for any hand.
    /// </summary>
    List<int> ProspectLeavingStart = new List<int> { };
    List<int> ProspectLeavingSellingzone = new List<int> { 4};
    void Awake()
    {
        // The first instance to wake is kept; a later one destroys its whole GameObject, not only
        // this component, and leaves Instance pointing at the first.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        
    }
    public void FillTransactionPopupfill()
    {
        Debug.Log("countfill==> " + GameManager.Instance.pinfo.prospectCards.Count);
        // The business count comes from the businessIntelligenceCount field, not from the length
        // of businessCards, so the two can differ; the prospect count is the list length.
        businesscountxt.text = GameManager.Instance.pinfo.businessIntelligenceCount.ToString();
        prospectcounttxt.text = GameManager.Instance.pinfo.prospectCards.Count.ToString();
    }
    public void InAppbtnClick()
    {

    }
    public void SocialbtnClick()
    {

    }
    public void BusinesscardbtnClick()
    {

        BusinessCarPopup.SetActive(true);
        SoundManager.instance.PopupOpenSound();
        AddBusinesscard();
    }
    public void BusinesscardListOpen()
    {
        
        BusinessCarPopup.SetActive(true);
        SoundManager.instance.PopupOpenSound();
        AddBusinesscard();
    }
    public void BusinesscardListClose()
    {
        SoundManager.instance.PopupCloseSound();
        BusinessCarPopup.SetActive(false);
    }
    public void AddBusinesscard()
    {
        // Clearing first stops rows from piling up on each open; Destroy is deferred to the end of
        // the frame, so the old rows still sit under the content object while the new ones are
        // added.
        RemoveBusinesscard();
        for (int i = 0; i < GameManager.Instance.pinfo.businessCards.Count; i++)
        {
            GameObject Gtemp = Instantiate(businesscardinfo);
            // Child 1 of the row template holds the label and child 2 the use button; the card id
            // indexes the message array directly, so every id in the hand must be a valid index
            // into businesscardmessage.
            Gtemp.transform.GetChild(1).GetComponent<Text>().text = ProspectBusinessCard.businesscardmessage[GameManager.Instance.pinfo.businessCards[i]];
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
            // A for loop shares one i across iterations, so the lambda captures this per-iteration
            // copy; capturing i would make every button read index Count. The id is looked up by
            // this position at click time, not when the row is built.
            int cardIndex = i;
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { BusinessCardusebtn(GameManager.Instance.pinfo.businessCards[cardIndex], Gtemp); });
            // Players whose turn it is not still see the rows, but without the use button.
            if (!ConnectionManager.I.isMyTurn)
            {
                Gtemp.transform.GetChild(2).gameObject.SetActive(false);
            }
            // The row is named after its card id, so the row for card 5 is named "5".
            Gtemp.name = GameManager.Instance.pinfo.businessCards[i].ToString();
                // SetParent keeps the world transform by default, so the lines after it reset
                // local z, scale and rotation to make the row sit flat and unscaled inside the
                // content.
                Gtemp.transform.SetParent(businesscardContent.transform);
            Gtemp.transform.localPosition = new Vector3(Gtemp.transform.localPosition.x, Gtemp.transform.localPosition.y, 0);
            Gtemp.transform.localScale = Vector3.one;
            Gtemp.transform.localRotation = Quaternion.identity;
        }
    }
    /// <summary>
    /// Spends the card through pinfo.UseBusinessCard and destroys only the clicked row; the
    /// remaining rows are left as built, and the list is not rebuilt.
    /// </summary>
    void BusinessCardusebtn(int BusinessCardId, GameObject cardobj)
    {
        SoundManager.instance.ButtonSound();
        Debug.Log("business id" + BusinessCardId);
        GameManager.Instance.pinfo.UseBusinessCard(BusinessCardId, false);
        Destroy(cardobj);
    }
    public void RemoveBusinesscard()
    {
        // GetComponentsInChildren returns the content's own Transform as well as every descendant,
        // hence the check; without it the content object itself would be destroyed. Called with no
        // argument, it skips inactive objects.
        foreach (Transform item in businesscardContent.GetComponentsInChildren<Transform>())
        {
            if (item != businesscardContent.transform)
            {
                Destroy(item.gameObject);
            }

        }
    }
    public void ProspectCardbtnClick()
    {
        ProspectCardPopup.SetActive(true);
        AddProspectcard();
        SoundManager.instance.PopupOpenSound();
    }
    public void ProspectCardListOpen()
    {
        SoundManager.instance.PopupOpenSound();
        ProspectCardPopup.SetActive(true);
        AddProspectcard();
    }
    public void ProspectCardListClose()
    {
        ProspectCardPopup.SetActive(false);
        SoundManager.instance.PopupCloseSound();
    }
    public void AddProspectcard()
    {
        RemoveProspectcard();
        for (int i = 0; i < GameManager.Instance.pinfo.prospectCards.Count; i++)
        {
            GameObject Gtemp = Instantiate(prospectcardinfo);
            Gtemp.transform.GetChild(1).GetComponent<Text>().text = ProspectBusinessCard.prospectcardmessage[GameManager.Instance.pinfo.prospectCards[i]];
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
            int cardIndex = i;
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { ProspectCardusebtn(GameManager.Instance.pinfo.prospectCards[cardIndex], Gtemp); });
            if (!ConnectionManager.I.isMyTurn)
            {
                Gtemp.transform.GetChild(2).gameObject.SetActive(false);
            }
             // The token position is read for every row, but only the card 2 case below uses it.
             int playertokenpos = PlayerCounterMovement.instance.playerTokenPositions[GameManager.Instance.pinfo.UserID];
             // For prospect card 2 the button depends on the board: it shows only when the token
             // is on 40 through 63 and the dice button is interactable. For example, position 39
             // or 64 hides it, and 50 with an interactable dice button shows it. This runs after
             // the turn check, so for this card its result replaces that check's.
             if (GameManager.Instance.pinfo.prospectCards[cardIndex] == 2)
             {
                bool showUseButton = false;
                if ((playertokenpos >= 40 && playertokenpos < 64) && Dice.Instance.Dicebtn_button.IsInteractable())
                {
                    showUseButton = true;
                    // This second listener runs alongside the use handler and stops the dice timer
                    // when the card is spent.
                    Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { Dice.Instance.StopDiceTimer(); });
                }
                Gtemp.transform.GetChild(2).gameObject.SetActive(showUseButton);
                
             }
            Gtemp.name = GameManager.Instance.pinfo.prospectCards[i].ToString();
             Gtemp.transform.SetParent(prospectcardContent.transform);
            Gtemp.transform.localPosition = new Vector3(Gtemp.transform.localPosition.x, Gtemp.transform.localPosition.y, 0);
            Gtemp.transform.localScale = Vector3.one;
            Gtemp.transform.localRotation = Quaternion.identity;
            
        }
    }
    void ProspectCardusebtn(int ProspectCardId, GameObject cardobj)
    {
        SoundManager.instance.ButtonSound();
        Debug.Log("prospect id" + ProspectCardId);
        GameManager.Instance.pinfo.UseProspectCard(ProspectCardId);
        Destroy(cardobj);
    }
    public void RemoveProspectcard()
    {
        foreach (Transform item in prospectcardContent.GetComponentsInChildren<Transform>())
        {
            if (item != prospectcardContent.transform)
            {
                Destroy(item.gameObject);
            }

        }
    }

    /// <summary>
    /// Returns false without opening anything when the hand holds none of the listed ids; otherwise
    /// it opens the business popup with just the matches and returns true.
    /// </summary>
    public bool BusinesscardBuyingZone()
    {
        List<int> BusinesscardAvail= BusinessCardAvailabe(BusinessLeavingbuyingzone);
        if (BusinesscardAvail.Count == 0)
        {
            return false;
        }
        FillingBusinessCardAsZone(BusinesscardAvail);
        return true;
        
    }
    public bool BusinesscardSellingZone()
    {
        List<int> BusinesscardAvail = BusinessCardAvailabe(BusinessLeavingSellingzone);
        if (BusinesscardAvail.Count==0)
        {
            return false;
        }
        FillingBusinessCardAsZone(BusinesscardAvail);
        return true;
    }
    public bool BusinessStartZone()
    {
        List<int> BusinesscardAvail = BusinessCardAvailabe(BusinessLeavingStart);
        if (BusinesscardAvail.Count == 0)
        {
            return false;
        }
        FillingBusinessCardAsZone(BusinesscardAvail);
        return true;

    }

    private List<int> BusinessCardAvailabe(List<int> businesscard)
    {
        // Intersect keeps the hand's order and drops repeats: a hand of 1, 3, 1, 6 against the
        // buying-zone set 0, 1, 2, 5, 6, 7 yields 1, 6, so a card held twice gets one row.
        List<int> Availablebusinesscardid = GameManager.Instance.pinfo.businessCards.Intersect(businesscard).ToList();
        return Availablebusinesscardid;
    }

    void FillingBusinessCardAsZone(List<int> BusinesscardAvail)
    {
        // Unlike AddBusinesscard, this opens the popup itself, and each listener reads its id from
        // the captured filtered list, so the id is fixed when the row is built.
        BusinessCarPopup.SetActive(true);
        RemoveBusinesscard();
        for (int i = 0; i < BusinesscardAvail.Count; i++)
        {
            GameObject Gtemp = Instantiate(businesscardinfo);
            Gtemp.transform.GetChild(1).GetComponent<Text>().text = ProspectBusinessCard.businesscardmessage[BusinesscardAvail[i]];
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
            int cardIndex = i;
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { BusinessCardusebtn(BusinesscardAvail[cardIndex], Gtemp); });
            if (!ConnectionManager.I.isMyTurn)
            {
                Gtemp.transform.GetChild(2).gameObject.SetActive(false);
            }
            Gtemp.name = BusinesscardAvail[i].ToString();
            Gtemp.transform.SetParent(businesscardContent.transform);
            Gtemp.transform.localPosition = new Vector3(Gtemp.transform.localPosition.x, Gtemp.transform.localPosition.y, 0);
            Gtemp.transform.localScale = Vector3.one;
            Gtemp.transform.localRotation = Quaternion.identity;
        }

    }

    /// <summary>
    /// Same pattern as the business zone methods, applied to the prospect id sets.
    /// </summary>
    public bool ProspectBuyingZone()
    {
        Debug.Log("Showing Prospect card list");
        List<int> ProspectcardAvail = ProspectCardAvailabe(ProspectLeavingbuyingzone);
        if (ProspectcardAvail.Count == 0)
        {
            return false;
        }
        FillingProspectCardAsZone(ProspectcardAvail);
        return true;

    }
    public bool ProspectSellingZone()
    {
        List<int> ProspectcardAvail = ProspectCardAvailabe(ProspectLeavingSellingzone);
        if (ProspectcardAvail.Count == 0)
        {
            return false;
        }
        FillingProspectCardAsZone(ProspectcardAvail);
        return true;

    }
    public bool ProspectStartZone()
    {
        List<int> ProspectcardAvail = ProspectCardAvailabe(ProspectLeavingStart);
        if (ProspectcardAvail.Count == 0)
        {
            return false;
        }
        FillingProspectCardAsZone(ProspectcardAvail);
        return true;

    }
    /// <summary>
    /// Unlike AddProspectcard, this gives card 2 no special handling: its use button follows only
    /// the turn check.
    /// </summary>
    void FillingProspectCardAsZone(List<int> ProspectcardAvail)
    {
        ProspectCardPopup.SetActive(true);
        RemoveProspectcard();
        for (int i = 0; i < ProspectcardAvail.Count; i++)
        {
            GameObject Gtemp = Instantiate(prospectcardinfo);
            Gtemp.transform.GetChild(1).GetComponent<Text>().text = ProspectBusinessCard.prospectcardmessage[ProspectcardAvail[i]];
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
            int cardIndex = i;
            Gtemp.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { ProspectCardusebtn(ProspectcardAvail[cardIndex], Gtemp); });
            if (!ConnectionManager.I.isMyTurn)
            {
                Gtemp.transform.GetChild(2).gameObject.SetActive(false);
            }
            Gtemp.name = ProspectcardAvail[i].ToString();
            Gtemp.transform.SetParent(prospectcardContent.transform);
            Gtemp.transform.localPosition = new Vector3(Gtemp.transform.localPosition.x, Gtemp.transform.localPosition.y, 0);
            Gtemp.transform.localScale = Vector3.one;
            Gtemp.transform.localRotation = Quaternion.identity;
        }

    }

    /// <summary>
    /// Same Intersect rule as BusinessCardAvailabe: the hand's order is kept and repeats are
    /// dropped.
    /// </summary>
    List<int> ProspectCardAvailabe(List<int> prospectCard)
    {
        List<int> Availableprospectcardid = GameManager.Instance.pinfo.prospectCards.Intersect(prospectCard).ToList();
        return Availableprospectcardid;
    }
}
