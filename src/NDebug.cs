using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class NDebug : MonoBehaviour {
	/// <summary>  Set to false to supress Debug.Log messages in editor</summary>
	public static bool UNITY_DEBUG = true;

	static UdpClient client = null;
	static IPEndPoint endPoint = null;
	static bool initialized = false;

    static string filePath = "Log.txt";

	//Default IP to send messages to. Can be changed as long as you call Initialize before Log
	static IPEndPoint DEFAULT_ENDPOINT = new IPEndPoint(IPAddress.Parse("192.168.1.40"), 5959); //HARDCODED!


	/// <summary>
	/// Initialize the endpoint to send messages to.
	/// </summary>
	/// <param name="ip">A string representation of the remote IP address (unicast or multicast)
	/// The local IP cannot be Ipaddress.Any.</param>
	/// <param name="port">UDP Port</param>
	public static void Initialize(string ip = null, int port = 5959) {
		// Only the first call takes effect; later calls, even with another address, keep the first
		// client and endpoint.
		if(initialized)
			return;
		if(ip == null) {
			client = new UdpClient();
			endPoint = DEFAULT_ENDPOINT;
		} else {
			client = new UdpClient();
			endPoint = new IPEndPoint(IPAddress.Parse(ip), port);
		} 
		initialized = true;
	}

	/// <summary>
	/// Sends a message to the endpoint specified.
	/// Call Initialize first to specify an IP to send Debug messages to, otherwise
	/// it will send it to a default endpoint of 192.168.1.40;
	/// </summary>
	/// <param name="o">Message Object. Will call o.ToString()</param>
	public static void Log(object o, bool stack=false) {
		if(!initialized) {
			// Logging before Initialize falls back to the default endpoint.
			Initialize();
		}

        // o.ToString() throws when o is null, so o must not be null.
        StringBuilder txt = new StringBuilder(o.ToString());
		if(stack)
			txt.AppendLine(Environment.StackTrace);

		//Send as Datagram
		Byte[] sendBytes = Encoding.Default.GetBytes(txt.ToString());
		client.Send(sendBytes, sendBytes.Length, endPoint);
		// This flag controls only the console copy; the datagram is sent either way.
		if(UNITY_DEBUG) {
			Debug.Log(txt.ToString());
		}
	}
}
