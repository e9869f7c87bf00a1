/*
 * Turns invitation events from ConnectionManager into an accept/decline popup, and on accept
 * copies the invited room and game settings into GameManager before asking the profile screen
 * manager to join. The handler is attached only while the component is enabled. Invites arriving
 * on a screen other than profile, create or join get no popup.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerInvitation : MonoBehaviour {
	public PlayerProfileScreenManager PlayerProfileScreen;
	/// <summary>
	/// Roomid is cleared on every incoming invite, so an ignored invite leaves it empty.
	/// </summary>
	string Gametypedefine, Roomid=string.Empty;
	int gameVal, gameType;
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable(){
		ConnectionManager.I.onInvited += ReceivedNotification;
	}
	void OnDisable(){
		ConnectionManager.I.onInvited -= ReceivedNotification;
	}
	
	void ReceivedNotification(string playername,string RoomName, int gametype, int gameVal){
		Roomid = string.Empty;
		Debug.Log("come her "+RoomName);
		if(GameManager.Instance.currentScreen==GameManager.ScreenManager.PlayerProfileScreen || GameManager.Instance.currentScreen==GameManager.ScreenManager.GameCreateScreen || GameManager.Instance.currentScreen==GameManager.ScreenManager.GameJoinScreen){
			// A gametype of 1 is shown as a round count; for example, gameVal 5 gives "A GAME OF 5
			// ROUNDS." Any other gametype shows gameVal as a money amount.
			if(gametype==1){
				Gametypedefine ="A GAME OF "+gameVal+" ROUNDS."; 
			}else{
				Gametypedefine ="FOR $ "+gameVal+" M.";
			}
			Roomid = RoomName;
			this.gameVal=gameVal;this.gameType=gametype;
			GenericPopup.Instance.PopupMessage("GAME REQUEST",playername+" INVITES YOU TO PLAY\n"+Gametypedefine,"OKAY","CANCEL",okaybutton,cancelbutton);
		}
	}
	
	void okaybutton(){
		GameManager.Instance.gameVal=gameVal;
		GameManager.Instance.roomname = Roomid;
		GameManager.Instance.gameType = gameType;
		ScreenSet();
	}
	
	void cancelbutton(){
		
	}
	
	void ScreenSet(){
		switch(GameManager.Instance.currentScreen){
		case GameManager.ScreenManager.PlayerProfileScreen:
			PlayerProfileScreenStatus();break;
		case GameManager.ScreenManager.GameCreateScreen:
			GameCreateScreenStatus();break;
		case GameManager.ScreenManager.GameJoinScreen:
			GameJoinScreenStatus();break;
		}
	}
	
	void PlayerProfileScreenStatus(){
		PlayerProfileScreen.JoinGamebtn();
	}
	
	void GameCreateScreenStatus(){
		// On the create screen, the first selection screen is hidden before joining.
		PlayerProfileScreen.GameSelectionScreen1Status(false);
		PlayerProfileScreen.JoinGamebtn();
	}
	
	void GameJoinScreenStatus(){
		PlayerProfileScreen.JoinGamebtn();
	}
	
}
