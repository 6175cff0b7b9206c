/*
 * Shows each network session gamer's gamertag in a fixed column of text slots and lets the host
 * start the match. On each update, a host still in the lobby starts the game once everyone is
 * ready. The session's gamers are then compared with the lobbyists list. New arrivals take the
 * first empty slot, and a departed gamer's slot is cleared by matching its gamertag. Select marks
 * every local gamer ready, which is what the host's check waits for; Cancel disposes the network
 * controller and returns to the versus menu.
 */
namespace ZenreZo.Screens
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Net;
    using UI;

    /// <summary>
    /// The screen that shows a list of characters that are able to play, and allows the host the
    /// opportunity to start the game.
    /// </summary>
    public class LobbyScreen : ScreenWrapper
    {
        /// <summary>
        /// The names of all the textures that need to be pre-loaded and used in this screen.
        /// </summary>
        private static readonly string[] TextureNames =
        {
            "shuriken",
            "shuriken",
            "shuriken",
            "shuriken",
            "shuriken",
        };

        /// <summary>
        /// The options that belong to each entry in the selection list.
        /// </summary>
        private static readonly string[] Options = 
        {
            "CAMPAIGN",
            "VERSUS",
            "OPTIONS",
            "CREDITS",
            "QUIT",
        };

        /// <summary>
        /// The logo displayed on the title.
        /// </summary>
        private readonly WidgetGraphic _logo;

        /// <summary>
        /// The parent menu that contains the buttons for player selection.
        /// </summary>
        private readonly WidgetMenuScroll _menu;

        /// <summary>
        /// Display the gamertags of the players.
        /// </summary>
        private WidgetText[] gamers;

        /// <summary>
        /// The list of people currently in the lobby.
        /// </summary>
        private List<Gamer> lobbyists;

        public LobbyScreen()
            : base("Lobby")
        {
            this.lobbyists = new List<Gamer>();

            // There is one slot per possible session member, each 30 units below the previous one.
            // For example, slot 2 sits at _UI.SYM + 60.
            this.gamers = new WidgetText[NetworkController.MaxGamers];
            for (int i = 0; i < this.gamers.Length; i++)
            {
                // An empty String marks the slot as free; OnUpdate relies on this when placing and
                // clearing gamertags.
                WidgetText text = new WidgetText
                {
                    Size = new Vector3(0, 50, 0),
                    Align = E_Align.Left,
                    FontStyleName = "Default",
                    String = string.Empty,
                    ColorBase = Color.LightGray,
                    Position = new Vector3(_UI.SXM, _UI.SYM + (i * 30), 0),
                };
                this.gamers[i] = text;
                this.Add(this.gamers[i]);
            }
        }

        /// <summary>
        /// A technique for handling input for this screen only.  This allows us to ignore messages
        /// generated in the previous screen to prevent key bounce.
        /// </summary>
        /// <param name="message">The message we received.</param>
        protected override void OnProcessMessage(ref ScreenMessage message)
        {
            // ButtonNext moves straight on to the campaign game screen, whatever the session's
            // state.
            if (message.Data == (int)E_ScreenMessage.ButtonNext)
            {
                _UI.Screen.SetNextScreen(new CampaignPlayGameScreen());
            }
        }

        /// <summary>
        /// Called after the screen has been applied.
        /// </summary>
        protected override void OnInit()
        {
            this.SetScreenTimers(0.25f, 0.25f);
        }

        /// <summary>
        /// Called every frame to perform updates when a widget is dormant.
        /// </summary>
        /// <param name="frameTime">The elapsed time since the last frame.</param>
        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);

            // Only the host starts the game, and only while the session is in the lobby.
            if (Game1.Instance.NetworkController.NetworkSession.IsHost && Game1.Instance.NetworkController.NetworkSession.SessionState == NetworkSessionState.Lobby)
            {
                // This runs every frame, but once StartGame is called the session leaves the Lobby
                // state, so the outer check stops further calls.
                if (Game1.Instance.NetworkController.NetworkSession.IsEveryoneReady)
                {
                    Game1.Instance.NetworkController.NetworkSession.StartGame();
                }
            }

            GamerCollection<NetworkGamer> gamers = Game1.Instance.NetworkController.NetworkSession.AllGamers;

            // Detect who's in the session and add them to the list.
            foreach (NetworkGamer g in gamers)
            {
                // Only gamers not yet seen get a slot, so each gamer is written once rather than
                // every frame.
                if (!this.lobbyists.Contains(g))
                {
                    this.lobbyists.Add(g);

                    // The gamer fills the first empty slot, and the break stops it filling more.
                    // If all slots are taken, the gamer is still tracked but no tag is shown.
                    foreach (WidgetText text in this.gamers)
                    {
                        if (text.String.Length == 0)
                        {
                            text.String = g.Gamertag;
                            // The height is reset from the rendered text size so the widget fits
                            // the new gamertag.
                            text.Size = new Vector3(0, text.RenderSizeY, 0);
                            text.Render();
                            break;
                        }
                    }
                }
            }

            // Update the list and remove lobbyists who are no longer available.
            foreach (Gamer g in this.lobbyists.ToArray())
            {
                // The cast holds because lobbyists is filled only from the session's NetworkGamer
                // collection above.
                NetworkGamer gamer = (NetworkGamer)g;

                if (!gamers.Contains(gamer))
                {
                    this.lobbyists.Remove(gamer);

                    foreach (WidgetText text in this.gamers)
                    {
                        // The slot is found by its gamertag text, so only the first slot showing
                        // that tag is cleared.
                        if (text.String == gamer.Gamertag)
                        {
                            text.String = string.Empty;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called every frame if there is input.
        /// </summary>
        /// <param name="input">The inputs class.</param>
        protected override void OnProcessInput(Input input)
        {
            // Every local gamer on this console is marked ready at once. This feeds the
            // IsEveryoneReady check that the host polls in OnUpdate.
            if (input.ButtonJustPressed(E_Input.Select))
            {
                foreach (LocalNetworkGamer gamer in Game1.Instance.NetworkController.NetworkSession.LocalGamers)
                {
                    gamer.IsReady = true;
                }
            }
            else if (input.ButtonJustPressed(E_Input.Cancel))
            {
                this.SetScreenTimers(0, 0.5f);

                // Leave the session when we go back.
                Game1.Instance.NetworkController.Dispose();

                _UI.Screen.SetNextScreen(new VersusMenuScreen());
            }
        }
    }
}
