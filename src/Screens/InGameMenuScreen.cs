/*
 * Pause menu shown over a running level. Building it stops the level clock and creates a backdrop
 * plus a vertical scrolling menu of five entries, and OnInit pauses components and stops animation
 * sounds. OnProcessInput maps Start, Confirm and Cancel to resuming, restarting the level through
 * a LoadingScreen, opening a mode or options popup, or unloading to the main menu. OnUpdate reacts
 * to two flags: LevelManager's PracticeModeDirty, which is set outside this class, and
 * playerSignedOut, which the SignedOut handler sets. OnEnd undoes the setup by unsubscribing,
 * restarting the clock and unpausing components.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using ZenreZo.Components;
using ZenreZo.UI;



namespace ZenreZo.Screens
{
    public class InGameMenuScreen : ScreenWrapper
    {
        /// <summary>
        /// One marker texture per menu entry, indexed by entry position, so it needs at least as
        /// many entries as Options.
        /// </summary>
        static readonly string[] TextureNames =
            {
                "shuriken",
                "shuriken",
                "shuriken",
                "shuriken",
                "shuriken"
            };

        /// <summary>
        /// Each entry's index becomes its node value, and OnProcessInput compares against 0 to 4,
        /// so reordering these labels means reordering those branches too.
        /// </summary>
        static readonly string[] Options =
            {
                "RESUME",
                "RESTART",
                "PRACTICE MODE",
                "OPTIONS",
                "EXIT"
            };

        readonly WidgetGraphic _logo;
        readonly CustomWidgetMenuScroll _menu;
        /// <summary>
        /// Set from the sign-out event and read every OnUpdate; nothing resets it, so once true it
        /// stays true for this screen's life.
        /// </summary>
        bool playerSignedOut = false;

        public InGameMenuScreen() : base("InGamePauseMenu")
        {

            // Options is static, so this write changes the label for every instance; rewriting it
            // on each construction keeps entry 2 naming the mode the player would switch to.
            if (LevelManager.Instance.IsPracticeMode)
            {
                Options[2] = "TRIALS MODE";
            }
            else
            {
                Options[2] = "PRACTICE MODE";
            }

            // Paired with the removal in OnEnd. Without it, the static event would keep calling
            // this screen's handler after the screen ends.
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;

            // Level time stops while paused and resumes only in OnEnd.
            LevelManager.Instance.Clock.Stop();

            // A full-screen blank quad tinted by four corner colours, which darkens the level
            // behind the menu.
            _logo = new WidgetGraphic {
                Position = new Vector3(_UI.SXM, (_UI.SYM / screenScale), 0f),
                Size = new Vector3(_UI.SX, _UI.SY, 0f),
                Align = E_Align.Center,
                ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown)
            };
            _logo.AddTexture("Blank", 0f, 0f, 1f, 1f);
            Add(_logo);
            // The logo timelines are end_fade (alpha from 0 to -1 over 0.25 s), end_move (Y +65
            // after a 0.25 s delay) and start (Y -65 over 0.25 s); Close starts end_move
            // explicitly.
            var logoEndFade = new Timeline("end_fade", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
            logoEndFade.AddEffect(new TimelineEffect_Alpha(0f, -1f, E_LerpType.Linear));
            _logo.AddTimeline(logoEndFade);
            var logoEndMove = new Timeline("end_move", false, 0.25f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            logoEndMove.AddEffect(new TimelineEffect_PositionY(0f, 65f, E_LerpType.Linear));
            _logo.AddTimeline(logoEndMove);
            _logo.Position = new Vector3(_UI.SXM, (_UI.SYM / screenScale), 0f);
            var logoStart = new Timeline("start", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            logoStart.AddEffect(new TimelineEffect_PositionY(0f, -65f, E_LerpType.Linear));
            _logo.AddTimeline(logoStart);

            // The menu starts at Alpha 0, and its start timeline waits 0.25 s before fading in, so
            // it appears after the logo's start motion.
            _menu = new CustomWidgetMenuScroll(E_MenuType.Vertical)
            {
                Position = new Vector3(_UI.SXM, (_UI.SYM / screenScale), 0f),
                Padding = 55f,
                Alpha = 0f
            };
            Add(_menu);
            var menuStart = new Timeline("start", false, 0.25f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            menuStart.AddEffect(new TimelineEffect_Alpha(0f, 1f, E_LerpType.Linear));
            _menu.AddTimeline(menuStart);
            var menuEndFade = new Timeline("end", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            menuEndFade.AddEffect(new TimelineEffect_Alpha(0f, -1f, E_LerpType.Linear));
            _menu.AddTimeline(menuEndFade);

            // Each option gets a node carrying value i, a text child of the node, and a marker
            // child of the text.
            int i;
            for (i = 0; i < Options.Length; i++) {
                var node = new WidgetMenuNode(i);
                node.Parent(_menu);
                Add(node);
                // Both timelines are named selected. They grow the node's scale by 0.125 over 0.25
                // s and ramp its intensity to 0.75 over 0.5 s.
                var nodeSelectedScale = new Timeline("selected", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
                nodeSelectedScale.AddEffect(new TimelineEffect_ScaleX(0f, 0.125f, E_LerpType.Linear));
                nodeSelectedScale.AddEffect(new TimelineEffect_ScaleY(0f, 0.125f, E_LerpType.Linear));
                var nodeSelectedIntensity = new Timeline("selected", false, 0f, 0.5f, E_TimerType.Intensity, E_RestType.Stay);
                nodeSelectedIntensity.AddEffect(new TimelineEffect_Intensity(0f, 0.75f, E_LerpType.Linear));
                node.AddTimeline(nodeSelectedScale);
                node.AddTimeline(nodeSelectedIntensity);

                var text = new WidgetText {
                    Size = new Vector3(0f, 40f / screenScale, 0f),
                    Align = E_Align.Center,
                    FontStyleName = "Default",
                    String = Options[i]
                };
                text.Parent(node);
                text.ParentAttach = E_Align.Center;
                text.ColorBase = Color.LightGray;
                Add(text);

                // The marker stays invisible at Alpha 0 until its own selected timeline fades it
                // in.
                var selectionMarker = new WidgetGraphic
                {
                    Layer = 0,
                    Position = new Vector3(0f, 0f, 0f),
                    Size = new Vector3(60f, 60f/screenScale, 0f),
                };
                selectionMarker.AddTexture(TextureNames[i], 0f, 0f, 1f, 1f);
                selectionMarker.Alpha = 0f;
                selectionMarker.Parent(text);
                selectionMarker.ColorBase = Color.White;
                // Even entries put the marker on the text's left, odd entries on its right, so
                // RESUME has it left and RESTART right. Negating the zero offset here changes
                // nothing.
                if ((i % 2) == 0) {
                    selectionMarker.Align = E_Align.Right;
                    selectionMarker.ParentAttach = E_Align.Left;
                } else {
                    selectionMarker.Align = E_Align.Left;
                    selectionMarker.ParentAttach = E_Align.Right;
                    selectionMarker.Position *= -1f;
                }
                Add(selectionMarker);
                var selectionMarkerSelected = new Timeline("selected", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
                selectionMarkerSelected.AddEffect(new TimelineEffect_Alpha(0f, 1f, E_LerpType.Linear));
                selectionMarker.AddTimeline(selectionMarkerSelected);
            }
        }

        /// <summary>
        /// An active tutorial popup is cleared so it does not show over the pause menu.
        /// </summary>
        protected override void OnInit()
        {
            if (PopupButton.IsTutorialActive())
            {
                PopupButton.Clear();
            }

            SetScreenTimers(0.25f, 0.25f);
            // Pause is paired with UnPause in OnEnd.
            ComponentManager.Pause();

            AnimationSoundManager.StopAllSounds();
        }

        protected override void OnEnd()
        {
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
            LevelManager.Instance.Clock.Start();
            ComponentManager.UnPause();
        }

        /// <summary>
        /// The handler only sets a flag; the screen change happens in OnUpdate. Gamers whose Tag is
        /// not a Player, or whose gamertag differs from the active player's, are ignored.
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {  
            var player = e.Gamer.Tag as Player;
            if (player == null) return;
            if (player.Gamer.Gamertag == Game1.Instance.ActivePlayer.Gamer.Gamertag)
            {
                playerSignedOut = true;
            }
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);
            // The flag is cleared before acting, so a mode change is handled once. Leaving
            // practice mode reloads the level the same way RESTART does, while entering it just
            // closes the menu.
            if (LevelManager.Instance.PracticeModeDirty)
            {
                AudioController.PlayClip("MenuSwitch2");

                LevelManager.Instance.PracticeModeDirty = false;
                Game1.Instance.DragonScroll.HideScroll();
                if (!LevelManager.Instance.IsPracticeMode) {
                    LevelManager.Instance.UnloadLevel();
                    Game1.Instance.DrawManager.Clear();
                    LevelManager.Instance.QueLevel(LevelManager.Instance.CurrentLevelID);
                    _UI.Screen.UnloadToScreen(new LoadingScreen(LevelManager.Instance.CurrentLevelID));
                } else {
                    Close();
                }
            }

            // Once the active player signs out, the next screen is set to null on every update.
            if (playerSignedOut)
            {
                _UI.Screen.SetNextScreen(null);
            }
        }

        protected override void OnProcessInput(Input input)
        {
            // Start resumes the game. The draw manager is shown again because TutorialScreen hid
            // it before opening this menu.
            if (input.ButtonJustPressed(Input.EButton.Start)) {
                Game1.Instance.DrawManager.Show();
                AudioController.PlayClip("MenuSwitch2");
                _UI.Screen.SetNextScreen(null);

                PopupButton.Show();
            }
            if (input.ButtonJustPressed(Input.EButton.Confirm)) {
                if (_menu.GetByValue() == 0) {
                    AudioController.PlayClip("MenuSwitch2");
                    Game1.Instance.DrawManager.Show();
                    _UI.Screen.SetNextScreen(null);
                    PopupButton.Show();
                } else if (_menu.GetByValue() == 1) {
                    Game1.Instance.DragonScroll.HideScroll();
                    LevelManager.Instance.UnloadLevel();
                    Game1.Instance.DrawManager.Clear();
                    LevelManager.Instance.QueLevel(LevelManager.Instance.CurrentLevelID);
                    _UI.Screen.UnloadToScreen(new LoadingScreen(LevelManager.Instance.CurrentLevelID));
                } else if (_menu.GetByValue() == 2) {
                    AudioController.PlayClip("MenuSwitch");

                    // The popup offers the other mode, which matches the label written in the
                    // constructor.
                    if (LevelManager.Instance.IsPracticeMode == true)
                    {
                        _UI.Screen.AddScreen(new PopupScreen(EPopupType.TrialMode, ""));
                    }
                    else
                    {
                        _UI.Screen.AddScreen(new PopupScreen(EPopupType.PracticeMode, ""));
                    }
                } else if (_menu.GetByValue()  == 3) {                    
                    _UI.Screen.AddScreen(new InGameOptionsScreen(false));
                    AudioController.PlayClip("MenuSwitch");
                } else if (_menu.GetByValue() == 4) {
                    AudioController.PlayClip("MenuSwitch2");
                    _UI.Screen.UnloadToScreen(new UnloadingScreen(typeof(MainMenuScreen)));
                    Game1.Instance.DrawManager.Hide();               
                }
            } else if (input.ButtonJustPressed(Input.EButton.Cancel)) {
                AudioController.PlayClip("MenuSwitch2");
                Close();
            }
        }

        /// <summary>
        /// Closes with a 0 s and a 0.5 s screen timer and slides the logo out. Unlike the resume
        /// path, it does not call PopupButton.Show.
        /// </summary>
        private void Close()
        {
            SetScreenTimers(0f, 0.5f);

            Game1.Instance.DrawManager.Show();
            _logo.TimelineActive("end_move", true, false);
            _UI.Screen.SetNextScreen(null);
        }
    }
}
