/*
 * Builds a pause-time options screen: a vertical menu of five rows, each a horizontal switch
 * (music volume, SFX volume, controller layout, invert Y, camera sensitivity), plus three
 * controller diagrams of which one is shown. The constructor copies the player's saved settings
 * into int fields. OnPostInit pushes those fields into the switches. OnProcessInput then compares
 * each switch with its field, applies volume and layout changes at once and marks the screen
 * dirty. Pressing B writes the dirty settings back and leaves. A sign-out handler subscribed in
 * the constructor and removed in OnEnd only raises a flag, which OnUpdate turns into leaving the
 * screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UI;

using ZenreZo.Components.InputControllers;
using ZenreZo.Components;

namespace ZenreZo.Screens
{
    public class InGameOptionsScreen : ScreenWrapper
    {       
		/// <summary>
		/// Set by the sign-out handler and read in OnUpdate, so the screen change itself happens
		/// inside the update loop.
		/// </summary>
		private bool playerSignedOut = false;
        /// <summary>
        /// True once any switch has moved away from its cached value; only then does pressing B
        /// apply and save the settings.
        /// </summary>
        private bool dirty = false;

        /// <summary>
        /// The switches are built as locals in the constructor and stored here at its end so
        /// OnPostInit and OnProcessInput can read them.
        /// </summary>
        private readonly UI.WidgetMenuSwitch _musicSwitch;
        private readonly UI.WidgetMenuSwitch _sfxSwitch;
        private readonly UI.WidgetMenuSwitch _layoutSwitch;
        private readonly UI.WidgetMenuSwitch _invertSwitch; // is inverted
		private readonly UI.WidgetMenuSwitch _sensitivitySwitch; // camera rotate speed

        private readonly CustomWidgetMenuScroll menu;
        /// <summary>
        /// Exactly one of these three diagrams has Alpha 1 at a time, matching the selected layout
        /// (0, 1 or anything else maps to Controller1, Controller2, Controller3).
        /// </summary>
        private WidgetGraphic Controller3;
        private WidgetGraphic Controller2;
        private WidgetGraphic Controller1;

        /// <summary>
        /// These mirror the switch values. OnProcessInput detects a change by comparing each
        /// switch's GetByValue against its field.
        /// </summary>
        private int musicVolume;
        private int sfxVolume;
        private int layoutChoice;
        private int InvertY;
		private int cameraSensitivity;

        /// <summary>
        /// Subscribes to SignedOut here; OnEnd removes the handler again, so the two must stay
        /// paired.
        /// </summary>
        public InGameOptionsScreen(bool AllowDeleteGame = true)
			: base("InGameOptionsScreen") {
			/* Leave the screen if the user signed out */
			SignedInGamer.SignedOut += SignedInGamer_SignedOut;

            musicVolume = Game1.Instance.ActivePlayer.SavedData.MusicLevel;
            sfxVolume = Game1.Instance.ActivePlayer.SavedData.SFXLevel;
            layoutChoice = Game1.Instance.ActivePlayer.SavedData.ControllerLayout;
            // The bool is stored as 0 or 1 to match the invert switch, whose nodes have values 0
            // ("No") and 1 ("Yes").
            InvertY = Game1.Instance.ActivePlayer.SavedData.IsInverted == true ? 1 : 0;
			cameraSensitivity = Game1.Instance.ActivePlayer.SavedData.CameraSensitivity;
			// A saved value of 0 is treated as unset and replaced by the default speed. The
			// sensitivity switch only has nodes 1 to 8, so 0 would match none of them.
			if (cameraSensitivity == 0) {
				cameraSensitivity = PlayerStatSheet.CameraManualMoveSpeed;
			}

            WidgetGraphic background = new WidgetGraphic();
            background.Position = new Vector3((_UI.SXM), (_UI.SYM), 0);
            background.Size = new Vector3(_UI.SX, _UI.SY, 0);
            background.Align = UI.E_Align.Center;
            background.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            // The background texture depends on the game version; any other version gets no
            // texture.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                background.AddTexture("OptionsBackground");
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                background.AddTexture("OptionsBackground2");
            }
			
            Add(background);
            background.Position = new Vector3((_UI.SXM), (_UI.SYM), 0);

             // Controlering image
            Controller1 = new WidgetGraphic();
            Controller1.Position = new Vector3((_UI.SXM), (_UI.SYM), 0);
            Controller1.Size = new Vector3(_UI.SX / 2, _UI.SY / 2, 0);
            Controller1.Align = UI.E_Align.Top;
            Controller1.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            Controller1.AddTexture("Controller");
            // All three diagrams start hidden; the one matching the current layout is made visible
            // at the end of the constructor.
            Controller1.Alpha = 0;
            Add(Controller1);
            // Final Y is (SYM - SYM / 1.1) / screenScale. For example, with SYM = 360 and
            // screenScale = 1, that is 360 - 327.3 ≈ 32.7, which places the diagram near the top
            // of the screen.
            Controller1.Position = new Vector3((_UI.SXM), (_UI.SYM - _UI.SYM / 1.1f) / screenScale, 0);

            // Controlering image
            Controller2 = new WidgetGraphic();
            Controller2.Position = new Vector3((_UI.SXM), (_UI.SYM), 0);
            Controller2.Size = new Vector3(_UI.SX / 2, _UI.SY / 2, 0);
            Controller2.Align = UI.E_Align.Top;
            Controller2.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            Controller2.AddTexture("Controller2");
            Controller2.Alpha = 0;
            Add(Controller2);
            Controller2.Position = new Vector3((_UI.SXM), (_UI.SYM - _UI.SYM / 1.1f) / screenScale, 0);

            // Controlering image
            Controller3 = new WidgetGraphic();
            Controller3.Position = new Vector3((_UI.SXM), (_UI.SYM), 0);
            Controller3.Size = new Vector3(_UI.SX / 2, _UI.SY / 2, 0);
            Controller3.Align = UI.E_Align.Top;
            Controller3.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            Controller3.AddTexture("Controller3");
            Controller3.Alpha = 0;
            Add(Controller3);
            Controller3.Position = new Vector3((_UI.SXM), (_UI.SYM - _UI.SYM / 1.1f) / screenScale, 0);

            // The menu starts invisible. Its "start" timeline fades alpha from 0 to 1, and "end"
            // fades it out. Their 0.25 values line up with SetScreenTimers in OnInit.
            menu = new CustomWidgetMenuScroll(E_MenuType.Vertical);
            menu.Position = new Vector3((_UI.SXM), (_UI.SYM) + 25 + 37.5f, 0);
            menu.Padding = (55 / screenScale);
            menu.Alpha = 0;

            Timeline tStart = new Timeline("start", false, 0.25f, 0.25f);
            tStart.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Smooth));
            menu.AddTimeline(tStart);

            Timeline tEnd = new Timeline("end", false, 0, 0.25f);
            tEnd.AddEffect(new TimelineEffect_Alpha(0, -1));
            menu.AddTimeline(tEnd);

            Add(menu);

            // This row node serves as the music row and as the template the other four rows are
            // copied from. Its "selected" timelines are attached before any Copy call.
            WidgetMenuNode defaultNode = new WidgetMenuNode();
            Add(defaultNode);
            defaultNode.Parent(menu);

            // Two timelines share the name "selected": a one-shot mirrored scale pulse and a
            // looping mirrored intensity pulse.
            Timeline tSelected = new Timeline("selected", false, 0, 0.25f, E_TimerType.TIMELOCK, E_RestType.MIRROR);
            tSelected.AddEffect(new TimelineEffect_ScaleX(0, 0.125f));
            tSelected.AddEffect(new TimelineEffect_ScaleY(0, 0.125f));

            Timeline tSelectedB = new Timeline("selected", false, 0, 0.5f, E_TimerType.LOOP, E_RestType.MIRROR);
            tSelectedB.AddEffect(new TimelineEffect_Intensity(0, 0.75f));

            defaultNode.AddTimeline(tSelected);
            defaultNode.AddTimeline(tSelectedB);


            // The music label `text` is also the template for every later row label, and the
            // shuriken cursor is parented to it.
            WidgetText text;
            WidgetText label;
            WidgetMenuSwitch musicSwitch;

            /* Volume */
            text = new WidgetText();
            text.Size = new Vector3(0, 50 / screenScale, 0);
            text.Align = E_Align.Center;
            text.FontStyleName = "Default";
            text.String = "MUSIC VOLUME";
            // This CenterLeft alignment overrides the Center assigned a few lines above.
            text.Align = UI.E_Align.CenterLeft;
            text.Parent(defaultNode);
            text.ParentAttach = UI.E_Align.Center;
            text.ColorBase = Color.LightGray;
            Add(text);

            musicSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            musicSwitch.Position = new Vector3(80, 0, 0);
            musicSwitch.Parent(defaultNode);
            musicSwitch.ParentAttach = UI.E_Align.Center;
            musicSwitch.DeactivateArrows = false;
            Add(musicSwitch);

            Timeline tArrowSelected = new Timeline("selected", false, 0, 0.25f, E_TimerType.TIMELOCK, E_RestType.MIRROR);
            tArrowSelected.AddEffect(new TimelineEffect_Alpha(0, 1));

            Timeline tNudge = new Timeline("nudge", false, 0, 0.25f);
            tNudge.AddEffect(new TimelineEffect_ScaleX(0, 0.25f, E_LerpType.Sine));
            tNudge.AddEffect(new TimelineEffect_ScaleY(0, 0.25f, E_LerpType.Sine));


            // A hidden template for the switch arrows. Its "selected" and "nudge" timelines are
            // copied in, and the arrows made from it are named so FindChild can locate them on a
            // copied switch.
            WidgetGraphic arrowTemplate = new WidgetGraphic();
            arrowTemplate.Size = new Vector3(15, 30, 0);
            arrowTemplate.ColorBase = Color.LightGray;
            arrowTemplate.Alpha = 0;
            arrowTemplate.Align = UI.E_Align.Center;
            arrowTemplate.RenderState.Effect = 4;

            arrowTemplate.FlagClear(E_WidgetFlag.INHERIT_COLORBASE);
            arrowTemplate.AddTimeline(tArrowSelected.Copy());
            arrowTemplate.AddTimeline(tNudge.Copy());


            arrowTemplate.ParentAttach = UI.E_Align.Center;

            WidgetGraphic arrow_l = (WidgetGraphic)arrowTemplate.Copy();
            arrow_l.Name = "arrow_decrease";
            arrow_l.Position = new Vector3(-50, 0, 0);
            // Rotating 180 degrees lets the left arrow reuse the same texture region as the right
            // arrow, pointing the other way.
            arrow_l.Rotation.Z = 180;
            arrow_l.AddTexture("null", 0.5f, 0, 0.5f, 1);
            arrow_l.Parent(musicSwitch);
            Add(arrow_l);

            WidgetGraphic arrow_r = (WidgetGraphic)arrowTemplate.Copy();
            arrow_r.Name = "arrow_increase";
            arrow_r.Position = new Vector3(50, 0, 0);
            arrow_r.AddTexture("null", 0.5f, 0, 0.5f, 1);
            arrow_r.Parent(musicSwitch);
            Add(arrow_r);

            musicSwitch.ArrowDecrease = arrow_l;
            musicSwitch.ArrowIncrease = arrow_r;

            // Eleven nodes give values 0 through 10. OnProcessInput divides by 10, so 10 means
            // full volume (1.0) and 5 means 0.5.
            for (int i = 0; i < 10 + 1; ++i)
            {
                WidgetMenuNode switchNode = new WidgetMenuNode(i);
                switchNode.Parent(musicSwitch);
                Add(switchNode);

                WidgetText valueText = new WidgetText();
                valueText.Size = new Vector3(0, 50 / screenScale, 0);
                valueText.String = "" + i;
                valueText.FontStyleName = "Default";
                valueText.Align = UI.E_Align.Center;
                valueText.ColorBase = Color.LightGray;

                valueText.Parent(switchNode);
                valueText.ParentAttach = UI.E_Align.Center;
                Add(valueText);


            }

            // The SFX row is a copy of the music row node, placed in the menu as its second entry.
            WidgetMenuNode node1 = (WidgetMenuNode)defaultNode.Copy();
            node1.Value = 1;
            Add(node1);
            node1.Parent(menu);

            label = (WidgetText)text.Copy();
            label.String = "SFX VOLUME";
            label.Parent(node1);

            Add(label);

            // CopyAndAdd duplicates the music switch together with its value nodes and arrows. The
            // copy's ArrowDecrease and ArrowIncrease are then reassigned to the copied children
            // found by name.
            WidgetMenuSwitch sfxSwitch = (WidgetMenuSwitch)musicSwitch.CopyAndAdd(this);
            sfxSwitch.ArrowDecrease = sfxSwitch.FindChild("arrow_decrease");
            sfxSwitch.ArrowIncrease = sfxSwitch.FindChild("arrow_increase");
            sfxSwitch.Parent(node1);
       
            WidgetMenuNode node2 = (WidgetMenuNode)defaultNode.Copy();
            node2.Value = 1;
            Add(node2);
            node2.Parent(menu);

            label = (WidgetText)text.Copy();
            label.String = "CONTROLS";
            label.Parent(node2);
            Add(label);


            // The layout switch is built from scratch, with an x offset of 40 instead of 80. It
            // reuses the arrow_l and arrow_r objects that are parented to the music switch, as do
            // the invert and sensitivity switches.
            WidgetMenuSwitch layoutSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            layoutSwitch.Position = new Vector3(40, 0, 0);
            layoutSwitch.Parent(node2);
            layoutSwitch.ParentAttach = UI.E_Align.Center;
            layoutSwitch.DeactivateArrows = false;
            Add(layoutSwitch);

            layoutSwitch.ArrowDecrease = arrow_l;
            layoutSwitch.ArrowIncrease = arrow_r;

            // Three nodes with values 0–2, matching the three controller diagrams and the
            // layoutChoice values.
            for (int i = 0; i < 3; ++i)
            {
                WidgetMenuNode switchNode = new WidgetMenuNode(i);
                switchNode.Parent(layoutSwitch);
                Add(switchNode);

                string layout;
                if (i == 0)
                    layout = "Default";
                else if (i == 1)
                    layout = "Bumper Jumper";
                else if (i == 2)
                    layout = "Trigger Happy";
                else
                    layout = "Unnamed " + i;


                WidgetText layoutText = new WidgetText();
                layoutText.Size = new Vector3(0, 50 / screenScale, 0);
                layoutText.String = layout;
                layoutText.FontStyleName = "Default";
                // Layout names are left-aligned, while the other switches' values are centred.
                layoutText.Align = UI.E_Align.Left;
                layoutText.ColorBase = Color.LightGray;

                layoutText.Parent(switchNode);
                layoutText.ParentAttach = UI.E_Align.Center;
                Add(layoutText);


            }

            WidgetMenuNode node3 = (WidgetMenuNode)defaultNode.Copy();
            node3.Value = 1;
            Add(node3);
            node3.Parent(menu);

            label = (WidgetText)text.Copy();
            label.String = "INVERT Y CAMERA";
            label.Parent(node3);

            Add(label);

            WidgetMenuSwitch invertSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            invertSwitch.Position = new Vector3(80, 0, 0);
            invertSwitch.Parent(node3);
            invertSwitch.ParentAttach = UI.E_Align.Center;
            invertSwitch.DeactivateArrows = false;
            Add(invertSwitch);

            invertSwitch.ArrowDecrease = arrow_l;
            invertSwitch.ArrowIncrease = arrow_r;

            // Node value 0 reads "No" and 1 reads "Yes", the same encoding used for InvertY.
            for (int i = 0; i < 2; ++i)
            {
                WidgetMenuNode switchNode = new WidgetMenuNode(i);
                switchNode.Parent(invertSwitch);
                Add(switchNode);


                WidgetText invertText = new WidgetText();
                invertText.Size = new Vector3(0, 50 / screenScale, 0);
				invertText.String = i == 1 ? "Yes" : "No";
                invertText.FontStyleName = "Default";
                invertText.Align = UI.E_Align.Center;
                invertText.ColorBase = Color.LightGray;

                invertText.Parent(switchNode);
                invertText.ParentAttach = UI.E_Align.Center;
                Add(invertText);

            }
			
			WidgetMenuNode node4 = (WidgetMenuNode)defaultNode.Copy();
            node4.Value = 1;
            Add(node4);
            node4.Parent(menu);

            label = (WidgetText)text.Copy();
            label.String = "CAMERA SENSITIVITY";
            label.Parent(node4);
            Add(label);


            WidgetMenuSwitch sensitivitySwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            sensitivitySwitch.Position = new Vector3(80, 0, 0);
            sensitivitySwitch.Parent(node4);
            sensitivitySwitch.ParentAttach = UI.E_Align.Center;
            sensitivitySwitch.DeactivateArrows = false;
            Add(sensitivitySwitch);

            sensitivitySwitch.ArrowDecrease = arrow_l;
            sensitivitySwitch.ArrowIncrease = arrow_r;

            // Values run from 1 to 8 with no 0 node, which is why the constructor substitutes a
            // default for a saved 0.
            for (int i = 1; i < 9; ++i)
            {
                WidgetMenuNode switchNode = new WidgetMenuNode(i);
                switchNode.Parent(sensitivitySwitch);
                Add(switchNode);

                WidgetText sensitivityText = new WidgetText();
                sensitivityText.Size = new Vector3(0, 50 / screenScale, 0);
                sensitivityText.String = "" + i;
                sensitivityText.FontStyleName = "Default";
                sensitivityText.Align = UI.E_Align.Center;
                sensitivityText.ColorBase = Color.LightGray;

                sensitivityText.Parent(switchNode);
                sensitivityText.ParentAttach = UI.E_Align.Center;
                Add(sensitivityText);

            }

            // The readonly fields are assigned once, here, after every switch exists.
            _musicSwitch = musicSwitch;
            _sfxSwitch = sfxSwitch;
            _layoutSwitch = layoutSwitch;
            _invertSwitch = invertSwitch;
			_sensitivitySwitch = sensitivitySwitch;

            // Shuriken
            WidgetGraphic shuriken = new WidgetGraphic();
            shuriken.Layer = 1;
            shuriken.Position = new Vector3(0, 0, 0);
            shuriken.Size = new Vector3(60, 60, 0);
            shuriken.AddTexture("shuriken");
            shuriken.Alpha = 0;
            shuriken.Parent(text);
            shuriken.ColorBase = Color.White;
            shuriken.Align = UI.E_Align.CenterLeft;
            shuriken.ParentAttach = UI.E_Align.Left;

            Timeline tShurikenSelected = new Timeline("selected", false, 0, 0.25f, E_TimerType.TIMELOCK, E_RestType.MIRROR);
            tShurikenSelected.AddEffect(new TimelineEffect_Alpha(0, 1));
            shuriken.AddTimeline(tShurikenSelected);

            // The first visible diagram follows Game1.Instance.LayoutChoice, which OnProcessInput
            // keeps in step with the layout switch. Values other than 0 and 1 show Controller3.
            if (Game1.Instance.LayoutChoice == 0)
            {
                Controller1.Alpha = 1;
            }
            else if (Game1.Instance.LayoutChoice == 1)
            {
                Controller2.Alpha = 1;
            }
            else
            {
                Controller3.Alpha = 1;

            }
        }

        protected override void OnInit()
        {
           
            SetScreenTimers(0.25f, 0.25f); // match the delay for animation sake.
        }

        /// <summary>
        /// Runs after initialization and loads the cached values into the switches. This way the
        /// comparisons in OnProcessInput start out equal, and nothing is marked dirty until the
        /// player moves a switch.
        /// </summary>
        protected override void OnPostInit()
        {
            _musicSwitch.SetByValue(musicVolume);
            _sfxSwitch.SetByValue(sfxVolume);
            _layoutSwitch.SetByValue(layoutChoice);
            _invertSwitch.SetByValue(InvertY);
			_sensitivitySwitch.SetByValue(cameraSensitivity);
        }

        protected override void OnEnd()
        {
            // Removes the handler added in the constructor so the closed screen no longer receives
            // sign-out events.
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
        }

        /// <summary>
        /// Event handler for when the user signs out.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Events whose gamer Tag is not a Player are ignored. Comparing gamertags limits the
            // reaction to the active player's sign-out.
            Player player = e.Gamer.Tag as Player;
            if (player == null) return;
			
            if (player.Gamer.Gamertag == Game1.Instance.ActivePlayer.Gamer.Gamertag)
            {
                playerSignedOut = true;
            }
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);

            // Pop up to the main screen if the player has signed out.
            if (playerSignedOut)
            {
                // The flag is never reset, so this request repeats on every update while the
                // screen is still active.
                _UI.Screen.SetNextScreen(null);
            }
        }

        /// <summary>
        /// The branches form a single else-if chain, so at most one action is handled per call. B
        /// and Y take precedence over switch changes, and switch changes are checked in row order.
        /// </summary>
        protected override void OnProcessInput(Input input)
        {
            if (input.ButtonJustPressed(Buttons.B))
            {
                if (dirty)
                {
                    // The input layout is reapplied only when it differs from the saved layout.
                    // This check runs before UpdatePlayerSettings is called with the new values.
                    // Camera speed is applied on every dirty exit.
                    if (layoutChoice != Game1.Instance.ActivePlayer.SavedData.ControllerLayout)
                    {
                        Game1.Instance.ActivePlayer.Character.GetComponent<InputController>().SetLayout(layoutChoice);
                    }
                    Game1.Instance.ActivePlayer.Character.Camera.GetComponent<SmartChaseCamera>().CameraMoveSpeed = cameraSensitivity;
                    // The saved values come straight from the switches. The invert value of 1
                    // becomes true.
                    Game1.Instance.ActivePlayer.UpdatePlayerSettings(_invertSwitch.GetByValue() == 1, _layoutSwitch.GetByValue(), _musicSwitch.GetByValue(), _sfxSwitch.GetByValue(), _sensitivitySwitch.GetByValue());
                }

                _UI.Screen.SetNextScreen(null);
                AudioController.PlayClip("MenuSwitch2");

                // Cleared after leaving, so a later B press without changes saves nothing.
                dirty = false;
            }
            else if (input.ButtonJustPressed(Buttons.Y))
            {

                // The delete-save confirmation opens only when the menu's current value is 9;
                // otherwise the locked sound plays.
                if (menu.GetByValue() == 9)
                {
                    /* Confirm deletion of save */
                    AudioController.PlayClip("MenuSwitch");
                    _UI.Screen.AddScreen(new PauseScreen(EPopupType.ConfirmDelete, "Confirm Deletion"));
                }
                else
                {
                    AudioController.PlayClip("MenuLocked");
                }
            }
            else if (_musicSwitch.GetByValue() != musicVolume)
            {
                dirty = true;
                musicVolume = _musicSwitch.GetByValue();
                Game1.Instance.MusicVolume = musicVolume;
                AudioController.SongVolume(musicVolume / 10f);

                AudioController.PlayClip("MenuClick");
            }
            else if (_sfxSwitch.GetByValue() != sfxVolume)
            {
                // SFX changes are applied at once on the same 0–10 to 0.0–1.0 scale.
                dirty = true;
                sfxVolume = _sfxSwitch.GetByValue();
                Game1.Instance.SfxVolume = sfxVolume;
                AudioController.UpdateVolume(sfxVolume / 10f);

                AudioController.PlayClip("MenuClick");
            }
            else if (_layoutSwitch.GetByValue() != layoutChoice)
            {
                dirty = true;

                // Shows only the diagram for the new layout; 0 and 1 pick the first two, and any
                // other value picks the third.
                if (_layoutSwitch.GetByValue() == 0)
                {
                    Controller1.Alpha = 1;
                    Controller2.Alpha = 0;
                    Controller3.Alpha = 0;


                }
                else if (_layoutSwitch.GetByValue() == 1)
                {
                    Controller1.Alpha = 0;
                    Controller2.Alpha = 1;
                    Controller3.Alpha = 0;
                }
                else
                {
                    Controller1.Alpha = 0;
                    Controller2.Alpha = 0;
                    Controller3.Alpha = 1;
                }


                // The cached choice and Game1.Instance.LayoutChoice update immediately. The
                // character's InputController only receives the new layout when B is pressed.
                layoutChoice = _layoutSwitch.GetByValue();
                Game1.Instance.LayoutChoice = layoutChoice;

                AudioController.PlayClip("MenuClick");
            }
            else if (_invertSwitch.GetByValue() != InvertY)
            {
                dirty = true;
                InvertY = _invertSwitch.GetByValue();
            }
			else if (_sensitivitySwitch.GetByValue() != cameraSensitivity) {
				dirty = true;
				cameraSensitivity = _sensitivitySwitch.GetByValue();
			}
			
        }
    }
}
