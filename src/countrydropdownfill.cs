/*
 * Fills a dropdown with every country from CountryAndCurrency.countrycurrency and remembers the
 * name the user picks in countryname. The caption label is dimmed until a choice is made, and it
 * goes back to white with the text "COUNTRY" when the component is disabled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class countrydropdownfill : MonoBehaviour
{
    public DropDownList countrydropdown;

    public Sprite dp;
    DropDownListButton btn;
    DropDownListItem countryitem = new DropDownListItem();

    public string countryname = string.Empty;

    private void OnEnable()
    {
        // Items are cleared and filled again on every enable, so each country is listed once.
        countrydropdown.Items.Clear();
        Filldata();
        countrydropdown.OnSelectionChanged += CountryValue;
        // The second child's second child is the caption Text. It shows at 58% opacity while no
        // country is chosen.
        countrydropdown.transform.GetChild(1).GetChild(1).GetComponent<Text>().color = new Color(1f, 1f, 1f, 0.58f);
    }

    private void OnDisable()
    {
        countrydropdown.OnSelectionChanged -= CountryValue;
        countrydropdown.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "COUNTRY";
        countrydropdown.transform.GetChild(1).GetChild(1).GetComponent<Text>().color = Color.white;
    }

    private void CountryValue(int d)
    {
        countrydropdown.transform.GetChild(1).GetChild(1).GetComponent<Text>().color = Color.white;
        Countryname(d);
    }

    string Countryname(int id)
    {
        // The dropdown index works as a list index because Filldata adds the items in the same
        // order as countrycurrency.
        countryname = CountryAndCurrency.countrycurrency.ElementAt(id).CountryName;
        return countryname;
    }

    private void Filldata()
    {
        for (int i = 0; i < CountryAndCurrency.countrycurrency.Count; i++)
        {
            countryitem = new DropDownListItem();
            countryitem.Image = dp;
            string TileText = CountryAndCurrency.countrycurrency[i].CountryName;
            // Keeps the first letter and lowercases the rest, so "UNITED STATES" becomes "United
            // states". Each name needs at least one character.
            string FirstLetter = TileText[0].ToString();
            TileText = FirstLetter + TileText.Substring(1).ToLower();
            countryitem.Caption = TileText;
            countrydropdown.Items.Add(countryitem);
        }
    }
}
