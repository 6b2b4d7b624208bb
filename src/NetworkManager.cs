/*
 * Links the host app and the network layer to the GameScript on the same object. Start hands
 * GameScript this manager. initServer and initClient pass the game type to initGame, then host or
 * connect on port. Network callbacks and incoming getRPC calls go on to GameScript, and outgoing
 * RPCs leave through the NetworkView.
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	public int port = 25000;

	public void Start()
	{
		GetComponent<GameScript>().manager = this;
	}

	public void RPC(string name, RPCMode mode, params object[] args)
	{
		GetComponent<NetworkView>().RPC(name, mode, args);
	}

	public void RPC(string name, NetworkPlayer player, params object[] args)
	{
		GetComponent<NetworkView>().RPC(name, player, args);
	}

	[RPC]
	public void getRPC(string xml, int code, NetworkMessageInfo info)
	{
		GetComponent<GameScript>().serviceRPC(xml, code, info);
	}

	//called by the Android app
	public void initServer(string s)
	{
		GetComponent<GameScript>().initGame((int)GameScript.type.server);
		Network.InitializeServer(4, port, false);
	}

	public void initClient(string address)
	{
		GetComponent<GameScript>().initGame((int)GameScript.type.client);
		Network.Connect(address, port);
	}

	public void OnServerInitialized()
	{
		GetComponent<GameScript>().onInit();
	}

	public void OnConnectedToServer()
	{
		GetComponent<GameScript>().onInit();
	}

	public void OnPlayerDisconnected(NetworkPlayer player)
	{
		GetComponent<GameScript>().onDisconnectedPlayer(player);
	}
}
