using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
	/// <summary>
	/// Options for how to matchmake and how rooms fill up.
	/// </summary>
	public enum MatchmakingMode : byte
	{
		/// <summary>
		/// Rooms fill up one by one. Everyone is put into the rooms with the most people, so it creates few, full rooms.
		/// </summary>
		FillRoom = 0,

		/// <summary>
		/// Distributes players across available rooms in sequence but takes filter into account. Without filter, rooms get players evenly distributed.
		/// </summary>
		SerialMatching = 1,

		/// <summary>
		/// Joins a (fully) random room. Expected properties must match but aside from this, any available room might be selected.
		/// </summary>
		RandomMatching = 2,
	}
}
