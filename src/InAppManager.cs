/*
 * Creates a single InAppManager on first access to Instance and keeps it alive across scene loads.
 * Callers report a finished purchase through PurchaseProductSuccess, which passes the product id
 * to every handler subscribed to OnInAppPurchasedSuccess.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppManager : MonoBehaviour {


	public static InAppManager Instance
	{
		get
		{
			// The first access creates a new GameObject, marks it to survive scene loads, then
			// runs Init before returning it.
			if (_Instance == null)
			{
				_Instance = new GameObject("InAppManager").AddComponent<InAppManager>();
				DontDestroyOnLoad(_Instance.gameObject);
				_Instance.Init();
			}
			return _Instance;
		}
	}
	private static InAppManager _Instance;

	/// <summary>
	/// Store product ids, grouped by virtual currency, prepaid currency and withdrawal percentage.
	/// </summary>
	public const string vcurrency_10 = "com.jaldevan.mm.v10";
	public const string vcurrency_5 = "com.jaldevan.mm.v5";
	public const string vcurrency_3 = "com.jaldevan.mm.v3";
	public const string pcurrency_10 = "com.jaldevan.mm.p10";
	public const string pcurrency_20 = "com.jaldevan.mm.p20";
	public const string pcurrency_30 = "com.jaldevan.mm.p30";
	public const string pcurrency_40 = "com.jaldevan.mm.p40";

	public const string withdraw_100 = "com.jaldevan.mm.w100";
	public const string withdraw_80  = "com.jaldevan.mm.w80";
	public const string withdraw_60  = "com.jaldevan.mm.w60";
	public const string withdraw_40  = "com.jaldevan.mm.w40";
	public const string withdraw_20  = "com.jaldevan.mm.w20";

	public delegate void onInAppPurchased(string id);
	public onInAppPurchased OnInAppPurchasedSuccess;


	public delegate void onInAppFailed();
	public onInAppFailed OnInAppPurchaseFailed;


	public void Init()
	{
	}




	public void PurchaseProductSuccess(string id)
	{
		// Invokes each subscribed handler in turn; InappScreenManager subscribes only while it is
		// enabled.
		OnInAppPurchasedSuccess (id);
	}
}
