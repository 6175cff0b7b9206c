/*
 * Builds the main menu screen from a logo, a title and a vertical scrolling menu whose items each
 * carry a text label and a shuriken graphic. The constructor first picks the option list and the
 * matching index fields, depending on whether a purchase option is shown. OnProcessInput compares
 * the selected menu value with those index fields to pick the next screen, unloading the menu
 * avatar before most transitions. A sign-out handler, subscribed in the constructor and removed in
 * OnEnd, only sets a flag. OnUpdate reads that flag and returns to the start screen.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using UI;
using UI.Editor;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;
using BEPUphysics;
using NRDataLibrary;
using Microsoft.Xna.Framework.Input.Touch;

namespace ZenreZo.Screens
{
    public class MainMenuScreen : ScreenWrapper
    {
        private readonly UI.WidgetGraphic _logo = null;
        private readonly CustomWidgetMenuScroll _menu = null;
        /// <summary>
        /// The menu loop indexes this array by option index, so it must have at least as many
        /// entries as Options. It has seven, and the menu uses five or six.
        /// </summary>
        private static readonly string[] TextureNames = { "shuriken", "shuriken", "shuriken", "shuriken", "shuriken", "shuriken", "shuriken" };
        private AvatarMenuScreen avatar;
        private string[] Options = {"TRIALS", "PRACTICE", "OPTIONS", "CREDITS", "QUIT"};
        /// <summary>
        /// These are menu item values that OnProcessInput matches against _menu.GetByValue(). By
        /// default Buyplace is 6, which no item among the five default options can have.
        /// </summary>
        private int Trialsplace = 0, Practiceplace=1, Optionsplace=2, Creditsplace=3, Quitplace=4, Buyplace=6;
        MenuAvatar menuAvatar;
        private bool playerSignedOut = false;

        public MainMenuScreen()
            : base("MainMenu")
        {
            // With a purchase option, "BUY NOW!" is inserted at index 2 and every later item
            // shifts down by one. For example, QUIT moves from value 4 to value 5.
            if(Game1.Instance.ShowPurchase())
            {
                string[] tempOptions = { "TRIALS", "PRACTICE", "BUY NOW!", "OPTIONS", "CREDITS", "QUIT" };
                Options = tempOptions;
                Buyplace = 2; Optionsplace = 3; Creditsplace = 4; Quitplace = 5;
            }

            // The handler for this static event is removed in OnEnd. It only records a flag, and
            // the screen switch itself happens later in OnUpdate.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut); 


            Game1.Instance.DrawManager.Hide();

            avatar = new AvatarMenuScreen(Game1.Instance);

            #region Logo

            // The logo is created 100 units below the screen centre but is moved back to the
            // centre further down, so this first Y value is not kept.
            var logo = new UI.WidgetGraphic
            {
                Position = new Vector3(_UI.SXM, _UI.SYM + 100, 0),
                Size = new Vector3(_UI.SX, _UI.SY, 0),
                Align = E_Align.Centre,
                ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown)
            };
            // The texture depends on the game version. If the version matches neither id, the logo
            // gets no texture.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
                logo.AddTexture("MainMenu", 0, 0, 1, 1);
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
                logo.AddTexture("MainMenu2", 0, 0, 1, 1);
            Add(logo);

            var endfadetimeline = new Timeline("end_fade", false, 0.0f, 0.25f, E_TimerType.Increasing, E_RestType.AtOrigin);
            endfadetimeline.AddEffect(new TimelineEffect_Alpha(0, -1, E_LerpType.Quadratic));
            logo.AddTimeline(endfadetimeline);

            // The end_move timeline is started by name when B is pressed.
            var endmovetimeline = new Timeline("end_move", false, 0.25f, 0.25f, E_TimerType.Increasing, E_RestType.OverrideVisibility);
            endmovetimeline.AddEffect(new TimelineEffect_PositionY(0, 100, E_LerpType.Quadratic));
            logo.AddTimeline(endmovetimeline);

            logo.Position = new Vector3(_UI.SXM, _UI.SYM, 0);
            var startmovetimeline = new Timeline("start", false, 0.0f, 0.25f, E_TimerType.Increasing, E_RestType.OverrideVisibility);
            startmovetimeline.AddEffect(new TimelineEffect_PositionY(0, -65, E_LerpType.Quadratic));

            _logo = logo;
            #endregion
            #region Title
            var title = new UI.WidgetGraphic
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0),
                Size = new Vector3(_UI.SX / 1.7f, _UI.SY/2.6f, 0),
                Align = E_Align.TopCentre,
                ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown)
            };
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
                title.AddTexture("Title", 0, 0, 1, 1);
            else if(Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
                title.AddTexture("Title2", 0, 0, 1, 1);
            Add(title);

            // For example, with SYM = 360 and screenScale = 1, Y = 360 - 327.27 ≈ 32.7. Because
            // the title is top-aligned, it sits near the top of the screen.
            title.Position = new Vector3(_UI.SXM, (_UI.SYM - _UI.SYM / 1.1f) / screenScale, 0);


            #endregion

            #region Menu

            // The menu starts fully transparent and depends on its "start" timeline to fade in.
            var menu = new CustomWidgetMenuScroll(E_MenuType.Vertical)
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0),
                Padding = 60 / screenScale,
                Alpha = 0

            };
            Add(menu);
            // With six options, the padding drops from 60/screenScale to 50/screenScale.
            if (Game1.Instance.ShowPurchase())
                menu.Padding = 50 / screenScale;

            var fademovetimeline = new Timeline("start", false, 0.25f, 0.25f, E_TimerType.Increasing, E_RestType.OverrideVisibility);
            fademovetimeline.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Quadratic));
            menu.AddTimeline(fademovetimeline);


            var menuendfadetimeline = new Timeline("end", false, 0, 0.25f, E_TimerType.Increasing, E_RestType.OverrideVisibility);
            menuendfadetimeline.AddEffect(new TimelineEffect_Alpha(0, -1, E_LerpType.Quadratic));
            menu.AddTimeline(menuendfadetimeline);

            
            _menu = menu;

            // Create the menu
            for (int i = 0; i < Options.Length; i++)
            {
                // The node value i is what GetByValue returns, so item order must match the place
                // fields set above.
                var menuItem = new UI.WidgetMenuNode(i);
                menuItem.Parent(_menu);
                Add(menuItem);

                // Both timelines share the name "selected", so they run together with the
                // graphic's fade timeline below. The scale timeline rests at origin, while the
                // intensity timeline bounces over 0.5 seconds.
                var scaletimeline = new Timeline("selected", false, 0.0f, 0.25f, E_TimerType.Increasing, E_RestType.AtOrigin);
                scaletimeline.AddEffect(new TimelineEffect_ScaleX(0, 0.125f, E_LerpType.Quadratic));
                scaletimeline.AddEffect(new TimelineEffect_ScaleY(0, 0.125f, E_LerpType.Quadratic));

                var intensitytimeline = new Timeline("selected", false, 0.0f, 0.5f, E_TimerType.Bounce, E_RestType.AtOrigin);
                intensitytimeline.AddEffect(new TimelineEffect_Intensity(0, 0.75f, E_LerpType.Quadratic));

                menuItem.AddTimeline(scaletimeline);
                menuItem.AddTimeline(intensitytimeline);

                var Text = new WidgetText
                               {
                                   Size = new Vector3(0, 40 / screenScale, 0),
                                   Align = E_Align.Centre,
                                   FontStyleName = "Default",
                                   String = Options[i]
                               };
                Text.Parent(menuItem);
                Text.ParentAttach = E_Align.Centre;
                Text.ColorBase = Color.LightGray;
                // Only the purchase item is tinted yellow. Without purchase, Buyplace is 6, which
                // no index reaches anyway.
                if (Game1.Instance.ShowPurchase() && i == Buyplace)
                    Text.ColorBase = Color.Yellow;
                Add(Text);

                var graphic = new UI.WidgetGraphic
                {
                    Layer = 0,
                    Position = new Vector3(0, 0, 0),
                    Size = new Vector3(60 / screenScale, 60 / screenScale, 0)
                    
                };

                graphic.AddTexture(TextureNames[i], 0, 0, 1, 1);
                graphic.Alpha = 0;
                graphic.Parent(Text);
                graphic.ColorBase = Color.White;

                // Shurikens alternate sides. Even items, such as TRIALS at 0, attach the graphic's
                // right edge to the text's left edge. Odd items, such as PRACTICE at 1, attach its
                // left edge to the text's right edge.
                if ((i & 0x1) == 0)
                {
                    graphic.Align = E_Align.CentreRight;
                    graphic.ParentAttach = E_Align.CentreLeft;
                }
                else
                {
                    graphic.Align = E_Align.CentreLeft;
                    graphic.ParentAttach = E_Align.CentreRight;

                    graphic.Position *= -1;
                }

                Add(graphic);

                // The graphic starts at alpha 0, so it is only visible while this "selected" fade
                // is applied.
                var fadetimeline = new Timeline("selected", false, 0.0f, 0.25f, E_TimerType.Increasing, E_RestType.AtOrigin);
                fadetimeline.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Quadratic));
                graphic.AddTimeline(fadetimeline);

            }



            #endregion
        }

        protected override void OnInit()
        {
            // Ensure we are hidden before transitioning to ready state
            base.SetScreenTimers(0.25f, 0.25f);
            
            // The avatar is added only when the active player's description is valid. Otherwise
            // menuAvatar stays null.
            UpdateAvatars();
        }

        protected override void OnEnd()
        {
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Gamers whose Tag is not a Player are ignored. Others are matched to the active
            // player by gamertag, not by reference.
            Player player = e.Gamer.Tag as Player;

            if (player == null)
                return;

            if (player.Gamer.Gamertag == Game1.Instance.ActivePlayer.Gamer.Gamertag)
            {
                playerSignedOut = true;
            }
        }

        protected override void OnUpdate(float frameTime)
        {
            // The base update runs first. After a sign-out, the avatar is unloaded and the start
            // screen is queued.
            base.OnUpdate(frameTime);
            if (playerSignedOut)
            {
                avatar.Unload();
                avatar = null;
                _UI.Screen.SetNextScreen(new StartScreen());
                return;
            }
        }



        private void UpdateAvatars()
        {
            if (Game1.Instance.ActivePlayer.Description.IsValid)
            {
                // The X offset scales with screenScale / 1.1. For example, screenScale = 1.1 gives
                // X = 1.75, and screenScale = 1 gives about 1.59.
                menuAvatar = new MenuAvatar(Game1.Instance.ActivePlayer.Description, new Vector3(1.75f * (screenScale / 1.1f), -1.6f, 0f), AnimationType.Idle);
                menuAvatar.Rotation = new Quaternion(0.0f, -0.28767f, 0.0f, -0.956618f);

                avatar.AddAvatar(Game1.Instance.ActivePlayer.Description, menuAvatar);
            }
        }

        protected override void OnProcessInput(Input input)
        {
            // The purchase check is not chained to the other branches. This is harmless here
            // because the place values are all distinct, so at most one branch matches a given
            // selection.
            if (input.ButtonJustPressed((int)E_UiButton.A) || input.ButtonJustPressed((int)E_UiButton.Enter))
            {
                if (Game1.Instance.ShowPurchase())
                {
                    if (_menu.GetByValue() == Buyplace)
                    {
                        if (avatar != null)
                        {
                            avatar.Unload();
                            avatar = null;
                        }
                       
                        _UI.Screen.SetNextScreen(new StartScreen());
                        // The start screen is queued before the marketplace guide opens for the
                        // active player's controller index.
                        Guide.ShowMarketplace(Game1.Instance.ActivePlayer.Index);
                    }
                }
                if (_menu.GetByValue() == Trialsplace)
                {
                    if (avatar != null)
                    {
                        avatar.Unload();
                        avatar = null;
                    }
                    // Trials and Practice both clear PracticeModeDirty after switching mode and
                    // then open level selection.
                    LevelManager.Instance.SwitchToTrialsMode();
                    LevelManager.Instance.PracticeModeDirty = false;
                    _UI.Screen.SetNextScreen(new LevelSelectScreen());
                }
                else if (_menu.GetByValue() == Practiceplace)
                {
                    if (avatar != null)
                    {
                        avatar.Unload();
                        avatar = null;
                    }
                    LevelManager.Instance.SwitchToPracticeMode();
                    LevelManager.Instance.PracticeModeDirty = false;
                    _UI.Screen.SetNextScreen(new LevelSelectScreen());
                }
                else if (_menu.GetByValue() == Optionsplace)
                {
                    if (avatar != null)
                    {
                        avatar.Unload();
                        avatar = null;
                    }
                    _UI.Screen.SetNextScreen(new OptionsScreen(true));

                }
                else if (_menu.GetByValue() == Creditsplace)
                {
                    if (avatar != null)
                    {
                        avatar.Unload();
                        avatar = null;
                    }
                    _UI.Screen.SetNextScreen(new CreditsScreen());
                }
                else if (_menu.GetByValue() == Quitplace)
                    _UI.Screen.AddScreen(new PopupScreen(EPopupType.Quit, ""));


                // This clip plays on every A or Enter press, even if no menu value matched.
                AudioController.PlayClip("MenuSwitch",false);
            }
            else if (input.ButtonJustPressed(E_UiButton.B))
            {
                avatar.Unload();
                avatar = null;
                // Leaving with B uses different screen timers, 0 and 0.5, and starts the logo's
                // end_move timeline before queueing the start screen.
                base.SetScreenTimers(0, 0.5f);
                _logo.TimelineActive("end_move", true, false);
                _UI.Screen.SetNextScreen(new StartScreen());
                AudioController.PlayClip("MenuSwitch2", false);
            }


        }
        
    }
}
