// Stand-in for Unity's UNET messaging types: a NetworkClient that keeps its handlers but never
// connects or sends, and the message/serializer types the game names.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class MsgType
    {
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
    }

    public struct NetworkHash128
    {
    }

    public class NetworkReader
    {
    }

    public class NetworkWriter
    {
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    public class NetworkMessage
    {
        public short msgType;
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkClient
    {
        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        // Never connects.
        public void Connect(string serverIp, int serverPort)
        {
        }

        // Nothing is sent while not connected.
        public bool Send(short msgType, MessageBase msg)
        {
            return false;
        }
    }
}
