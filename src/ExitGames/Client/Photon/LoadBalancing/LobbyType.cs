using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
	/// <summary>
	/// Defines possible lobby types. Check remarks!
	/// Types are self-explanatory, except Default. 
	/// </summary>
	/// <remarks>
	/// There is a server-side default lobby, which is used when no lobby type is explicitly stated.
	/// Support for this is assigned when the client connects to the Master Server. Usually that's after AuthorizeResponse.
	/// 
	/// Some client library aspects like caching room lists are not provided for the raw lobby types SqlLobby and AsyncRandomLobby.
	/// </remarks>
	public enum LobbyType : byte
	{
		/// <summary>[Default] A lobby of this type lists its rooms live and using no filter. Room availability and state changes are sent as events.</summary>
		Default = 0,

		/// <summary>This lobby type lists rooms based on a SQL-like string. Room availability and state changes are sent as events.</summary>
		SqlLobby = 2,

		/// <summary>This lobby type lists rooms like Default does but is only used for Random Matchmaking (you can't create Rooms in this type of Lobby).</summary>
		AsyncRandomLobby = 3,
	}
}
