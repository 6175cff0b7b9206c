/*
 * Stands in for XNA 4.0's Microsoft.Xna.Framework.Net (Xbox network sessions, missing from
 * MonoGame). Nothing leaves the process: hosting makes a session holding the signed-in gamers,
 * finding lists the sessions hosted in this process, joining one returns it, and data sent by a
 * local gamer is queued for the session's other local gamers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing
    }

    public enum SendDataOptions
    {
        Reliable,
        InOrder
    }

    public class NetworkSession : IDisposable
    {
        private static readonly List<NetworkSession> hostedSessions = new List<NetworkSession>();

        private readonly NetworkSessionType sessionType;
        private readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        private readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();

        private NetworkSession(NetworkSessionType sessionType, int maxLocalGamers)
        {
            this.sessionType = sessionType;
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
            SessionState = NetworkSessionState.Lobby;

            foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
            {
                if (localGamers.Count == maxLocalGamers) break;

                var gamer = new LocalNetworkGamer(this, signedInGamer.Gamertag, (byte)allGamers.Count);
                localGamers.Add(gamer);
                allGamers.Add(gamer);
            }
        }

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public bool IsHost
        {
            // XNA answers true only on the machine that created the session. Here Join returns the
            // creating session object itself, so every caller sees true.
            get { return true; }
        }

        public NetworkSessionState SessionState { get; private set; }

        public bool IsEveryoneReady
        {
            get { return allGamers.TrueForAll(gamer => gamer.IsReady); }
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            // maxGamers is never read. In XNA it caps the session's total gamers.
            var session = new NetworkSession(sessionType, maxLocalGamers);
            hostedSessions.Add(session);
            return session;
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers)
        {
            var sessions = new List<AvailableNetworkSession>();
            foreach (NetworkSession session in hostedSessions)
            {
                if (session.sessionType == sessionType)
                    sessions.Add(new AvailableNetworkSession(session));
            }
            return new AvailableNetworkSessionCollection(sessions);
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            // XNA's Join adds the joining machine's gamers to the session. Here no gamer is added.
            return availableSession.Session;
        }

        public void StartGame()
        {
            SessionState = NetworkSessionState.Playing;
        }

        /// <summary>
        /// XNA's Update pumps the network and raises the session's events. Here SendData fills the
        /// receivers' queues at once, so this method does nothing.
        /// </summary>
        public void Update()
        {
        }

        public void Dispose()
        {
            hostedSessions.Remove(this);
        }
    }

    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(NetworkSession session)
        {
            Session = session;
            HostGamertag = session.AllGamers.Count > 0 ? session.AllGamers[0].Gamertag : string.Empty;
        }

        internal NetworkSession Session { get; private set; }

        public string HostGamertag { get; private set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }
    }

    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(NetworkSession session, string gamertag, byte id)
            : base(gamertag)
        {
            Session = session;
            Id = id;
        }

        internal NetworkSession Session { get; private set; }

        public byte Id { get; private set; }

        public bool IsReady { get; set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        private readonly Queue<KeyValuePair<NetworkGamer, byte[]>> received = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, string gamertag, byte id)
            : base(session, gamertag, id)
        {
        }

        public bool IsDataAvailable
        {
            get { return received.Count > 0; }
        }

        /// <summary>
        /// Queues the writer's data for the session's other local gamers and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            var stream = (MemoryStream)data.BaseStream;
            // options is never read, whereas XNA uses it to choose reliable or in-order delivery.
            // Every packet here is queued at once and in call order.
            foreach (LocalNetworkGamer gamer in Session.LocalGamers)
            {
                if (gamer != this)
                    gamer.received.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, stream.ToArray()));
            }
            stream.SetLength(0);
        }

        /// <summary>
        /// Puts the oldest queued packet in the reader, positioned at its start.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet = received.Dequeue();
            var stream = (MemoryStream)data.BaseStream;
            stream.SetLength(0);
            stream.Write(packet.Value, 0, packet.Value.Length);
            stream.Position = 0;
            sender = packet.Key;
            return packet.Value.Length;
        }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }

        public void Write(Matrix value)
        {
            for (int i = 0; i < 16; i++)
                Write(value[i]);
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        public int Length
        {
            get { return (int)BaseStream.Length; }
        }

        public int Position
        {
            get { return (int)BaseStream.Position; }
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        public Matrix ReadMatrix()
        {
            var value = new Matrix();
            for (int i = 0; i < 16; i++)
                value[i] = ReadSingle();
            return value;
        }
    }
}
