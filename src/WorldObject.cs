using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking;
