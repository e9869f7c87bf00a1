using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
	/// <summary>
	/// Used to configure a LoadBalancingClient for the authentication mode Photon uses.
	/// </summary>
	public enum CustomAuthenticationType : byte
	{
		/// <summary>Use a custom authentification service.</summary>
		Custom = 0,

		/// <summary>Authenticates users by their Steam Account. Set auth parameters accordingly!</summary>
		Steam = 1,

		/// <summary>Authenticates users by their Facebook Account. Set auth parameters accordingly!</summary>
		Facebook = 2,

		/// <summary>Disables custom authentification. Same as not providing any AuthValues for connect (more precisely for: OpAuthenticate).</summary>
		None = byte.MaxValue,
	}
}
