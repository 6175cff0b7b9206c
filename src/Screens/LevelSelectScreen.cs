/*
 * Builds and runs a level-select screen. The constructor reads the active player's best times,
 * works out which levels are unlocked, and lays the levels out as a grid of thumbnails with time
 * or lock labels, names, shadows and red selection boxes, each driven by named timelines. The
 * first update moves Mode from 0 to 1 and starts the "select_world" and "select_level" timelines.
 * After that OnProcessInput moves CurrentSelectionLevel through the grid, shifts the level pulse,
 * and on A either loads the chosen level or handles a locked one. An event handler flags a
 * sign-out of the active player, and OnUpdate acts on that flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo.Screens
{
    internal class LevelSelectScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Upper bound for a meaningful best time: in the constructor, a stored best that is not
        /// less than this is labeled WEAK in orange instead of being printed.
        /// </summary>
        public static readonly Utility.TimeStruct PracticeTime = new Utility.TimeStruct{Hours = 999, Minutes = 59, Seconds = 59, TensOfSeconds = 9};
        /// <summary>
        /// Only indexes 0 and 1 are filled, and UpdateBackground alternates between them with a
        /// modulo-2 index so the two copies take turns being selected.
        /// </summary>
        private readonly UI.WidgetGraphic[] Backgrounds = new UI.WidgetGraphic[3];
        private readonly UI.WidgetGraphic _logo;
        private readonly UI.WidgetMenuSwitch _menu;
        /// <summary>
        /// Both arrays are sized from the level count at construction and indexed by
        /// CurrentSelectionWorld. LevelNodes[w] holds that node's thumbnails in cellIndex order,
        /// which is the order CurrentSelectionLevel indexes.
        /// </summary>
        private readonly UI.WidgetMenuNode[] MenuNodes = new UI.WidgetMenuNode[LevelManager.Instance.Size()];
        private readonly System.Collections.Generic.List<UI.WidgetBase>[] LevelNodes = new System.Collections.Generic.List<UI.WidgetBase>[LevelManager.Instance.Size()];
        private int CurrentBackground;
        private UI.WidgetMenuScroll Menu;
        private int CurrentSelectionWorld;
        private int CurrentSelectionLevel;
        /// <summary>
        /// Per-level lock flags, where 1 means locked. Only level 0 starts open, and GetBestTimes
        /// clears later flags. There are twelve entries, matching BestTimes, so the level count
        /// must not exceed 12.
        /// </summary>
        private int[] Locked = new[]{ 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        /// <summary>
        /// Display names are chosen by game version and indexed by cellIndex, so each array needs
        /// at least as many entries as that version has levels.
        /// </summary>
        private string[] LevelNames1 = new[]{ "\nBeginner", "\nNinja", "\nImpossible" };
        private string[] LevelNames2 = new[] { "\nInitiation", "\nSapling", "\nObama", "\nGauntlet", "\nWarrior", "\nLevel 6",
            "\nLevel 7", "\nLevel 8", "\nLevel 9", "\nLevel 10", "\nLevel 11", "\nLevel 12" };
        /// <summary>
        /// Stays 0 until the first OnUpdate has started the opening timelines, then becomes 1;
        /// input is ignored while it is 0.
        /// </summary>
        private int Mode;

        private ZenreZo.Utility.TimeStruct[] BestTimes;
        #endregion

        #region Methods

        public LevelSelectScreen() : base("LevelSelect")
        {
            // Remove the player if we sign them out.
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;

            // Must run before the widgets are built, because the grid reads both BestTimes and the
            // Locked flags this call updates.
            GetBestTimes();

            // Render pass 0 - Background
            var _back = new UI.WidgetGraphic
            {
                Size = new Vector3(_UI.SX, _UI.SY, 0),
            };
            _back.AddTexture("null", 0f, 0f, 1f, 1f);
            _back.ColorBase = Color.Black;

            Add(_back);

            // The "start" timeline carries an alpha effect of -1 on this black cover, fading it
            // out as the screen starts.
            var _fadeIn = new UI.Timeline("start", true, 0f, 0.25f);
            _fadeIn.AddEffect(new UI.TimelineEffect_Alpha(0f, -1f));
            _back.AddTimeline(_fadeIn);

            // Background textures
            var rand = new System.Random();

            // Full-screen level-art backdrop, gray-scaled and dimmed. It starts at Alpha 0 and
            // only appears through its "selected" timeline, which UpdateBackground triggers.
            var back1 = new UI.WidgetGraphic
                            {
                                RenderPass = 2,
                                Position = new Vector3(_UI.SXM, _UI.SYM, 0f),
                                Size = new Vector3(_UI.SX, _UI.SY, 0),
                                Align = UI.E_Align.Center,
                                ColorBase = Color.Yellow,
                                Intensity = 0.25f,
                                Alpha = 0f,
                                RenderState =
                                    {
                                        Effect = UI.RenderState.EffectParameters.Grayscale
                                    }
                            };

            back1.AddTexture("null", 0f, 0f, 1f, 1f);

            Add(back1);

            var _backFadeIn = new UI.Timeline("selected", false, 0f, 0.25f);
            _backFadeIn.AddEffect(new UI.TimelineEffect_Alpha(0f, 1f));
            back1.AddTimeline(_backFadeIn);

            // The second backdrop is a copy of the first so UpdateBackground can alternate between
            // the two.
            var back2 = (UI.WidgetGraphic)back1.Copy();

            Add(back2);

            Backgrounds[0] = back1;
            Backgrounds[1] = back2;

            Menu = new UI.WidgetMenuScroll();
            Menu.RenderPass = 1;
            Menu.Speed = 5;
            Menu.Padding = 10;
            Add(Menu);

            // Only one world node is built (i = 0), so CurrentSelectionWorld must be 0 whenever it
            // indexes MenuNodes or LevelNodes.
            for (int i = 0; i < 1; i++)
            {
                LevelNodes[i] = new System.Collections.Generic.List<UI.WidgetBase>();

                var node = new UI.WidgetMenuNode(i);
                node.RenderPass = 1;
                // A 40 × 22.5 node has a 16:9 aspect, and the level grid below divides this area
                // into cells.
                node.Size = new Vector3(40, 22.5f, 0);
                node.Align = UI.E_Align.Center;
                node.Alpha = 0.5f;
                node.Parent(Menu);

                Add(node);

                var _nodeFadeIn = new UI.Timeline("selected", false, 0f, 0.25f);
                _nodeFadeIn.AddEffect(new UI.TimelineEffect_Alpha(0f, 0.5f));
                node.AddTimeline(_nodeFadeIn);

                MenuNodes[i] = node;

                // red selection box
                var sel = new UI.WidgetGraphic();
                sel.RenderPass = 1;
                sel.Size = new Vector3(node.Size.X + 1, node.Size.Y + 1, 0);
                sel.Align = UI.E_Align.Center;
                sel.AddTexture("null", 0f, 0f, 1f, 1f);
                sel.Parent(node);
                sel.ParentAttach = UI.E_Align.Center;
                sel.ColorBase = Color.Red;
                sel.Intensity = 0.5f;
                sel.Alpha = 0;

                var _selPulse = new UI.Timeline("selected", false, 0f, 0.5f, UI.E_TimerType.Loop);
                _selPulse.AddEffect(new UI.TimelineEffect_Alpha(0f, 1f, UI.E_LerpType.Sin));

                // render widgets
                int cols = 1;
                // Up to six levels sit in one horizontal strip; more than six wrap into two strips
                // of six. Here rows counts cells across (X) and cols counts strips (Y). For
                // example, 12 levels give rows = 6 and cols = 2, while 3 levels give rows = 3 and
                // cols = 1.
                if (LevelManager.Instance.Size() > 6) cols = 2;

                int rows = LevelManager.Instance.Size();
                if (LevelManager.Instance.Size() > 6) rows = 6;

                int cellIndex = 0;

                // Cells split the node evenly: for rows = 6 and cols = 2, each cell is 40/6 ≈ 6.67
                // wide and 22.5/2 = 11.25 tall.
                var cellSize = new Vector3(node.Size.X / rows, node.Size.Y / cols, 0);

                for (int col = 0; col < cols; col++)
                {
                    for (int row = 0; row < rows; row++)
                    {
                        // Skips grid slots past the last level. For example, with 8 levels the
                        // 12-slot 6 × 2 grid leaves four empty, and cellIndex is not advanced for
                        // them.
                        if (cellIndex > LevelManager.Instance.Size() - 1) continue;

                        // world level thingy
                        var level = new UI.WidgetGraphic();
                        level.RenderPass = 1;
                        level.Layer = 2;
                        level.Size = cellSize;
                        // TLX/TLY are the center of the top-left cell: the node's left edge plus
                        // half a cell, and its top edge minus half a cell, with Y increasing
                        // upward.
                        var TLX = node.Position.X - node.Size.X / 2 + 0.5f * level.Size.X;
                        var TLY = node.Position.Y + node.Size.Y / 2 - 0.5f * level.Size.Y;
                        // num equals cellIndex here, since both follow the same visiting order and
                        // skipped slots only come after the last level.
                        var num = col*rows + row;
                        level.Position = new Vector3(TLX + level.Size.X * row, TLY - level.Size.Y * col, 0);
                        level.Align = UI.E_Align.Center;
                        // Takes the centered 1/rows × 1/cols region of the level texture so each
                        // thumbnail shows a slice from the middle. For rows = 6, the horizontal
                        // window starts at 0.5 − 0.5/6 ≈ 0.417 and is 1/6 wide.
                        level.AddTexture(LoadingScreen.GetLevelTextureName(num), 0.5f - (0.5f / rows), 0.5f - (0.5f / cols), 1.0f / rows, 1.0f / cols);
                        level.Parent(node);
                        level.ParentAttach = UI.E_Align.Center;
                        level.ColorBase = Color.White;
				
				// Level 0 is never grayed out; any other level still flagged locked is drawn in
				// grayscale and dimmed.
				if (cellIndex != 0)
				{
					if(Locked[cellIndex]==1)
					{
						level.RenderState.Effect = UI.RenderState.EffectParameters.Grayscale;
						level.Intensity = 0.7f;
					}
				}

                        // end position for scale
                        var offsetX = 1.5f;
                        var offsetY = 1.5f;
                        // end is the displacement from the packed grid to a spread layout with a
                        // 1.5 gap between cells. It reduces to X = 1.5 × (row − (rows − 1)/2) and
                        // Y = −1.5 × (col − (cols − 1)/2). With rows = 6, row 0 moves −3.75 and
                        // row 5 moves +3.75; with cols = 2, col 0 moves up 0.75 and col 1 down
                        // 0.75.
                        var end = new Vector3((TLX - (offsetX * (rows - 1)) / 2 + ((level.Size.X + offsetX) * row)) - level.Position.X, (TLY + (offsetY * (cols - 1)) / 2 - ((level.Size.Y + offsetY) * col)) - level.Position.Y, 0);
                        // offset is half the spread strip's width, and rot scales end.X against it
                        // up to ±135 with the sign flipped, so cells on either side of center turn
                        // opposite ways. With 12 levels, offset = (40 + 7.5)/2 = 23.75, and row 0
                        // gets rot = −3.75/23.75 × −135 ≈ 21.3°.
                        var offset = ((rows * level.Size.X) + ((rows - 1) * offsetX)) / 2;
                        var rot = ((end.X / offset) * -135);
                        // The depth offset grows with the turn angle: for the 21.3° case it is
                        // 6.67 × tan(21.3°) ≈ 2.6. The center cell of an odd-length strip gets 0,
                        // so the strip curves in Z toward its ends.
                        end.Z = level.Size.X * (float)System.Math.Tan(MathHelper.ToRadians(System.Math.Abs(rot))) * 1f;

                        // While "select_world" runs, these effects move the thumbnail by end, turn
                        // it by rot around Y with sine easing, and raise its alpha.
                        var _levelSpread = new UI.Timeline("select_world", false, 0f, 0.5f);
                        _levelSpread.AddEffect(new UI.TimelineEffect_PositionX(0f, end.X, UI.E_LerpType.Sin));
                        _levelSpread.AddEffect(new UI.TimelineEffect_PositionY(0f, end.Y, UI.E_LerpType.Sin));
                        _levelSpread.AddEffect(new UI.TimelineEffect_PositionZ(0f, end.Z, UI.E_LerpType.Sin));
                        _levelSpread.AddEffect(new UI.TimelineEffect_Alpha(0f, 1f));
                        _levelSpread.AddEffect(new UI.TimelineEffect_RotationY(0f, rot, UI.E_LerpType.Sin));
                        level.AddTimeline(_levelSpread);

                        var _levelFadeIn = new UI.Timeline("select_world", false, 0f, 0.25f);
                        _levelFadeIn.AddEffect(new UI.TimelineEffect_Alpha(0f, 1f));
                        level.AddTimeline(_levelFadeIn);

                        // red selection box
                        var curSel = new UI.WidgetGraphic();
                        curSel.RenderPass = 1;
                        // Red box one unit larger than the thumbnail. It starts transparent with
                        // its Draw flag cleared, and its looping "select_level" pulse shares the
                        // timeline name that OnProcessInput toggles on the thumbnails.
                        curSel.Size = new Vector3(level.Size.X + 1, level.Size.Y + 1, 0);
                        curSel.Align = UI.E_Align.Center;
                        curSel.AddTexture("null", 0f, 0f, 1f, 1f);
                        curSel.Parent(level);
                        curSel.ParentAttach = UI.E_Align.Center;
                        curSel.ColorBase = Color.Red;
                        curSel.Intensity = 0.5f;
                        curSel.Alpha = 0;
                        curSel.FlagClear(UI.E_WidgetFlag.Draw);

                        Add(curSel);

                        var _selLevel = new UI.Timeline("select_level", false, 0f, 0.5f, UI.E_TimerType.Loop);
                        _selLevel.AddEffect(new UI.TimelineEffect_Alpha(0f, 1f, UI.E_LerpType.Sin));
                        curSel.AddTimeline(_selLevel);

                        // drop shadow
                        var levelShadow = (UI.WidgetGraphic)level.Copy();
                        levelShadow.Size += new Vector3(0.25f, 0.25f, 0);
                        levelShadow.ColorBase = Color.Black;
                        levelShadow.Alpha = 0;
                        levelShadow.Parent(node);
                        levelShadow.Layer = 1;

                        Add(levelShadow);

                        var _dropShadow = new UI.Timeline("select_world", false, 0f, 0.5f);
                        _dropShadow.AddEffect(new UI.TimelineEffect_Alpha(0f, 1f, UI.E_LerpType.Sin));
                        levelShadow.AddTimeline(_dropShadow);

                        Add(level);

                var best = new UI.WidgetText();
                best.RenderPass = 1;
                best.Layer = 4;
                // Text is 3.0 high when there are fewer than four levels and 1.5 otherwise,
                // matching the smaller cells of larger grids.
                best.Size = (LevelManager.Instance.Size() < 4) ? new Vector3(0, 3.0f, 0) : new Vector3(0, 1.5f, 0);
                best.Align = UI.E_Align.Center;
                best.FontStyleName = "Default3dDS";
                best.String = "";
                best.Parent(level);
                best.ColorBase = Color.Yellow;
						best.ParentAttach = UI.E_Align.Center;
                best.Alpha = 0;
                // A zero time means no recorded best. The label is added only when there is a
                // score or the level is locked, so an open, unplayed level shows no label.
                var hasScore = !BestTimes[cellIndex].IsZero();
			if (hasScore)
			{
				if(BestTimes[cellIndex].IsLessThan(PracticeTime))
				{
					best.String = BestTimes[cellIndex].ToString();
				}
				else
				{
					best.ColorBase = Color.Orange;
					best.String = "WEAK";
				}
                Add(best);
			}
			else if (cellIndex != 0 && Locked[cellIndex]==1)
			{
				// In trial mode the lock label asks the player to purchase; in that mode
				// GetBestTimes leaves every level except 0 locked.
				best.String = Guide.IsTrialMode ? "PURCHASE\nTO\nPLAY" : "LOCKED";
				best.ColorBase = Color.Red; 
				Add(best);
			}

                var _bestTime = new UI.Timeline("select_world", false, 0f, 0.5f);
                _bestTime.AddEffect(new UI.TimelineEffect_Alpha(0f, 1f, UI.E_LerpType.Sin));
			// Uses the same condition as the Add calls above, so only labels that were added get
			// the fade-in.
			if(hasScore || (cellIndex != 0 && Locked[cellIndex] == 1))
				best.AddTimeline(_bestTime);

                var levelName = "";

                // Versions other than the two listed leave the name empty.
                if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
                    levelName = LevelNames1[cellIndex];
                else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
                    levelName = LevelNames2[cellIndex];

                var extraText = new UI.WidgetText();
                extraText.RenderPass = 1;
                extraText.Layer = 4;
                extraText.Size = (LevelManager.Instance.Size() < 4) ? new Vector3(0, 3.0f, 0) : new Vector3(0, 1.5f, 0);
                extraText.Align = UI.E_Align.Center;
                extraText.FontStyleName = "Default3dDS";
                extraText.String = levelName;
                extraText.Parent(level);
                extraText.ColorBase = Color.White;
                extraText.ParentAttach = UI.E_Align.Bottom;

                Add(extraText);

                       // Only the thumbnail is stored here. OnProcessInput indexes this list by
                       // CurrentSelectionLevel, so the list order must match cellIndex.
                       LevelNodes[i].Add(level);
                        cellIndex++;
                    }
                }

                var _text = new UI.WidgetText();
                _text.RenderPass = 1;
                _text.Layer = 4;
                // Placed 0.5 below and bottom-aligned on sel's top edge; the copy below mirrors it
                // onto sel's bottom edge.
                _text.Position = new Vector3(0, -0.5f, 0);
                _text.Size = new Vector3(0, 2.5f, 0);
                _text.Align = UI.E_Align.Bottom;
                _text.FontStyleName = "Default3dDS";
                
                if (LevelManager.Instance.IsPracticeMode)
                {
                    _text.String = "PRACTICE MODE\nChoose Your Level";
                }
                else
                {
                    _text.String = "TRIALS MODE\nChoose Your Level";
                }
                
                _text.Parent(sel);
                _text.ParentAttach = UI.E_Align.Top;
                _text.ColorBase = Color.LightGray;
                _text.FlagClear(UI.E_WidgetFlag.Render);
                _text.FlagClear(UI.E_WidgetFlag.Draw);

                Add(_text);

   var  _text2 = (UI.WidgetText)_text.Copy();
                // Negating Y turns the -0.5 offset into +0.5, mirroring the header's placement on
                // the other side of sel.
                _text2.Position.Y *= -1;
                _text2.Align = UI.E_Align.Top;
                _text2.Parent(sel);
                _text2.ParentAttach = UI.E_Align.Bottom;

                int TotalOpen = 0;

                for (int x = 0; x < LevelNodes[i].Count; x++)
                    if (LevelNodes[i][x].RenderState.Effect == UI.RenderState.EffectParameters.None)
                        TotalOpen++;

                _text2.String = "Press A to Select";

                Add(_text2);

                // On "select_world" the header rises by 2 and the prompt drops by 2, opening space
                // around the spread grid.
                var _textRise = new UI.Timeline("select_world", false, 0f, 0.5f);
                _textRise.AddEffect(new UI.TimelineEffect_PositionY(0f, 2f, UI.E_LerpType.Sin));
                _text.AddTimeline(_textRise);

                var _text2Drop = new UI.Timeline("select_world", false, 0f, 0.5f);
                _text2Drop.AddEffect(new UI.TimelineEffect_PositionY(0f, -2f, UI.E_LerpType.Sin));
                _text2.AddTimeline(_text2Drop);
            }

            // -1 means nothing has been chosen yet. The first OnUpdate overwrites
            // CurrentSelectionWorld from the menu, and UpdateBackground treats CurrentBackground =
            // -1 as its first call.
            CurrentSelectionWorld = -1;
            CurrentSelectionLevel = 0;
            CurrentBackground = -1;

            Mode = 0;
        }

        protected override void OnInit()
        {
            SetScreenTimers(0.25f, 0.25f);
        }

        protected override void OnEnd()
        {
            // Detaches the handler subscribed in the constructor; otherwise the static SignedOut
            // event would keep referencing this screen after it ends.
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
        }

        protected override void OnStartLoop(float frameTime)
        {
            // Runs the same per-frame logic in this phase, so the Mode 0 → 1 switch and the
            // sign-out check happen here too.
            OnUpdate(frameTime);
        }

        bool playerSignedOut = false;
        void SignedInGamer_SignedOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            // If the player signs out and we were using them, we need to change to the start screen.
            Player player = e.Gamer.Tag as Player;
            // Gamers without a Player object in Tag are ignored.
            if (player == null) return;

            // Only the active player's sign-out matters. The handler just sets a flag, and
            // OnUpdate switches to StartScreen on its next run.
            if (player.Gamer.Gamertag == Game1.Instance.ActivePlayer.Gamer.Gamertag)
            {
                playerSignedOut = true;
            }
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);

            // Reads the scroll menu's current value every frame; it becomes the world index used
            // by the Mode 0 step below and by OnProcessInput.
            int cur = Menu.GetByValue();

            if (!(CurrentSelectionWorld == cur))
            {
                CurrentSelectionWorld = cur;
            }

            // Runs once: it deselects the scroll menu, starts the spread on the world node, and
            // starts the pulse on the current level. CurrentSelectionWorld must index a built node
            // by this point.
            if (Mode == 0)
            {
                Mode = 1;
                Menu.Selected(false);
                MenuNodes[CurrentSelectionWorld].TimelineActive("select_world", true, true);
                LevelNodes[CurrentSelectionWorld][CurrentSelectionLevel].TimelineActive("select_level", true, true);
            }

            if (playerSignedOut)
            {
                _UI.Screen.SetNextScreen(new StartScreen());
            }

        }

        /// <summary>
        /// The first call (CurrentBackground = -1) picks layer 0; later calls deselect the shown
        /// layer and move to the other, e.g. 0 → 1 → 0. Either way, the now-current layer gets the
        /// world's texture and is selected, so the two layers alternate.
        /// </summary>
        private void UpdateBackground()
        {
            if (CurrentBackground == -1)
            {
                CurrentBackground = 0;
                Backgrounds[CurrentBackground].ChangeTexture(0, LoadingScreen.GetLevelTextureName(CurrentSelectionWorld), 0f, 0f, 1f, 1f);
                Backgrounds[CurrentBackground].Selected(true, false, true);
            }
            else
            {
                Backgrounds[CurrentBackground].Selected(false, false, true);
                CurrentBackground = (CurrentBackground + 1) % 2;
            }

            Backgrounds[CurrentBackground].ChangeTexture(0, LoadingScreen.GetLevelTextureName(CurrentSelectionWorld), 0f, 0f, 1f, 1f);
            Backgrounds[CurrentBackground].Selected(true, false, true);
        }

        private void GetBestTimes()
        {
            // Twelve slots, one per SavedData field. With no active player the method returns
            // here, leaving every Locked flag as initialized.
            BestTimes = new Utility.TimeStruct[12];

            if (Game1.Instance.ActivePlayer == null) return;

            BestTimes[0] = Game1.Instance.ActivePlayer.SavedData.Level1;
            BestTimes[1] = Game1.Instance.ActivePlayer.SavedData.Level2;
            BestTimes[2] = Game1.Instance.ActivePlayer.SavedData.Level3;
            BestTimes[3] = Game1.Instance.ActivePlayer.SavedData.Level4;
            BestTimes[4] = Game1.Instance.ActivePlayer.SavedData.Level5;
            BestTimes[5] = Game1.Instance.ActivePlayer.SavedData.Level6;
            BestTimes[6] = Game1.Instance.ActivePlayer.SavedData.Level7;
            BestTimes[7] = Game1.Instance.ActivePlayer.SavedData.Level8;
            BestTimes[8] = Game1.Instance.ActivePlayer.SavedData.Level9;
            BestTimes[9] = Game1.Instance.ActivePlayer.SavedData.Level10;
            BestTimes[10] = Game1.Instance.ActivePlayer.SavedData.Level11;
            BestTimes[11] = Game1.Instance.ActivePlayer.SavedData.Level12;

            // Trial mode keeps the initial flags, so only level 0 stays open.
            if (Guide.IsTrialMode) return;

            // Counts levels with a nonzero best (tenths ignored), then opens that many levels
            // after level 0. This is a count, not a highest index: bests on levels 0 and 1 give 2
            // and unlock levels 1 and 2. The i + 1 check stops at the last level.
            int highestLevel = 0;
            for (int i = 0; i < LevelManager.Instance.Size(); i++)
            {
                if (BestTimes[i].Hours != 0 || BestTimes[i].Minutes != 0 || BestTimes[i].Seconds != 0)
                {
                    highestLevel++;
                }
            }

            for (int i = 0; i < highestLevel; i++)
            {
                if(i+1 < LevelManager.Instance.Size()) Locked[i + 1] = 0;
            }
        }

        protected override void OnProcessInput(Input input)
        {
            if (Mode == 1) // only allow user input during mode 1.
            {
                // Auto-repeat lets a held direction keep stepping after the UI delay, at the UI
                // repeat rate.
                var repeat = _UI.AutoRepeatDelay;
                var rate = _UI.AutoRepeatRepeat;

                var pre = CurrentSelectionLevel;

                if (input.ButtonJustPressed(Input.Button.A))
                {
                    // Locked is indexed by level number, and level 0 is never set to 1, so it can
                    // always be entered.
                    if (Locked[CurrentSelectionLevel] != 1)
                    {
                        AudioController.PlayClip("MenuSwitch");

                        // Unloads the current level before queuing the chosen one, then passes the
                        // same index to LoadingScreen.
                        LevelManager.Instance.UnloadLevel();
                        LevelManager.Instance.QueLevel(CurrentSelectionLevel);
                        _UI.Screen.SetNextScreen(new LoadingScreen(CurrentSelectionLevel));
                    }
                    else
                    {
                        // For a locked level, ShowPurchase decides between two outcomes: open the
                        // marketplace for the active player and return to StartScreen, or just
                        // play the locked sound.
                        if (Game1.Instance.ShowPurchase())
                        {
                            Guide.ShowMarketplace(Game1.Instance.ActivePlayer.Index);
                            _UI.Screen.SetNextScreen(new StartScreen());
                        }
                        else
                        {
                            AudioController.PlayClip("MenuLocked");
                        }
                    }
                }
                else if (input.ButtonAutoRepeat(Input.Button.Left, repeat, rate))
                {
                    if (CurrentSelectionLevel != 0)
                    {
                        CurrentSelectionLevel--;
                        AudioController.PlayClip("MenuClick");
                    }
                    else
                    {
                        AudioController.PlayClip("MenuError");
                    }
                }
                else if (input.ButtonAutoRepeat(Input.Button.Right, repeat, rate))
                {
                    // Left and Right step through levels in cellIndex order, running from the end
                    // of one strip to the start of the next. Both ends play an error sound instead
                    // of wrapping.
                    if (CurrentSelectionLevel != LevelManager.Instance.Size() - 1)
                    {
                        CurrentSelectionLevel++;
                        AudioController.PlayClip("MenuClick");
                    }
                    else
                    {
                        AudioController.PlayClip("MenuError");
                    }
                }
                else if (input.ButtonAutoRepeat(Input.Button.Up, repeat, rate) || input.ButtonAutoRepeat(Input.Button.Down, repeat, rate))
                {
                    // Up and Down only apply to the two-strip layout (more than six levels) and
                    // jump by a strip of six. Up moves indexes 0–5 to 6–11, and Down moves 6–11
                    // back to 0–5.
                    if (LevelManager.Instance.Size() <= 6)
                    {
                        AudioController.PlayClip("MenuError");
                    }
                    else
                    {
                        if (input.ButtonAutoRepeat(Input.Button.Up, repeat, rate))
                        {
                            if (CurrentSelectionLevel >= 6)
                            {
                                AudioController.PlayClip("MenuError");
                            }
                            else
                            {
                                // With fewer than twelve levels the second strip is short. For
                                // example, with 8 levels, Up from 3 would reach 9, so nothing
                                // happens and no sound plays.
                                if (CurrentSelectionLevel + 6 < LevelManager.Instance.Size())
                                {
                                    CurrentSelectionLevel += 6;
                                    AudioController.PlayClip("MenuClick");
                                }
                            }
                        }
                        else if (input.ButtonAutoRepeat(Input.Button.Down, repeat, rate))
                        {
                            if (CurrentSelectionLevel < 6)
                            {
                                AudioController.PlayClip("MenuError");
                            }
                            else
                            {
                                CurrentSelectionLevel -= 6;
                                AudioController.PlayClip("MenuClick");
                            }
                        }
                    }
                }
                else if (input.ButtonJustPressed(Input.Button.B))
                {
                    AudioController.PlayClip("MenuSwitch2");
                    _UI.Screen.SetNextScreen(new MainMenuScreen());
                }

                // A changed selection moves the looping "select_level" pulse: it stops on the
                // previous thumbnail and starts on the new one in the current world's list.
                if (!(pre == CurrentSelectionLevel))
                {
                    LevelNodes[CurrentSelectionWorld][pre].TimelineActive("select_level", false, true);
                    LevelNodes[CurrentSelectionWorld][CurrentSelectionLevel].TimelineActive("select_level", true, true);
                }
            }
        }
        #endregion
    }
}
