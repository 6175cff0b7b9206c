/*
 * Stands in for XNA 4.0's Microsoft.Xna.Framework.GamerServices sign-in and Guide (Xbox only,
 * missing from MonoGame). GamerServicesComponent signs in a local profile for the first controller
 * when it starts (and attaches the keyboard-driven VirtualController when no gamepad is connected);
 * Guide.ShowSignIn signs in one for each other connected controller. The game always runs as the
 * trial (unpaid) version: Guide.IsTrialMode answers from a private field nothing can change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        /// <summary>
        /// XNA answers true while the Guide overlay is showing. This stub always answers false.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Opens no store and buys nothing.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Signs in a profile for each connected controller that has none.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            // paneCount and onlineOnly are never read. XNA's ShowSignIn opens the Guide's sign-in
            // pane and returns before anyone has signed in. Here the profiles exist as soon as the
            // loop ends.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (GamePad.GetState(index).IsConnected && Gamer.SignedInGamers[index] == null)
                    SignedInGamer.SignIn(index);
            }
        }
    }

    public abstract class Gamer
    {
        private static readonly List<SignedInGamer> signedInGamers = new List<SignedInGamer>();
        private static readonly SignedInGamerCollection signedInGamerCollection = new SignedInGamerCollection(signedInGamers);

        protected Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamerCollection; }
        }

        internal static List<SignedInGamer> SignedInGamerList
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; private set; }

        public object Tag { get; set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        private SignedInGamer(PlayerIndex index)
            : base("Player" + ((int)index + 1))
        {
            PlayerIndex = index;
            GameDefaults = new GameDefaults();
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GameDefaults GameDefaults { get; private set; }

        public GamerPrivileges Privileges { get; private set; }

        internal static void SignIn(PlayerIndex index)
        {
            var gamer = new SignedInGamer(index);
            SignedInGamerList.Add(gamer);
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }

        /// <summary>
        /// Signs out the profile of that controller, if there is one.
        /// </summary>
        public static void SignOut(PlayerIndex index)
        {
            SignedInGamer gamer = SignedInGamers[index];
            if (gamer == null) return;

            SignedInGamerList.Remove(gamer);
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers)
            : base(gamers)
        {
        }
    }

    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers)
            : base(gamers)
        {
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }
    }

    public class GamerProfile
    {
        /// <summary>
        /// An 8x8 PNG of one colour.
        /// </summary>
        private static readonly byte[] picture =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x08, 0x00, 0x00, 0x00, 0x08, 0x08, 0x02, 0x00, 0x00, 0x00, 0x4B, 0x6D, 0x29,
            0xDC, 0x00, 0x00, 0x00, 0x11, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x88, 0xCA, 0x5B, 0x80,
            0x15, 0x31, 0x0C, 0x2D, 0x09, 0x00, 0x19, 0x55, 0x5A, 0x01, 0x3B, 0xEC, 0xF4, 0x2B, 0x00, 0x00,
            0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82
        };

        public Stream GetGamerPicture()
        {
            return new MemoryStream(picture, false);
        }
    }

    public class GameDefaults
    {
        /// <summary>
        /// XNA takes this from the player's profile settings. This stub always answers false.
        /// </summary>
        public bool InvertYAxis
        {
            get { return false; }
        }
    }

    public class GamerPrivileges
    {
        /// <summary>
        /// XNA answers from the account's privileges. This stub always answers true.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
            CurrentGame = game;
        }

        /// <summary>
        /// The game whose GraphicsDevice the AvatarRenderer draws on.
        /// </summary>
        internal static Game CurrentGame { get; private set; }

        public override void Initialize()
        {
            if (!GamePad.GetState(PlayerIndex.One).IsConnected)
                Game.Components.Add(new VirtualController(Game));

            SignedInGamer.SignIn(PlayerIndex.One);
            base.Initialize();
        }
    }

    /// <summary>
    /// The result of a Begin... call that completed at once.
    /// </summary>
    internal class CompletedAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(true);

        public CompletedAsyncResult(object result, AsyncCallback callback, object state)
        {
            Result = result;
            AsyncState = state;
            if (callback != null)
                callback(this);
        }

        public object Result { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}
