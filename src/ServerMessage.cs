/*
 * A UNET message type that holds an object's network id, asset hash, obscured position and a raw
 * byte payload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking;

public class ServerMessage:MessageBase{
	public uint netId;
	public NetworkHash128 assetId;
	public ObscuredVector3 position;
	public byte[] payload;
	public override void Deserialize(NetworkReader reader){
	}
	public override void Serialize(NetworkWriter writer){
	}
}
