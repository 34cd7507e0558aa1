/*
 * Thin wrapper over UNET's NetworkClient: Start creates the client, registers the connect,
 * disconnect and error handlers and connects to a fixed local host and port; Send forwards
 * messages, so Start must run first.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetClient{
	private NetworkClient my_client;
	
	public void Start(){
		my_client = new NetworkClient ();
		my_client.RegisterHandler (MsgType.Connect, onConnected);
		my_client.RegisterHandler (MsgType.Disconnect, onDisconnected);
		my_client.RegisterHandler (MsgType.Error, onError);
		my_client.Connect ("127.0.0.1", 8888);
	}
	public void onConnected(NetworkMessage eh){
		Debug.Log ("Connected to server");
	}
	public void onDisconnected(NetworkMessage eh){
		Debug.Log ("Disconnected from server");
	}
	public void onError(NetworkMessage eh){
		}
	public void Send(short message_type, MessageBase message_base){
		my_client.Send (message_type, message_base);
	}
}
