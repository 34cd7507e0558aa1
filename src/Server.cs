/*
 * A MonoBehaviour with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class Server:MonoBehaviour{
}
