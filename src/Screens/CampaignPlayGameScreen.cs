/*
 * Campaign gameplay screen that owns the level clock and its on-screen text. Each update steps
 * physics, with Tab toggling slow motion, and starts the clock only after the active player pushes
 * the left stick. It shows "PRACTICE" or the clock time, and returns to the start screen once the
 * active player signs out. A respawn resets the clock and waits again for movement. Start opens
 * the in-game menu and, in practice mode, Back forces a respawn.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;
using UI;
using Microsoft.Xna.Framework.GamerServices;
using ZenreZo.Components.InputControllers;
using ZenreZo.Utility;

namespace ZenreZo.Screens
{
    class CampaignPlayGameScreen : GameScreen
    {
        private WidgetText _clockWidgetText;
        private ClockByUpdate _clock;
        private bool hasPlayerMoved = false;
        private bool sanityCheck = false;
        private bool playerSignedOut = false;
        private bool isSlowMo = false;
        private float slowTime = .005f;
        private bool practiceModeSwitch = false;
        private bool keyUp = true;
        public CampaignPlayGameScreen()
            : base("SinglePlayer")
        {
            SignedInGamer.SignedOut += new System.EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(SignedInGamer_SignedOut);
            // Widget is a quarter of SSX wide and an eighth of SSY tall.
            float sx = _UI.SSX / 4;
            float sy = _UI.SSY / 8;
            // Right edge sits at 96% of SX; if SX and SSX were both 1280, sx is 320 and x is
            // 1228.8 - 320 = 908.8.
            float xPosition = _UI.SX * .96f - sx;
            float yPosition = sy / 3;
            _clock = new ClockByUpdate();
            // The same clock object is reached later through LevelManager.Instance.Clock, which is
            // how OnPlayerRespawn resets it.
            ZenreZo.LevelManager.Instance.Clock = _clock;
            _clockWidgetText = new WidgetText()
            {
                Size = new Vector3(sx, sy, 0),
                Align = UI.E_Align.Left,
                FontStyleName = "Default",
                String = _clock.Time.ToString(),
                ColorBase = Color.LightGray,
                Position = new Vector3(xPosition, yPosition, 0),
            };
            Add(_clockWidgetText);
        }

        protected override void OnInit()
        {
            base.OnInit();
            foreach (var player in Game1.Instance.ConnectedPlayers)
            {
                if (player == null) continue;
                int i = (int)player.Index + 1;
            }
        }

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            var player = e.Gamer.Tag as Player;
            if (player == null) return;
            // Only a sign-out of the active player sets the flag; other gamers are ignored.
            if (player.Gamer.Gamertag == Game1.Instance.ActivePlayer.Gamer.Gamertag)
            {
                playerSignedOut = true;
            }
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);

            // While the Guide is open, the whole update is skipped, including physics, the clock
            // and sign-out handling.
            if (Guide.IsVisible)
            { return; }
            if (!ComponentManager.IsPaused)
            {
                // In slow motion, physics advances by the fixed 0.005 step instead of the default
                // update.
                if (isSlowMo)
                    Game1.Instance.PhysicsSystem.Update(slowTime);
                else
                    Game1.Instance.PhysicsSystem.Update();
            }

            #region Slo-Mo
            // keyUp makes the toggle fire once per press; holding Tab does not flip it again until
            // the key is released.
            if (Keyboard.GetState().IsKeyDown(Keys.Tab) && keyUp)
            {
                isSlowMo = !isSlowMo;
                keyUp = false;
            }
            else if (!Keyboard.GetState().IsKeyDown(Keys.Tab))
                keyUp = true;
            #endregion

            // update timer once the player has started moving
            if (hasPlayerMoved)
            {
                _clock.Update(frameTime);
            }
            else
            {
                Character character = Game1.Instance.ActivePlayer.Character;
                if (character != null)
                {
                    InputController input = character.GetComponent<InputController>();
                    // sanityCheck is false on the first update after the screen starts or after a
                    // respawn, so stick input on that frame does not start the clock.
                    if (input != null && input.ThumbSticks.Left != Vector2.Zero && sanityCheck)
                    {
                        hasPlayerMoved = true;
                        Respawner respawner = character.GetComponent<Respawner>();
                        if (respawner != null)
                        {
                            // remember to unbind on End!!!
                            respawner.OnRespawn -= OnPlayerRespawn;
                            respawner.OnRespawn += OnPlayerRespawn;
                        }
                    }
                }
            }

            // practiceModeSwitch makes the 100-unit left shift happen only once instead of every
            // frame.
            if ( !practiceModeSwitch && LevelManager.Instance.IsPracticeMode)
            {
                practiceModeSwitch = true;
                _clockWidgetText.Position = new Vector3(_clockWidgetText.Position.X - 100, _clockWidgetText.Position.Y, 0);
                _clockWidgetText.String = "PRACTICE";
            }
            

            if (LevelManager.Instance.IsPracticeMode)
            {

                _clockWidgetText.String = "PRACTICE";
            }
            else
            {
                _clockWidgetText.String = _clock.Time.ToString();
            }

            // The event handler only sets a flag; the screen change happens here, during the
            // update.
            if (playerSignedOut)
            {
                PopupButton.Clear();
                _UI.Screen.SetNextScreen(new StartScreen());
            }

            // Set last, so the movement check above is blocked for exactly one update after a
            // start or respawn.
            sanityCheck = true;
        }

        private void OnPlayerRespawn()
        {
            // Clearing both flags stops the clock until the player moves again, and no earlier
            // than the update after this one.
            hasPlayerMoved = false;
            sanityCheck = false;
            ZenreZo.LevelManager.Instance.Clock.Reset();
        }

        protected override void OnEnd()
        {
            // Unsubscribes from sign-out first, so that still happens when the character or
            // respawner is missing and the method returns early.
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
            Character character = Game1.Instance.ActivePlayer.Character;
            if (character == null)
                return;
            Respawner respawner = character.GetComponent<Respawner>();
            if (respawner == null)
                return;
            respawner.OnRespawn -= OnPlayerRespawn;
        }

        protected override void OnProcessInput(UI.Input input)
        {
            if (input.ButtonJustPressed(E_UiButton.Start))
            {
                // Only the active player's pad can open the menu or force a respawn.
                if (input.Controller.PadIndex == (int)Game1.Instance.ActivePlayer.Index)
                {
                    if (!Game1.Instance.Scroll.isVisible)
                    {
                        // Drawing is hidden before the menu screen is added on top.
                        Game1.Instance.DrawManager.Hide();
                        _UI.Screen.AddScreen(new InGameMenuScreen());
                    }
                    else
                    {
                        Console.WriteLine("Can't pause game when scroll showing");
                    }
                }
            }

            if (input.ButtonJustPressed(E_UiButton.Back))
            {
                if (input.Controller.PadIndex == (int)Game1.Instance.ActivePlayer.Index)
                {
                    // Back forces a respawn only in practice mode and only while the scroll is not
                    // showing.
                    if ((!Game1.Instance.Scroll.isVisible) && LevelManager.Instance.IsPracticeMode)
                    {
                        Character character = Game1.Instance.ActivePlayer.Character;
                        if (character == null)
                            return;
                        Respawner respawner = character.GetComponent<Respawner>();
                        if (respawner == null)
                            return;
                        respawner.ForceRespawn();
                    }
                    
                }
            }
        }
    }
}
