// Stand-in for Unity's networking (UnityEngine.Networking, UNet): not UNet's wire format but a plain TCP connection.
// Each message goes as a frame: the length of its body, its id, then the bytes that MessageBase.Serialize wrote.
// Framing (read and write one frame) is this stand-in's own, shared with the seed server stand-in.
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public enum QosType
    {
        ReliableFragmented,
        UnreliableFragmented,
    }

    public class ConnectionConfig
    {
        byte channels;

        public byte AddChannel(QosType type)
        {
            return channels++;
        }
    }

    public class MsgType
    {
        public const short Connect = 32;
        public const short Disconnect = 33;
    }

    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer)
        {
        }

        public virtual void Deserialize(NetworkReader reader)
        {
        }
    }

    public class NetworkWriter
    {
        readonly MemoryStream bytes = new MemoryStream();
        readonly BinaryWriter writer;

        public NetworkWriter()
        {
            writer = new BinaryWriter(bytes);
        }

        public void Write(string value)
        {
            writer.Write(value ?? "");
        }

        public void WritePackedUInt32(uint value)
        {
            writer.Write7BitEncodedInt((int)value);
        }

        public byte[] ToArray()
        {
            return bytes.ToArray();
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader reader;

        public NetworkReader(byte[] body)
        {
            reader = new BinaryReader(new MemoryStream(body));
        }

        public string ReadString()
        {
            return reader.ReadString();
        }

        public uint ReadPackedUInt32()
        {
            return (uint)reader.Read7BitEncodedInt();
        }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg message = new TMsg();
            message.Deserialize(reader);
            return message;
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public static class Framing
    {
        public static void Write(Stream stream, short msgType, MessageBase message)
        {
            NetworkWriter body = new NetworkWriter();
            message.Serialize(body);
            byte[] bytes = body.ToArray();
            lock (stream)
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(bytes.Length);
                writer.Write(msgType);
                writer.Write(bytes);
                writer.Flush();
            }
        }

        public static NetworkMessage Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int length = reader.ReadInt32();
            short msgType = reader.ReadInt16();
            byte[] body = reader.ReadBytes(length);
            if (body.Length < length)
            {
                throw new EndOfStreamException();
            }
            return new NetworkMessage { msgType = msgType, reader = new NetworkReader(body) };
        }
    }

    // Handlers are called on the game's frame (Engine.MainThread), never on the socket's thread.
    public class NetworkClient
    {
        readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        volatile Stream stream;

        /// <summary>
        /// Ignores the config and connection limit and always reports success. UNet's
        /// NetworkClient.Configure applies them to the connection.
        /// </summary>
        public bool Configure(ConnectionConfig config, int maxConnections)
        {
            return true;
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public void Connect(string serverIp, int serverPort)
        {
            new Thread(() =>
            {
                try
                {
                    TcpClient tcp = new TcpClient();
                    tcp.Connect(serverIp, serverPort);
                    stream = tcp.GetStream();
                    Hand(new NetworkMessage { msgType = MsgType.Connect });
                    while (true)
                    {
                        Hand(Framing.Read(stream));
                    }
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
                stream = null;
                Hand(new NetworkMessage { msgType = MsgType.Disconnect });
            }) { IsBackground = true }.Start();
        }

        void Hand(NetworkMessage message)
        {
            Engine.MainThread.Enqueue(() =>
            {
                if (handlers.TryGetValue(message.msgType, out NetworkMessageDelegate handler))
                {
                    handler(message);
                }
            });
        }

        public bool Send(short msgType, MessageBase message)
        {
            if (stream == null)
            {
                return false;
            }
            try
            {
                Framing.Write(stream, msgType, message);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
