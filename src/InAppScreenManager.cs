/*
 * Runs the in-app purchase popup. It fades the screen in and out with iTween on its CanvasGroup
 * alpha, switches between three content panels from toggles, and forwards each buy button to
 * Purchaser. While enabled, it listens to InAppManager for successful purchases. On success it
 * changes vcurrency or Currentnetworth, refreshes the profile labels, and subscribes
 * DataUpdateEvent to WebService.onDataUpdated before calling GameManager.UpdatePlayerInfo.
 * DataUpdateEvent recomputes the skill level when the update succeeds and then removes its own
 * subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using InappPurchase;

public class InappScreenManager: MonoBehaviour
{
	public GameObject PrepaidInvestContent;
	public GameObject VirtualCurrencyContent;
	public GameObject WithdrawContent;
	public GameObject InAppScreen;

	/// <summary>
	/// PlayerPrefs key under which a withdrawal stores the withdrawn amount as text.
	/// </summary>
	public const string _WithdrawlMoney = "withdrawal";

	/// <summary>
	/// Guards InAppClosebtn. It is set when a close starts and reset in InAppScreenFadeOut, so
	/// repeated close taps during the 0.3 second fade do not restart the tween.
	/// </summary>
	bool InAppScreenOpen = false;

	public GameObject Tab1;
	public GameObject Tab2;

	public Toggle Withdrawaltoggle;

	private void Start()
	{
		InAppScreenOpen = false;
	}

	/// <summary>
	/// Paired with the removal in OnDisable so a hidden screen gets no purchase callbacks; reading
	/// Instance here may create the InAppManager.
	/// </summary>
	public void OnEnable()
	{
		InAppManager.Instance.OnInAppPurchasedSuccess += OnPurchaseSuccess;
	}

	public void OnDisable()
	{
		InAppManager.Instance.OnInAppPurchasedSuccess -= OnPurchaseSuccess;
	}

	public void InAppButton()
	{

		SoundManager.instance.PopupOpenSound ();

		Tab1.SetActive (true);
		InAppScreenAnim(true);
	}

	/// <summary>
	/// Opens the popup on the second tab instead of the first.
	/// </summary>
	public void InAppGameComplete(){

		InAppScreenAnim(true);

		Tab1.SetActive (false);
		Tab2.SetActive (true);
	}

	void PrepaidContentSet(bool status)
	{
		PrepaidInvestContent.SetActive(status);
	}

	void VirtualCurrencyContentSet(bool status)
	{
		VirtualCurrencyContent.SetActive(status);
	}

	void WithDrawalContentSet(bool status)
	{
		WithdrawContent.SetActive(status);
	}

	/// <summary>
	/// Reacts only when g turns on, ignoring the off event of the other toggle; it shows its own
	/// panel and hides the other two.
	/// </summary>
	public void PrepaidToggle(Toggle g)
	{
		if (g.isOn)
		{
			PrepaidContentSet(true);
			VirtualCurrencyContentSet(false);
			WithDrawalContentSet(false);
		}  
	}

	public void VirtualCurrencyToggle(Toggle g)
	{
		if (g.isOn)
		{
			PrepaidContentSet(false);
			VirtualCurrencyContentSet(true);
			WithDrawalContentSet(false);
		}
	}

	public void WithDrawalToggle(Toggle g)
	{
		if (g.isOn)
		{
			PrepaidContentSet(false);
			VirtualCurrencyContentSet(false);
			WithDrawalContentSet(true);
		}
	}
	#region InAppBtnCall
	/// <summary>
	/// Each button logs and starts the matching Purchaser purchase; the balance change happens
	/// later in OnPurchaseSuccess.
	/// </summary>
	public void Million40Btn()
	{
		Debug.Log ("40 Million");

		Purchaser.instance.BuyPortfolio40();
	}

	public void Million30Btn()
	{
		Debug.Log ("30 Million");

		Purchaser.instance.BuyPortfolio30();
	}

	public void Million20Btn()
	{
		Debug.Log ("20 Million");

		Purchaser.instance.BuyPortfolio20();
	}

	public void Million10Btn()
	{
		Debug.Log ("10 Million");
		Purchaser.instance.BuyPortfolio10();
	}

	public void VirtualMillion10Btn()
	{
		Debug.Log("10 Million");

		Purchaser.instance.BuyVirtualCurrency10();
	}

	public void Million5Btn()
	{
		Debug.Log ("5 Million");

		Purchaser.instance.BuyVirtualCurrency5();
	}

	public void Million3Btn()
	{
		Debug.Log ("3 Million");

		Purchaser.instance.BuyVirtualCurrency3();
	}

	public void Percent100Btn()
	{
		Debug.Log ("100 % withdrawal");

		Purchaser.instance.BuyWithdrawal100();
	}

	public void Percent80Btn()
	{
		Debug.Log ("80 % withdrawal");

		Purchaser.instance.BuyWithdrawal80();
	}

	public void Percent60Btn()
	{
		Debug.Log ("60 % withdrawal");
        Purchaser.instance.BuyWithdrawal60();
	}

	public void Percent40Btn()
	{
		Debug.Log ("40 % withdrawal");

        Purchaser.instance.BuyWithdrawal40();

	}

	public void Percent20Btn()
	{
		Debug.Log ("20 % withdrawal");

        Purchaser.instance.BuyWithdrawal20();
	}

	#endregion
	/// <summary>
	/// Runs only when no close is in progress, then plays the close sound and starts the fade-out.
	/// </summary>
	public void InAppClosebtn()
	{
		if (!InAppScreenOpen)
		{
			InAppScreenAnim(false);
			SoundManager.instance.PopupCloseSound();
			InAppScreenOpen = true;
		}
	}

	/// <summary>
	/// Tweens from the current alpha, so an interrupted fade continues from where it stopped. A
	/// true argument targets 1 and a false one targets 0. On completion iTween calls
	/// InAppScreenFadeIn or InAppScreenFadeOut by name on this gameObject.
	/// </summary>
	void InAppScreenAnim(bool fade)
	{
		iTween.ValueTo(InAppScreen, iTween.Hash
											   (
												"from", InAppScreen.GetComponent<CanvasGroup>().alpha,
												"to", fade == true ? 1 : 0,
												"time", 0.3f,
												"onupdate", (System.Action<object>)((newVal) =>
												{
													InAppScreen.GetComponent<CanvasGroup>().alpha = (float)newVal;
												}),
												"oncomplete", fade == true ? "InAppScreenFadeIn" : "InAppScreenFadeOut",
												"oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// Input is enabled only after the screen is fully visible.
	/// </summary>
	void InAppScreenFadeIn()
	{
		InAppScreen.GetComponent<CanvasGroup>().interactable = true;
		InAppScreen.GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

	/// <summary>
	/// Clears the close guard and stops the hidden screen from catching clicks or raycasts.
	/// </summary>
	void InAppScreenFadeOut()
	{
		InAppScreenOpen = false;

		InAppScreen.GetComponent<CanvasGroup>().interactable = false;
		InAppScreen.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}



	/// <summary>
	/// Compares id against the ConstData ids. An id that matches none changes no balance but still
	/// refreshes the labels and sends the player update.
	/// </summary>
	public void OnPurchaseSuccess(string id)
	{
		NDebug.Log("\nPurchase id:" + id);
		if(id.Equals(ConstData.VirtualCurrency10))
		{
				// Adds 10,000,000 to the virtual currency balance.
				GameManager.Instance.pinfo.vcurrency += 10000000;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY PURCHASED VIRTUAL CURRENCY: $ 10M");

		}else
			if(id.Equals(ConstData.VirtualCurrency5))
		{
			GameManager.Instance.pinfo.vcurrency += 5000000;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY PURCHASED VIRTUAL CURRENCY: $ 5M");

		}else
			if(id.Equals(ConstData.VirtualCurrency3))
		{
			GameManager.Instance.pinfo.vcurrency += 3000000;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY PURCHASED VIRTUAL CURRENCY: $ 3M");

		}else
			if(id.Equals(ConstData.Portfolio40))
		{
			// Prepaid purchases add to Currentnetworth instead of vcurrency; the 40 package adds
			// 40,000,000.
			GameManager.Instance.pinfo.Currentnetworth += 40000000;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY ADDED PREPADINVESTMENT: $ 40M");

		}else
			if(id.Equals(ConstData.Portfolio30))
		{
			GameManager.Instance.pinfo.Currentnetworth += 30000000;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY ADDED PREPADINVESTMENT: $ 30M");

		}else
			if(id.Equals(ConstData.Portfolio20))
		{
			GameManager.Instance.pinfo.Currentnetworth += 20000000;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY ADDED PREPADINVESTMENT: $ 20M");

		}else
			if(id.Equals(ConstData.Portfolio10))
		{
			GameManager.Instance.pinfo.Currentnetworth += 10000000;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY ADDED PREPADINVESTMENT: $ 10M");

		}else
			if(id.Equals(ConstData.Withdrawal100))
		{
			// Saves the whole net worth as text, then subtracts it from itself, leaving 0.
			PlayerPrefs.SetString( _WithdrawlMoney, GameManager.Instance.pinfo.Currentnetworth.ToString() );
			GameManager.Instance.pinfo.Currentnetworth -= GameManager.Instance.pinfo.Currentnetworth;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY WITHDRAWN 100% OF RESERVED AMOUNT");

		}else
			if(id.Equals(ConstData.Withdrawal80))
		{
			
			// Example: a net worth of 50,000,000 saves 40,000,000 under the withdrawal key and
			// leaves 10,000,000.
			PlayerPrefs.SetString( _WithdrawlMoney, (GameManager.Instance.pinfo.Currentnetworth*0.8).ToString() );




			GameManager.Instance.pinfo.Currentnetworth -= GameManager.Instance.pinfo.Currentnetworth*0.8;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY WITHDRAWN 80% OF RESERVED AMOUNT");

		}else
			if(id.Equals(ConstData.Withdrawal60))
		{
			PlayerPrefs.SetString( _WithdrawlMoney, (GameManager.Instance.pinfo.Currentnetworth*0.6).ToString() );
			GameManager.Instance.pinfo.Currentnetworth -= GameManager.Instance.pinfo.Currentnetworth*0.6;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY WITHDRAWN 60% OF RESERVED AMOUNT");

		}else
			if(id.Equals(ConstData.Withdrawal40))
		{
			PlayerPrefs.SetString( _WithdrawlMoney, (GameManager.Instance.pinfo.Currentnetworth*0.4).ToString() );
			GameManager.Instance.pinfo.Currentnetworth -= GameManager.Instance.pinfo.Currentnetworth*0.4;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY WITHDRAWN 40% OF RESERVED AMOUNT");

		}else
			if(id.Equals(ConstData.Withdrawal20))
		{
			PlayerPrefs.SetString( _WithdrawlMoney, (GameManager.Instance.pinfo.Currentnetworth*0.2).ToString() );
			GameManager.Instance.pinfo.Currentnetworth -= GameManager.Instance.pinfo.Currentnetworth*0.2;
			GenericPopup.Instance.PopupMessage("SUCCESSFULLY PURCHASED","YOU HAVE SUCCESSFULLY WITHDRAWN 20% OF RESERVED AMOUNT");

		}

        // Updates the profile labels right away from the changed values, before the server update
        // returns.
        PlayerProfileScreenManager.Instance.VirtualCurrencytxt.text = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.vcurrency);
        PlayerProfileScreenManager.Instance.CurrentNetWorthtxt.text = GameManager.Instance.GetAmountString(GameManager.Instance.pinfo.Currentnetworth);


		// Subscribed before UpdatePlayerInfo is called; DataUpdateEvent removes this subscription
		// after it runs.
		WebService.instance.onDataUpdated += DataUpdateEvent;
	    
        PlayerProfileScreenManager.Instance.SetPlayerDetails();
		GameManager.Instance.UpdatePlayerInfo();
	}

	/// <summary>
	/// Skill thresholds: 10,000,000 or more gives MOGUL, above 5,000,000 and below 10,000,000 gives
	/// ENTERPRENEUR, and 5,000,000 or less gives APPRENTICE. For example, 7,500,000 becomes
	/// ENTERPRENEUR and exactly 5,000,000 becomes APPRENTICE. The level changes only when
	/// wsr.success is true.
	/// </summary>
	public void DataUpdateEvent( WebServiceResult wsr )
	{
		if(wsr.success)
		{
			if(GameManager.Instance.pinfo.Currentnetworth >= 10000000)
			{
				GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.MOGUL;
			}else if(GameManager.Instance.pinfo.Currentnetworth < 10000000 && GameManager.Instance.pinfo.Currentnetworth > 5000000)
			{
				GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.ENTERPRENEUR;
			}
			else if(GameManager.Instance.pinfo.Currentnetworth <= 5000000)
			{
				GameManager.Instance.pinfo.skilllevel = PlayerInfo.SkillLevel.APPRENTICE;
			}

			// The skill change is sent to the connection only while a game is running.
			if ( GameManager.Instance.isGameStarted)
			{
				ConnectionManager.I.SendSkillUpdate();
			}
		}

		// Runs whether or not the update succeeded, so each subscription handles one result.
		WebService.instance.onDataUpdated -= DataUpdateEvent;

	}

}
