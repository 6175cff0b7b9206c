/*
 * Runs the options menu. The constructor reads the active player's saved settings into int fields,
 * builds a vertical scrolling menu whose rows each hold a label and a horizontal switch of valued
 * entries, and keeps references to the six switches. OnPostInit puts each switch on its cached
 * value. OnProcessInput then compares the switches with those cached values on each call, applies
 * audio and controller-layout changes at once, and marks the screen dirty. Pressing B saves
 * through the active player only when something set dirty, then returns to the main menu; A opens
 * a delete confirmation from the delete row, and a sign-out flag set by an event handler is turned
 * into a jump to the start screen by OnUpdate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using NRDataLibrary;
using UI;


namespace ZenreZo.Screens
{
    public class OptionsScreen : ScreenWrapper
    {
        /// <summary>
        /// References to the six row switches, assigned at the end of row construction; OnPostInit
        /// seeds them with SetByValue and OnProcessInput reads them with GetByValue.
        /// </summary>
        UI.WidgetMenuSwitch _musicSwitch;
        UI.WidgetMenuSwitch _sfxSwitch;
        UI.WidgetMenuSwitch _layoutSwitch;
        UI.WidgetMenuSwitch _invertSwitch;
        UI.WidgetMenuSwitch _sensitivitySwitch;
        UI.WidgetMenuSwitch _dragonSwitch;

        /// <summary>
        /// Last known value of each setting, seeded from saved data and overwritten whenever
        /// OnProcessInput finds its switch holding a different value; InvertY stores the saved bool
        /// as 1 or 0 so it can be compared directly with a switch value.
        /// </summary>
        int musicVolume;
        int sfxVolume;
        int layoutChoice;
        int cameraSensitivity;
        int InvertY;
        int dragonOn;

        /// <summary>
        /// Set by the sign-out handler and checked in OnUpdate; the handler only records the
        /// sign-out and the screen change is requested from the update pass.
        /// </summary>
        bool playerSignedOut = false;
        /// <summary>
        /// Three controller diagrams drawn at the same spot; each starts at Alpha 0 and the code
        /// shows one of them by setting its Alpha to 1 while the layout branches in OnProcessInput
        /// zero the other two.
        /// </summary>
        WidgetGraphic Controller3;
        WidgetGraphic Controller2;
        WidgetGraphic Controller1;

        CustomWidgetMenuScroll menu;
        /// <summary>
        /// Becomes true when music, sfx, layout, invert or sensitivity changes, and gates the
        /// UpdatePlayerSettings call on B; the dragon switch branch does not set it.
        /// </summary>
        bool dirty = false;

        /// <summary>
        /// AllowDeleteGame decides whether the delete row is built; without it no menu node has
        /// value 9, so the A button branch never opens the confirmation popup.
        /// </summary>
        public OptionsScreen(bool AllowDeleteGame = true)
            : base("Options")
        {
            // Subscribed for the screen's lifetime and removed again in OnEnd.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            // pull out the values and store them

            musicVolume = Game1.Instance.ActivePlayer.SavedData.MusicLevel;
            sfxVolume = Game1.Instance.ActivePlayer.SavedData.SFXLevel;
            layoutChoice = Game1.Instance.ActivePlayer.SavedData.ControllerLayout;
            InvertY = Game1.Instance.ActivePlayer.SavedData.IsInverted ? 1 : 0;
            cameraSensitivity = Game1.Instance.ActivePlayer.SavedData.CameraSensitivity;
            dragonOn  = Game1.Instance.ActivePlayer.SavedData.DragonOn;
            // A stored sensitivity of 0 is swapped for PlayerStatSheet.CameraManualMoveSpeed
            // before the switch is seeded, since the sensitivity switch only has entries valued 1
            // to 8.
            if (cameraSensitivity == 0)
            {
                cameraSensitivity = PlayerStatSheet.CameraManualMoveSpeed;
                
            }

            // background
            WidgetGraphic back = new WidgetGraphic();
            back.Position = new Vector3(_UI.SXM, _UI.SYM, 0);
            back.Size = new Vector3(_UI.SX, _UI.SY, 0);
            back.Align = E_Align.Center;
            back.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            // The background texture depends on the game version; for a version matching neither
            // check, the background is added with no texture.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                back.AddTexture("OptionsBackground", 0, 0, 1, 1);
            }

            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                back.AddTexture("OptionsBackground2", 0, 0, 1, 1);
            }
            Add(back);

            // center the screen
            back.Position = new Vector3(_UI.SXM, _UI.SYM, 0);

            Controller1 = new WidgetGraphic();
            Controller1.Position = new Vector3(_UI.SXM, _UI.SYM, 0);
            Controller1.Size = new Vector3(_UI.SX / 2f, _UI.SY / 2f, 0);
            Controller1.Align = E_Align.TopCenter;
            Controller1.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            Controller1.AddTexture("Controller", 0, 0, 1, 1);
            Controller1.Alpha = 0;
            this.Add(Controller1);
            // Repositioned after Add to sit near the top of the screen: with _UI.SYM of 360 the y
            // is (360 - 327.3) / screenScale, about 32.7 / screenScale.
            Controller1.Position = new Vector3(_UI.SXM, (_UI.SYM - (_UI.SYM / 1.1f)) / screenScale, 0);

            Controller2 = new WidgetGraphic();
            Controller2.Position = new Vector3(_UI.SXM, _UI.SYM, 0);
            Controller2.Size = new Vector3(_UI.SX / 2f, _UI.SY / 2f, 0);
            Controller2.Align = E_Align.TopCenter;
            Controller2.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            Controller2.AddTexture("Controller2", 0, 0, 1, 1);
            Controller2.Alpha = 0;
            this.Add(Controller2);
            Controller2.Position = new Vector3(_UI.SXM, (_UI.SYM - (_UI.SYM / 1.1f)) / screenScale, 0);

            Controller3 = new WidgetGraphic();
            Controller3.Position = new Vector3(_UI.SXM, _UI.SYM, 0);
            Controller3.Size = new Vector3(_UI.SX / 2f, _UI.SY / 2f, 0);
            Controller3.Align = E_Align.TopCenter;
            Controller3.ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown);
            Controller3.AddTexture("Controller3", 0, 0, 1, 1);
            Controller3.Alpha = 0;
            this.Add(Controller3);
            Controller3.Position = new Vector3(_UI.SXM, (_UI.SYM - (_UI.SYM / 1.1f))/ screenScale, 0);

            menu = new CustomWidgetMenuScroll(E_MenuType.Vertical);
            // Menu sits a fixed 62.5 units below the screen centre, leaving the upper half for the
            // controller diagram.
            menu.Position = new Vector3(_UI.SXM, _UI.SYM + (25f) + 37.5f, 0);
            // Row spacing, like the 40f / screenScale text heights, shrinks as screenScale grows.
            menu.Padding = 40f/screenScale;
            menu.Alpha = 0;

            // The "start" and "end" timelines are opposite alpha effects, fading the menu in from
            // its initial Alpha of 0 and back out.
            Timeline tlMenu0 = new Timeline("start", false, .25f, .25f, 0, 0);
            tlMenu0.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Linear));
            menu.AddTimeline(tlMenu0);

            Timeline tlMenu1 = new Timeline("end", false, 0, .25f, 0, 0);
            tlMenu1.AddEffect(new TimelineEffect_Alpha(0, -1, E_LerpType.Linear));
            menu.AddTimeline(tlMenu1);

            Add(menu);

            // First menu row; its selected scale and pulse timelines are attached before the other
            // rows are copied from it.
            WidgetMenuNode volumeNode = new WidgetMenuNode(0);
            this.Add(volumeNode);
            volumeNode.Parent(menu);

            Timeline tlSelected0 = new Timeline("selected", false, 0, .25f, 0, E_RestType.Held);
            tlSelected0.AddEffect(new TimelineEffect_ScaleX(0, 1f/8f, E_LerpType.Linear));
            tlSelected0.AddEffect(new TimelineEffect_ScaleY(0, 1f/8f, E_LerpType.Linear));
            volumeNode.AddTimeline(tlSelected0);

            Timeline tlSelected1 = new Timeline("selected", false, 0, .5f, E_TimerType.Bounce, E_RestType.Held);
            tlSelected1.AddEffect(new TimelineEffect_Intensity(0f, 0.75f, E_LerpType.Linear));
            volumeNode.AddTimeline(tlSelected1);

            // Player

            WidgetText mText;

            // volume

            WidgetText volumeText = new WidgetText();
            volumeText.Size = new Vector3(0, 40f / screenScale, 0);
            volumeText.Align = E_Align.Center;
            volumeText.FontStyleName = "Default";
            volumeText.String = "MUSIC VOLUME";
            // This later assignment replaces the Center alignment set above, so the label is left
            // aligned.
            volumeText.Align = E_Align.Left;
            volumeText.Parent(volumeNode);
            volumeText.ParentAttach = E_Align.Center;
            volumeText.ColorBase = (Color.LightGray);
            Add(volumeText);

            // volume switch
            WidgetMenuSwitch volumeSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            volumeSwitch.Position = new Vector3(80, 0, 0);
            volumeSwitch.Parent(volumeNode);
            volumeSwitch.ParentAttach = E_Align.Center;
            volumeSwitch.DeactivateArrows = false;
            Add(volumeSwitch);

            // arrow

            Timeline arrowTl0 = new Timeline("selected", false, .0f, .25f, 0, E_RestType.Held);
            arrowTl0.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Linear));

            Timeline arrowTl1 = new Timeline("nudge", false, .0f, .25f, 0, E_RestType.Discard);
            arrowTl1.AddEffect(new TimelineEffect_ScaleX(0, .25f, E_LerpType.Oscillating));
            arrowTl1.AddEffect(new TimelineEffect_ScaleY(0, .25f, E_LerpType.Oscillating));

            // Prototype arrow that is configured once and only ever used through its two copies;
            // arrow0 itself is never added to the screen.
            WidgetGraphic arrow0 = new WidgetGraphic();
            arrow0.Size = new Vector3(15, 30, 0);
            arrow0.ColorBase = Color.LightGray;
            arrow0.Alpha = 0;
            arrow0.Align = E_Align.Center;
            arrow0.RenderState.Effect = 4;
            arrow0.FlagClear(E_WidgetFlag.INHERITS_COLOR);
            arrow0.AddTimeline(arrowTl0.Copy());
            arrow0.AddTimeline(arrowTl1.Copy());
            arrow0.ParentAttach = E_Align.Center;
            WidgetGraphic arrowDecrease = (WidgetGraphic)arrow0.Copy();
            arrowDecrease.Name = "arrow_decrease";
            arrowDecrease.Position = new Vector3(-50, 0, 0);
            // The decrease arrow is the same graphic turned 180 degrees and placed 50 units left
            // of the switch centre, mirroring the increase arrow at +50.
            arrowDecrease.Rotation.Z = 180;
            // Both arrows take the right half of the texture region, from u 0.5 with width 0.5.
            arrowDecrease.AddTexture("null", 1f / 2f, 0f, 1f / 2f, 1);
            arrowDecrease.Parent(volumeSwitch);
            Add(arrowDecrease);
            WidgetGraphic arrowIncrease = (WidgetGraphic)(arrow0.Copy());
            arrowIncrease.Name = "arrow_increase";
            arrowIncrease.Position = new Vector3(50, 0, 0);
            arrowIncrease.AddTexture("null", 1f / 2f, 0f, 1f / 2f, 1);
            arrowIncrease.Parent(volumeSwitch);
            Add(arrowIncrease);

            // The switch is told which widgets are its arrows so it can drive their timelines;
            // their names are set so copies can find them again.
            volumeSwitch.ArrowDecrease = arrowDecrease;
            volumeSwitch.ArrowIncrease = arrowIncrease;

            // myText and volumeSwitch

            for (int i = 0; i < 11; ++i)
            {
                WidgetMenuNode node = new WidgetMenuNode(i);
                node.Parent(volumeSwitch);
                Add(node);

                mText = new WidgetText();
                mText.Size = new Vector3(0, 40f / screenScale, 0);
                mText.String = "" + i;
                mText.FontStyleName = "Default";
                mText.Align = E_Align.Center;
                mText.ColorBase = Color.LightGray;
                mText.Parent(node);
                mText.ParentAttach = E_Align.Center;
                Add(mText);
            }

            // sfx

            WidgetMenuNode newVolumeNode = (WidgetMenuNode)volumeNode.Copy();
            newVolumeNode.Value = 1;
            Add(newVolumeNode);
            newVolumeNode.Parent(menu);

            WidgetText newVolumeText = (WidgetText)volumeText.Copy();
            newVolumeText.String = "SFX VOLUME";
            newVolumeText.Parent(newVolumeNode);
            Add(newVolumeText);

            // The copied switch's arrows are found through the names given to the original arrows,
            // so the sfx switch is wired to the arrows that CopyAndAdd produced.
            WidgetMenuSwitch newVolumeSwitch = (WidgetMenuSwitch)volumeSwitch.CopyAndAdd(this);
            newVolumeSwitch.ArrowDecrease = newVolumeSwitch.FindChild("arrow_decrease");
            newVolumeSwitch.ArrowIncrease = newVolumeSwitch.FindChild("arrow_increase");
            newVolumeSwitch.Parent(newVolumeNode);

            // controls

            WidgetMenuNode newControlNode = (WidgetMenuNode)volumeNode.Copy();
            newControlNode.Value = 1;
            Add(newControlNode);
            newControlNode.Parent(menu);

            WidgetText newControlText = (WidgetText)volumeText.Copy();
            newControlText.String = "CONTROLS";
            newControlText.Parent(newControlNode);
            Add(newControlText);
            WidgetMenuSwitch newControlSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            newControlSwitch.Position = new Vector3(40, 0, 0);
            newControlSwitch.Parent(newControlNode);
            newControlSwitch.ParentAttach = E_Align.Center;
            newControlSwitch.DeactivateArrows = false;
            Add(newControlSwitch);
            newControlSwitch.ArrowDecrease = arrowDecrease;
            newControlSwitch.ArrowIncrease = arrowIncrease;
            // Three layouts valued 0 to 2, matching the three controller diagrams; OnProcessInput
            // shows the third diagram for any value other than 0 or 1.
            for (int i = 0; i < 3; ++i)
            {
                WidgetMenuNode node = new WidgetMenuNode(i);
                node.Parent(newControlSwitch);
                Add(node);

                string choice;
                // Labels are chosen by index; the last fallback branch is only reached if the loop
                // bound grows past 3.
                if (i == 0) choice = "Default";
                else if (i == 1) choice = "Bumper Jumper";
                else if (i == 2) choice = "Trigger Happy";
                else choice = "Unnamed " + i;

                mText = new WidgetText();
                mText.Size = new Vector3(0, 40f / screenScale, 0);
                mText.String = choice;
                mText.FontStyleName = "Default";
                mText.Align = E_Align.Right;
                mText.ColorBase = Color.LightGray;
                mText.Parent(node);
                mText.ParentAttach = E_Align.Center;
                Add(mText);
            }

            // invert Y

            WidgetMenuNode newInvertNode = (WidgetMenuNode)volumeNode.Copy();
            newInvertNode.Value = 1;
            Add(newInvertNode);
            newInvertNode.Parent(menu);

            WidgetText newInvertText = (WidgetText)volumeText.Copy();
            newInvertText.String = "INVERT Y CAMERA";
            newInvertText.Parent(newInvertNode);
            Add(newInvertText);
            WidgetMenuSwitch newInvertSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            newInvertSwitch.Position = new Vector3(80, 0, 0);
            newInvertSwitch.Parent(newInvertNode);
            newInvertSwitch.ParentAttach = E_Align.Center;
            newInvertSwitch.DeactivateArrows = false;
            Add(newInvertSwitch);
            newInvertSwitch.ArrowDecrease = arrowDecrease;
            newInvertSwitch.ArrowIncrease = arrowIncrease;
            // Value 0 shows No and 1 shows Yes, the same encoding InvertY uses and the == 1 test
            // turns back into a bool when saving.
            for (int i = 0; i < 2; ++i)
            {
                WidgetMenuNode node = new WidgetMenuNode(i);
                node.Parent(newInvertSwitch);
                Add(node);

                mText = new WidgetText();
                mText.Size = new Vector3(0, 40f / screenScale, 0);
                mText.String = i == 1 ? "Yes" : "No";
                mText.FontStyleName = "Default";
                mText.Align = E_Align.Center;
                mText.ColorBase = Color.LightGray;
                mText.Parent(node);
                mText.ParentAttach = E_Align.Center;
                Add(mText);
            }

            // camera sensitivity

            WidgetMenuNode newCamNode = (WidgetMenuNode)volumeNode.Copy();
            newCamNode.Value = 1;
            Add(newCamNode);
            newCamNode.Parent(menu);

            WidgetText newCamText = (WidgetText)volumeText.Copy();
            newCamText.String = "CAMERA SENSITIVITY";
            newCamText.Parent(newCamNode);
            Add(newCamText);
            WidgetMenuSwitch newCamSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            newCamSwitch.Position = new Vector3(80, 0, 0);
            newCamSwitch.Parent(newCamNode);
            newCamSwitch.ParentAttach = E_Align.Center;
            newCamSwitch.DeactivateArrows = false;
            Add(newCamSwitch);
            newCamSwitch.ArrowDecrease = arrowDecrease;
            newCamSwitch.ArrowIncrease = arrowIncrease;
            // Entries run from 1 to 8 rather than from 0, so their values match the stored
            // sensitivity directly.
            for (int i = 1; i < 9; ++i)
            {
                WidgetMenuNode node = new WidgetMenuNode(i);
                node.Parent(newCamSwitch);
                Add(node);

                mText = new WidgetText();
                mText.Size = new Vector3(0, 40f / screenScale, 0);
                mText.String = i + "";
                mText.FontStyleName = "Default";
                mText.Align = E_Align.Center;
                mText.ColorBase = Color.LightGray;
                mText.Parent(node);
                mText.ParentAttach = E_Align.Center;
                Add(mText);
            }

            //Dragon On

            WidgetMenuNode newDragonNode = (WidgetMenuNode)volumeNode.Copy();
            newDragonNode.Value = 1;
            Add(newDragonNode);
            newDragonNode.Parent(menu);

            WidgetText newDragonText = (WidgetText)volumeText.Copy();
            newDragonText.String = "DRAGON INSULTS";
            newDragonText.Parent(newDragonNode);
            Add(newDragonText);
            WidgetMenuSwitch newDragonSwitch = new WidgetMenuSwitch(E_MenuType.Horizontal);
            newDragonSwitch.Position = new Vector3(80, 0, 0);
            newDragonSwitch.Parent(newDragonNode);
            newDragonSwitch.ParentAttach = E_Align.Center;
            newDragonSwitch.DeactivateArrows = false;
            Add(newDragonSwitch);
            newDragonSwitch.ArrowDecrease = arrowDecrease;
            newDragonSwitch.ArrowIncrease = arrowIncrease;
            // Two entries valued 0 and 1, compared in OnProcessInput with dragonOn.
            for (int i = 0; i < 2; ++i)
            {
                WidgetMenuNode node = new WidgetMenuNode(i);
                node.Parent(newDragonSwitch);
                Add(node);

                mText = new WidgetText();
                mText.Size = new Vector3(0, 40f / screenScale, 0);
                mText.String = i == 1 ? "On" : "On";
                mText.FontStyleName = "Default";
                mText.Align = E_Align.Center;
                mText.ColorBase = Color.LightGray;
                mText.Parent(node);
                mText.ParentAttach = E_Align.Center;
                Add(mText);
            }

            // Only these fields outlive the constructor; OnPostInit and OnProcessInput reach the
            // switches solely through them.
            _musicSwitch = volumeSwitch;
            _sfxSwitch = newVolumeSwitch;
            _layoutSwitch = newControlSwitch;
            _invertSwitch = newInvertSwitch;
            _sensitivitySwitch = newCamSwitch;
            _dragonSwitch = newDragonSwitch;

          

            // delete game data
            if (AllowDeleteGame)
            {
                // Created with value 9 so OnProcessInput can recognise it through
                // menu.GetByValue().
                WidgetMenuNode deleteButton;
                deleteButton = new WidgetMenuNode(9);
                deleteButton.Parent(menu);
                Add(deleteButton);

                // Same selected scale and pulse as the setting rows, built here because this node
                // is created new rather than copied.
                Timeline tlSelected = new Timeline("selected", false, 0, .25f, 0, E_RestType.Held);
                tlSelected.AddEffect(new TimelineEffect_ScaleX(0, 1f / 8f, E_LerpType.Linear));
                tlSelected.AddEffect(new TimelineEffect_ScaleY(0, 1f / 8f, E_LerpType.Linear));
                deleteButton.AddTimeline(tlSelected);

                Timeline tlSelectedPulse = new Timeline("selected", false, 0, .5f, E_TimerType.Bounce, E_RestType.Held);
                tlSelectedPulse.AddEffect(new TimelineEffect_Intensity(0f, 0.75f, E_LerpType.Linear));
                deleteButton.AddTimeline(tlSelectedPulse);

                WidgetText text1 = new WidgetText();
                text1.Size = new Vector3(0, 40f / screenScale, 0);
                text1.Align = E_Align.Center;
                text1.FontStyleName = "Default";
                text1.String = "DELETE SAVE DATA";
                text1.Parent(deleteButton);
                text1.ParentAttach = E_Align.Center;
                text1.ColorBase = (Color.LightGray);
                Add(text1);
            }

            // shuriken
            WidgetGraphic shuriken = new WidgetGraphic();
            shuriken.Layer = 1;
            shuriken.Position = new Vector3(0, 0, 0);
            shuriken.Size = new Vector3(60, 60, 0);
            shuriken.AddTexture("shuriken", 0, 0, 1, 1);
            shuriken.Alpha = 0;
            shuriken.Parent(volumeText);
            shuriken.ColorBase = Color.White;
            shuriken.Align = E_Align.Left;
            shuriken.ParentAttach = E_Align.Right;

            Timeline tl0 = new Timeline("selected", false, 0f, .25f, 0, E_RestType.Held);
            tl0.AddEffect(new TimelineEffect_Alpha(0f, 1f, E_LerpType.Linear));
            shuriken.AddTimeline(tl0);

            // The first diagram shown follows Game1.Instance.LayoutChoice, not the saved layout
            // read earlier; 0 and 1 pick the first two diagrams and any other value the third.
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
            // Quarter-second screen timers, matching the length of the menu's fade timelines.
            SetScreenTimers(0.25f, 0.25f);
        }

        protected override void OnPostInit()
        {
            // Seeds each switch with its cached field; since the fields then equal the switch
            // values, OnProcessInput finds no change until the player moves a switch.
            _musicSwitch.SetByValue(musicVolume);
            _sfxSwitch.SetByValue(sfxVolume);
            _layoutSwitch.SetByValue(layoutChoice);
            _invertSwitch.SetByValue(InvertY);
            _sensitivitySwitch.SetByValue(cameraSensitivity);
            _dragonSwitch.SetByValue(dragonOn);
        }

        protected override void OnEnd()
        {
            // Detaches the handler added in the constructor so an ended screen no longer reacts to
            // sign-outs.
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // A gamer whose Tag is not a Player is ignored; otherwise gamertags are compared, so
            // only the active player signing out sets the flag.
            Player playerWhichLoggedOff = e.Gamer.Tag as Player;
            if (playerWhichLoggedOff == null)
                return;

            if (playerWhichLoggedOff.Gamer.Gamertag == Game1.Instance.ActivePlayer.Gamer.Gamertag)
            {
                playerSignedOut = true;
            }
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);

            if (playerSignedOut == true)
            {
                // The flag is never cleared, so this request is made on every update once it is
                // set.
                _UI.Screen.SetNextScreen(new StartScreen());
            }
        }

        protected override void OnProcessInput(Input input)
        {
            // The checks form one chain: B and A come first, and at most one switch change is
            // handled per call; if two switches differ at once, the second is picked up on a later
            // call because its cached value still differs.
            if (input.ButtonJustPressed(Buttons.B))
            {
                if (dirty)
                {
                    // Saves invert, layout, music, sfx and sensitivity, turning the invert value
                    // back into a bool by comparing it with 1.
                    Game1.Instance.ActivePlayer.UpdatePlayerSettings(_invertSwitch.GetByValue() == 1, _layoutSwitch.GetByValue(), _musicSwitch.GetByValue(), _sfxSwitch.GetByValue(), _sensitivitySwitch.GetByValue());
                }
                // The layout is written to Game1 on B whether or not anything was saved.
                Game1.Instance.LayoutChoice = _layoutSwitch.GetByValue();
                AudioController.PlayClip("MenuSwitch2");
                _UI.Screen.SetNextScreen(new MainMenuScreen());
            }
            else if (input.ButtonJustPressed(Buttons.A))
            {
                // Only the delete row carries value 9; A on any other row plays the locked sound.
                if (menu.GetByValue() == 9)
                {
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
                // Volume steps map to a 0 to 1 range, so step 7 sets 0.7; the click plays after
                // the change, at the new level.
                AudioController.SongVolume(musicVolume/10f);
                AudioController.PlayClip("MenuClick");
            }
            else if (_sfxSwitch.GetByValue() != sfxVolume)
            {
				dirty = true;
                sfxVolume = _sfxSwitch.GetByValue();
                Game1.Instance.SfxVolume = sfxVolume;
                AudioController.UpdateVolume(sfxVolume/10f);
                AudioController.PlayClip("MenuClick");
            }
            else if (_layoutSwitch.GetByValue() != layoutChoice)
            {
				dirty = true;
				// Shows only the diagram for the new layout; the three branches keep exactly one
				// diagram at Alpha 1.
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
                // Cached and pushed to Game1 straight away, so the layout applies before any save
                // on B.
                layoutChoice = _layoutSwitch.GetByValue();
                Game1.Instance.LayoutChoice = layoutChoice;
                AudioController.PlayClip("MenuClick");
            }
            else if (_invertSwitch.GetByValue() != InvertY)
            {
                // Invert and sensitivity only update their cache and dirty; they reach the
                // player's settings solely through the save on B.
                dirty = true;
                InvertY = _invertSwitch.GetByValue();
            }
            else if (_sensitivitySwitch.GetByValue() != cameraSensitivity)
            {
                dirty = true;
                cameraSensitivity = _sensitivitySwitch.GetByValue();
            }
            else if (_dragonSwitch.GetByValue() != dragonOn)
            {
                // The new value is cached and a scroll message shown for the duration argument 5,
                // but dirty stays unchanged and this value is not among those passed to
                // UpdatePlayerSettings.
                dragonOn = _dragonSwitch.GetByValue();
                AudioController.PlayClip("Death");
                Game1.Instance.DragonScroll.ShowScroll("HA HA HA\\nYou think you can\\nturn me off?\\nHow wrong you are!",5);
            }

        }
    }
}
