/*
 * Shows the title screen: a logo, a title picked by game version, and a pulsing "PRESS START
 * BUTTON" text. The avatars of all signed-in players stand in a row. Sign-in and sign-out events
 * rebuild that row and keep one cheat-code controller per player, stored in a dictionary that both
 * those handlers and OnUpdate use under cheatLock. Pressing Start on a pad either makes that
 * pad's player active and moves to the main menu, or opens the sign-in guide. OnEnd unloads the
 * avatars and nulls them, after which sign-in events do nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo.Screens
{
    public class StartScreen : ScreenWrapper
    {
        private AvatarMenuScreen avatar;
        private Dictionary<Player, CheatCodeController> cheatCodeControllers;
        private object cheatLock;

        /// <summary>
        /// UpdateAvatarPosition reads this count. UpdateAvatars resets it from the signed-in gamer
        /// list on every rebuild.
        /// </summary>
        private int numOfSignedInPlayers;

        public StartScreen()
            : base("Start")
        {
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;
            SignedInGamer.SignedIn += SignedInGamer_SignedIn;
            cheatLock = new object();

            Game1.Instance.Scroll.isVisible = false;

            avatar = new AvatarMenuScreen(Game1.Instance);
            cheatCodeControllers = new Dictionary<Player, CheatCodeController>();

            // init variables
            numOfSignedInPlayers = 0;

            // add graphic widget
            UI.WidgetGraphic logo = new UI.WidgetGraphic
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0f),
                Size = new Vector3(_UI.SX, _UI.SY, 0),
                Align = UI.E_Align.Mid_Mid,
                ColorBase = new UI.SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown)
            };
            logo.AddTexture("Logo");
            Add(logo);

            UI.WidgetGraphic title = new UI.WidgetGraphic
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0f),
                Size = new Vector3(_UI.SX / 1.7f, _UI.SY / 2.6f, 0),
                Align = UI.E_Align.Top_Mid,
                ColorBase = new UI.SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown)
            };
            // Only these two versions get a title texture; any other version leaves title with
            // none.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                title.AddTexture("Title");
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                title.AddTexture("Title2");
            }
            Add(title);

            // Moves the title near the top: (SYM - SYM/1.1) equals SYM/11, so with SYM at 360 the
            // Y is about 32.7, then divided by screenScale.
            title.Position = new Vector3(_UI.SXM, (_UI.SYM - (_UI.SYM / 1.1f)) / screenScale, 0f);

            // add text widget
            UI.WidgetText pressStart = new UI.WidgetText
            {
                Position = new Vector3(_UI.SXM, _UI.SYM + 250 / screenScale, 0f),
                Size = new Vector3(0f, 55 / screenScale, 0f),
                Align = UI.E_Align.Mid_Mid,
                FontStyle = _UI.Store_FontStyle.Get("Default").Copy()
            };
            pressStart.FontStyle.TrackingPercentage = 0.1875f;
            pressStart.String = "PRESS START BUTTON";
            pressStart.ColorBase = Color.LightGray;
            pressStart.AddFontEffect(new UI.FontEffect_ColorLerp(0.03125f, 1.5f, 3f, Color.White, UI.E_LerpType.Linear));
            pressStart.AddFontEffect(new UI.FontEffect_Scale(0.03125f, 0.75f, 3f, 1f, 1.5f, 1f, 2f, UI.E_LerpType.Linear));
            Add(pressStart);

            UI.Timeline pressStartFadeIn = new UI.Timeline("start", false, 0f, 0.25f, UI.E_TimerType.Forwards, UI.E_RestType.Return);
            pressStartFadeIn.AddEffect(new UI.TimelineEffect_Alpha(-1f, 0f, UI.E_LerpType.Exponential));
            pressStart.AddTimeline(pressStartFadeIn);
        }

        protected override void OnInit()
        {
            base.SetScreenTimers(0.25f, 0.25f);
            // No pad is primary until a pad presses Start in OnProcessInput.
            _UI.PrimaryPad = -1;
            UpdateAvatars();
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);

            // Sign-in handlers add and remove entries, so the loop runs under the same lock they
            // use.
            lock (cheatLock)
            {
                foreach (CheatCodeController cheatCodeController in cheatCodeControllers.Values)
                    cheatCodeController.Update();
            }
        }

        /// <summary>
        /// Determines the avatar's final resting place
        /// </summary>
        /// <returns></returns>
        public Vector3 UpdateAvatarPosition(int index)
        {
            Vector3 offset = new Vector3(0, -1.2f, 0);

            // index is 1-based because UpdateAvatars pre-increments it. Avatars spread along X:
            // with 2 players, 1 goes to +0.75 and 2 to -0.75. With 3, they go to +1.5, 0 and -1.5.
            // With 4, they go to +1.5, +0.5, -0.5 and -1.5. A count of 0 or above 4 leaves every
            // avatar at the plain offset.
            if (numOfSignedInPlayers == 1)
                return offset;
            else if (numOfSignedInPlayers == 2)
                return offset + new Vector3(index == 1 ? 0.75f : -0.75f, 0, 0);
            else if (numOfSignedInPlayers == 3)
                return offset + (index == 1 ? new Vector3(1.5f, 0, 0) : index == 2 ? Vector3.Zero : new Vector3(-1.5f, 0, 0));
            else if (numOfSignedInPlayers == 4)
                return offset + (index == 1 ? new Vector3(1.5f, 0, 0) : index == 2 ? new Vector3(0.5f, 0, 0) : index == 3 ? new Vector3(-0.5f, 0, 0) : new Vector3(-1.5f, 0, 0));

            return offset;
        }

        private void UpdateAvatars()
        {
            // The count includes gamers whose tag is not a Player, so slots are spread as if those
            // gamers had avatars too.
            numOfSignedInPlayers = Gamer.SignedInGamers.Count;

            int avatarPosition = 0;

            foreach (SignedInGamer signInGamer in Gamer.SignedInGamers)
            {
                Player player = signInGamer.Tag as Player;
                if (player == null)
                    continue;

                if (player.Description == null)
                    continue;

                // An invalid description ends the whole pass, so gamers after it get no avatar in
                // this rebuild.
                if (player.Description.IsValid)
                {
                    // The avatar is created with its slot, the value 100 and the player's index,
                    // then handed to the menu keyed by description.
                    MenuAvatar activeAvatar = new MenuAvatar(player.Description, UpdateAvatarPosition(++avatarPosition), 100, player.Index);

                    avatar.AddAvatar(player.Description, activeAvatar);

                    lock (cheatLock)
                    {
                        // A player who already has a cheat controller keeps it, so repeated
                        // rebuilds add no duplicates; continue moves on to the next gamer.
                        if (cheatCodeControllers.ContainsKey(player))
                            continue;
                    }

                    var cheatCodeController = new CheatCodeController(player);
                    // The handler captures this rebuild's MenuAvatar, so a cheat that changes the
                    // avatar redraws it with the player's current description.
                    cheatCodeController.OnAvatarChanged += (s, e) => activeAvatar.UpdateDescription(player.Description);

                    lock (cheatLock)
                    {
                        cheatCodeControllers.Add(player, cheatCodeController);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            if (avatar != null)
                UpdateAvatars();
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            Player player = e.Gamer.Tag as Player;

            if (player == null)
                return;
            if (avatar == null)
                return;

            // Only an avatar that the menu actually held triggers the rebuild and the removal of
            // that player's cheat controller.
            if (avatar.RemoveAvatar(player.Description))
            {
                numOfSignedInPlayers--;

                UpdateAvatars();

                lock (cheatLock)
                {
                    cheatCodeControllers.Remove(player);
                }
            }
        }

        protected override void OnProcessInput(Input input)
        {
            if (input.ButtonJustPressed(Buttons.Start))
            {
                // When the pad's player can be made active, that pad becomes the UI's primary pad
                // before the main menu is queued.
                if (Game1.Instance.SetActivePlayerFromControllerIndex(input.Controller.PadIndex))
                {
                    _UI.PrimaryPad = input.Controller.PadIndex;
                    _UI.Screen.SetNextScreen(new MainMenuScreen());
                    AudioController.PlayClip("MenuSwitch", false);
                }
                else
                {
                    // Otherwise the sign-in guide opens with four panes and offline accounts
                    // allowed, and this screen stays up.
                    Guide.ShowSignIn(4, false);
                }
            }
        }

        protected override void OnEnd()
        {
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
            SignedInGamer.SignedIn -= SignedInGamer_SignedIn;
            avatar.Unload();
            lock (cheatLock)
            {
                cheatCodeControllers.Clear();
            }
            // Both sign-in handlers are removed above; with avatar null they would return early too.
            avatar = null;
        }
    }
}
