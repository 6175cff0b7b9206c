/*
 * A static factory makes each controller. Host creates a session at once, while Find only lists
 * sessions of that type until JoinGame sets NetworkSession from one of them. Update does nothing
 * while there is no session, so a finding controller neither sends nor receives. Once a session
 * exists, Update should run every frame: it sends, then drains incoming packets, then updates the
 * session. Dispose ends the session and clears it.
 */
using System;
using Microsoft.Xna.Framework.Net;

namespace ZenreZo
{
    /// <summary>
    /// Hosts, finds and joins a LAN (system link) or LIVE (player match) session, and each
    /// frame sends what the game wrote into PacketWriter and hands each packet received to
    /// the Player reader of its type.
    /// </summary>
    public class NetworkController : IDisposable
    {
        #region Properties

        /// <summary>
        /// MaxGamers is the session's total capacity. MaxLocalGamers is the local gamer count used
        /// both when creating and when searching.
        /// </summary>
        public const int MaxGamers = 4;
        private const int MaxLocalGamers = 1;

        public NetworkSession NetworkSession { get; private set; }
        public AvailableNetworkSessionCollection AvailableNetworkSessions { get; private set; }
        /// <summary>
        /// Game code writes outgoing data here. Update sends it only when the stream holds
        /// something.
        /// </summary>
        public PacketWriter PacketWriter { get; private set; }

        #endregion

        #region Private Members

        private readonly NetworkSessionType sessionType;
        private readonly PacketReader packetReader = new PacketReader();

        #endregion

        #region Constructor

        private NetworkController(NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;
            PacketWriter = new PacketWriter();
        }

        #endregion

        #region Public Methods

        public static NetworkController HostLocalNetworkSession()
        {
            return Host(NetworkSessionType.SystemLink);
        }

        public static NetworkController FindLocalNetworkSessions()
        {
            return Find(NetworkSessionType.SystemLink);
        }

        public static NetworkController HostLiveNetworkSession()
        {
            return Host(NetworkSessionType.PlayerMatch);
        }

        public static NetworkController FindLiveNetworkSessions()
        {
            return Find(NetworkSessionType.PlayerMatch);
        }

        public void JoinGame(AvailableNetworkSession session)
        {
            NetworkSession = NetworkSession.Join(session);
        }

        public void RefreshSessions()
        {
            // Replaces the list with a fresh search of this controller's session type; the Find
            // factories call it once on creation.
            AvailableNetworkSessions = NetworkSession.Find(sessionType, MaxLocalGamers);
        }

        public void Update()
        {
            if (NetworkSession == null) return;

            foreach (LocalNetworkGamer gamer in NetworkSession.LocalGamers)
            {
                // An empty writer sends nothing, so frames with no news cause no traffic.
                if (PacketWriter.BaseStream.Length > 0)
                    gamer.SendData(PacketWriter, SendDataOptions.Reliable);

                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    // The one shared reader is refilled per packet, and the sender it reports is
                    // passed on so each Player reader knows whose data it is.
                    gamer.ReceiveData(packetReader, out sender);

                    // Each packet begins with an int PacketType; types not listed here are not
                    // dispatched.
                    switch ((NetworkEnum.PacketType)packetReader.ReadInt32())
                    {
                        case NetworkEnum.PacketType.CharInSession:
                            Player.ReadPlayerFromSession(sender, packetReader);
                            break;
                        case NetworkEnum.PacketType.CharPositionInfo:
                            Player.ReadPositonalData(sender, packetReader);
                            break;
                        case NetworkEnum.PacketType.CharAbilityActivated:
                            Player.ReadPlayerAbilityUse(sender, packetReader);
                            break;
                    }
                }
            }

            NetworkSession.Update();
        }

        public void Dispose()
        {
            if (NetworkSession != null)
                NetworkSession.Dispose();
            // Clearing the property makes later Update calls return early and makes a second
            // Dispose do nothing.
            NetworkSession = null;
        }

        #endregion

        #region Private Methods

        private static NetworkController Host(NetworkSessionType type)
        {
            NetworkController controller = new NetworkController(type);
            // The host's new session becomes the controller's session immediately, with room for
            // MaxGamers players.
            controller.NetworkSession = NetworkSession.Create(type, MaxLocalGamers, MaxGamers);
            return controller;
        }

        private static NetworkController Find(NetworkSessionType type)
        {
            NetworkController controller = new NetworkController(type);
            controller.RefreshSessions();
            return controller;
        }

        #endregion
    }
}
