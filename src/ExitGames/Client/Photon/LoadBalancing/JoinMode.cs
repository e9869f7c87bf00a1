using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
	/// <summary>
	/// Possible values for "JoinMode" (how the join-process should continue).
	/// </summary>
	public enum JoinMode : byte
    {
		/// <summary>Default: The room is joined by itself, without any further effort.</summary>
		Default = 0,
		/// <summary>If the room does not exist, it will be created when joining. Like Default, otherwise.</summary>
		CreateIfNotExists = 1,
		/// <summary>The server joins this client as soon the the user is back.</summary>
		Rejoin = 2
    }
}
