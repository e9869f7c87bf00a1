/*
 * Fills one row of the game result winners list from the values passed to fillData, and marks the
 * row as lost when asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameWinnerInfoReferences : MonoBehaviour {

	public Text username, amount, skill;
	public Image dp;
	public Text rank;
	public Image rankBG;

	public GameObject lostCross;

    //username, amount, skill, image, rankText, bgImage

	public void fillData(string user=null, string amountText=null, string skillText=null, Sprite sp=null, string rankText=null, Sprite rankBGsp=null,bool lost=false){
		username.text=user;
        // A lost row always shows the formatted amount for 0, whatever amountText holds.
        amount.text = lost?GameResultScreen.Instance.GetAmountString(0):amountText;
		skill.text=skillText;
        dp.sprite = sp;
		rank.text=rankText;


		// A null sprite keeps the background that is already set instead of clearing it.
		if(rankBGsp!=null)
			rankBG.sprite=rankBGsp;

        lostCross.SetActive(lost);
		
	}
}
