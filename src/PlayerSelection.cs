/*
 * Keeps the lobby's player lists, built from server payloads that arrive as lists of key/value
 * dictionaries. AddAllPlayers and AddAllFBPlayers turn each entry into a Players record. Each
 * record goes into a list and into a dictionary keyed by user ID that is used for duplicate
 * checks. Afterwards the sibling PlayerSelectionScreenManager is asked to redraw. Both methods
 * share the parse fields, and those values carry across entries; name-based helpers then mark
 * players as ready or invited.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using Facebook;
using Facebook.Unity;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class PlayerSelection : MonoBehaviour
{
	/// <summary>
	/// Record for one lobby player; neither constructor sets the Image and Button fields, so
	/// statusImage must be assigned before SetStatus is called.
	/// </summary>
	public class Players
	{
		public enum PlayerStatus
		{
			Online,
			Waiting,
			PlayingGame
		};
		public PlayerStatus playerstatus;
		public string Username;
		public string UserID;
		public int AvtarId;
		public int SkillLevel;
		public double BestScore;
		public bool Sent;
		public Image statusImage;
		public Image sentImage;
		public Button button;

		public Players ()
		{}

		public Players (PlayerStatus _playerstatus, string _UserID, string _Username, int _AvtarId, int _SkillLevel, double _BestScore, bool _Sent)
		{
			playerstatus = _playerstatus;
			Username = _Username;
			UserID = _UserID;
			AvtarId = _AvtarId;
			SkillLevel = _SkillLevel;
			BestScore = _BestScore;
			Sent = _Sent;

		}


		public void SetStatus(Sprite state)
		{
			statusImage.sprite = state;
		}
	}




	public List<Players> AllGamePlayers = new List<Players> ();
	public List<Players> AllGameFBPlayers = new List<Players> ();
	
	public Dictionary<string, PlayerSelection.Players> AllGamePlayersDic = new Dictionary<string, Players>();
	public Dictionary<string, PlayerSelection.Players> AllGameFBPlayersDic = new Dictionary<string, Players>();
	
	public List<Players> ReadyPlayers = new List<Players> ();
	private string username = string.Empty;
	private string userid = string.Empty;

	/// <summary>
	/// Parse fields shared by both Add methods: a key missing from an entry keeps the value from
	/// the previous entry, or the default for the first entry.
	/// </summary>
	private double amount;
	private int skill;
	private int avatarid;
	private int state;


	public List<string> FacebookFriends = new List<string> ();

	void Awake ()
	{

	}

	void OnEnable ()
	{
	}

	public void AddAllPlayers (List<Dictionary<string, object>> players)
	{
		if (players == null || players.Count == 0) {
			return;
		}

		for (int i = 0; i < players.Count; i++) {
			Dictionary<string, object> dic = players [i];

			foreach (KeyValuePair<string,object> entry in dic) {
				Debug.Log (entry.Key + " : " + entry.Value);
			}

			if (dic.ContainsKey ("username")) {
				username = (string)dic ["username"];
				Debug.Log ("username " + username);
			}

			if (dic.ContainsKey ("userid")) {
				userid = (string)dic ["userid"];
				Debug.Log ("userid " + userid);
			}

			if (dic.ContainsKey ("amount")) {
				// Going through ToString accepts any boxed number, so a long 250 becomes 250.0;
				// Double.Parse reads it with the current culture.
				amount = Double.Parse (dic ["amount"].ToString ());
			}

			if (dic.ContainsKey ("skill")) {
				// This cast unboxes a long, so the value must arrive boxed as long; a boxed int or
				// double throws InvalidCastException.
				skill = (int)(long)(dic ["skill"]);
			}

			if (dic.ContainsKey ("avatarID")) {
				avatarid = (int)(long)(dic ["avatarID"]);
			}

			if (dic.ContainsKey ("state")) {
				state = (int)(long)(dic ["state"]);
				Debug.Log ("state " + state);
			}

			// The state number maps by position onto PlayerStatus: 0 is Online, 1 is Waiting and 2
			// is PlayingGame.
			Players p = new Players ((Players.PlayerStatus)state,
			                userid,
			                username,
			                avatarid,
			                skill,
			                amount,
			                false);

		
			// Duplicates by UserID are dropped, keeping the first one seen, and the local player's
			// own ID never enters the list.
			if (!AllGamePlayersDic.ContainsKey (p.UserID) && GameManager.Instance.pinfo.UserID != p.UserID) {
				AllGamePlayers.Add (p);
				AllGamePlayersDic.Add (p.UserID, p);
			
			}
		
			
		}

		GetComponent<PlayerSelectionScreenManager> ().FillAllPlayerDetails ();
	}

	public void AddAllFBPlayers (List<Dictionary<string, object>> players)
	{
		if (players == null || players.Count == 0) {
			return;
		}

		for (int i = 0; i < players.Count; i++) {
			Dictionary<string, object> dic = players [i];
			NDebug.Log ("FBPlayer", false);
			foreach (KeyValuePair<string,object> entry in dic) {
				NDebug.Log (entry.Key + " : " + entry.Value, false);
			}

			if (dic.ContainsKey ("username")) {
				username = (string)dic ["username"];

			}

			if (dic.ContainsKey ("userid")) {
				userid = (string)dic ["userid"];

			}

			if (dic.ContainsKey ("amount")) {
				// As in the all-players path, any numeric type the server sends is accepted.
				amount = Double.Parse (dic ["amount"].ToString ());
			}

			if (dic.ContainsKey ("skill")) {
				skill = (int)(long)(dic ["skill"]);
			}

			if (dic.ContainsKey ("avatarID")) {
				avatarid = (int)(long)(dic ["avatarID"]);
			}

			if (dic.ContainsKey ("state")) {
				state = (int)(long)(dic ["state"]);
			}

			Players p = new Players ((Players.PlayerStatus)state,
			                userid,
			                username,
			                avatarid,
			                skill,
			                amount,
			                false);

			// Unlike the all-players list, the local player is not filtered out here.
			if (!AllGameFBPlayersDic.ContainsKey (p.UserID)) {
				AllGameFBPlayers.Add (p);
				AllGameFBPlayersDic.Add (p.UserID, p);
			}

		}

		GetComponent<PlayerSelectionScreenManager> ().FillAllFBPlayerDetails ();
	}

	void OnDisable ()
	{
		// Detaches the player-list handler so list updates stop reaching this component while it
		// is disabled.
		StatusServer.instance.onPlayerListReceived -= this.AddAllPlayers;
	}

	private void ReadyToPlay (string UserName)
	{
		int i = -1;
		// Matches by Username, not UserID, and takes the first hit; the ready list is not checked,
		// so two calls add the same player twice.
		i = AllGamePlayers.FindIndex (x => x.Username == UserName);
		if (i != -1) {
			ReadyPlayers.Add (AllGamePlayers [i]);
		}

	}

	private bool InvitePlayerforGame (string UserName)
	{//Send invite to selected  player

		bool invited = false;
		// Only the first player with this name is flagged, and the result tells the caller whether
		// any player was found.
		if (AllGamePlayers.Exists (x => x.Username == UserName)) {
			AllGamePlayers.Find (x => x.Username == UserName).Sent = true;
			invited = true;
		}

		return invited;
	}

}
