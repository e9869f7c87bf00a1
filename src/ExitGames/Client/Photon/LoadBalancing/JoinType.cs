using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
	/// <summary>
	/// Type of join to differentiate how to join the game
	/// </summary>
	public enum JoinType : int
	{
		/// <summary>
		/// Creating the game
		/// </summary>
		CreateRoom = 0,
		/// <summary>
		/// Joining the game
		/// </summary>
		JoinRoom = 1,
		/// <summary>
		/// Joining a random game
		/// </summary>
		JoinRandomRoom = 2,
		/// <summary>
		/// Joining or creating the game
		/// </summary>
		JoinOrCreateRoom = 3,
	
	}
}
