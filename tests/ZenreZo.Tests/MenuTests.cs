/*
 * Drives the menus from the title onward with simulated key presses through GameHarness, and
 * checks the screens, settings and save files behind each one. Each test starts by calling
 * ToMainMenu or ToTitle, so it does not depend on the screen the previous test left open. Tests
 * that change the player's save, the trial flag, volumes, layout or the cheat code put them back
 * in finally blocks, because every test shares one game and one signed-in profile. Choose, ToRow
 * and Step move a menu's focus one row at a time, holding a key until the focus moves. Private
 * state is read through Field<T>, which also searches base types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PlayerIndex = Microsoft.Xna.Framework.PlayerIndex;
using GameTime = Microsoft.Xna.Framework.GameTime;
using XnaGame = Microsoft.Xna.Framework.Game;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using ZenreZo.Screens;
using ZenreZo.Utility;
using static ZenreZo.Tests.GameHarness;

namespace ZenreZo.Tests
{
    /// <summary>
    /// The menu jobs from the start of the program: title, sign-in, avatars and cheats, main menu,
    /// level select, options, credits and sign-out, with the saves behind them.
    /// </summary>
    public class MenuTests
    {
        #region Jobs

        [Fact]
        public void SplashGivesWayToTitleWithAvatarsAndMenuSong()
        {
            // Starting from the main menu means a profile is signed in before the splash appears.
            var game = ToMainMenu();
            // UnloadToScreen replaces whatever is on the stack with a new splash screen.
            UI._UI.Screen.UnloadToScreen(new SplashScreen());
            // Waiting for the splash first makes sure the StartScreen found next is the one the
            // splash leads to.
            WaitForScreen<SplashScreen>();
            var title = WaitForScreen<StartScreen>(400);

            Assert.Contains(title.Widgets, w => w is UI.WidgetText && ((UI.WidgetText)w).String == "PRESS START BUTTON");
            // The title's avatar screen keeps one MenuAvatar per avatar description.
            var avatars = Field<Dictionary<AvatarDescription, MenuAvatar>>(Field<AvatarMenuScreen>(title, "avatar"), "avatars");
            // The signed-in player's avatar is among those shown on the title.
            Assert.Contains(game.ConnectedPlayers[0].Description, avatars.Keys);
            // The content manager's private dictionary of loaded assets, keyed by asset name,
            // shows that the menu song was loaded.
            Assert.Contains("Sounds/Ninja Theme V.2", Field<Dictionary<string, object>>(game.Content, "loadedAssets").Keys);
        }

        [Fact]
        public void SignInThenStartMakesActivePlayerAndItsSaveGoesToAFileAndBack()
        {
            var game = ToTitle();
            // Signing out leaves the first pad with no profile.
            SignedInGamer.SignOut(PlayerIndex.One);
            Assert.Null(game.ConnectedPlayers[0]);

            // Start with no profile on the pad opens the sign-in guide; the next Start chooses it.
            Press(Keys.Enter);
            // The sign-in guide finishes over several frames, so the test waits for the pad's
            // player to appear.
            RunUntil(() => game.ConnectedPlayers[0] != null);
            Player player = game.ConnectedPlayers[0];
            Assert.True(player.Description.IsValid);
            // The signed-in gamer's Tag holds the Player made for it.
            Assert.Same(player, Gamer.SignedInGamers[PlayerIndex.One].Tag);
            Press(Keys.Enter);
            WaitForScreen<MainMenuScreen>();
            Assert.Same(player, game.ActivePlayer);
            // Saving is only possible once SaveManager reports ReadyToSave.
            RunUntil(() => SaveManager.CurrentSavingState == SaveManager.SavingState.ReadyToSave);

            var saved = player.SavedData;
            try
            {
                var time = new TimeStruct { Hours = 7, Minutes = 6, Seconds = 5, TensOfSeconds = 4 };
                // Index 2 is stored in Level3, so level indexes start at 0.
                player.UpdateLevelTime(2, time);
                // The file already exists right after the call, so recording a time writes the
                // save at once.
                Assert.True(File.Exists(SaveFile(player)));
                // Reading the file into a fresh Player shows that the time survives a restart.
                var reloaded = Reload(player);
                Assert.Equal(time.ToString(), reloaded.SavedData.Level3.ToString());
            }
            finally
            {
                // Puts back the save this player had before the test.
                Restore(player, saved);
            }
        }

        [Fact]
        public void TitleAvatarTakesPosesAndTurnsFromThePad()
        {
            var game = ToTitle();
            // The MenuAvatar of the signed-in player, taken from the title's avatar screen.
            var avatar = Field<Dictionary<AvatarDescription, MenuAvatar>>(Field<AvatarMenuScreen>(TopScreen, "avatar"), "avatars")[game.ConnectedPlayers[0].Description];

            // Holding A should start a front flip and holding X a forward roll; each is given at
            // most 60 frames.
            KeyDown(Keys.A);
            RunUntil(() => Field<AnimationType>(avatar, "currentAnimation") == AnimationType.FrontFlip, 60);
            KeyUp(Keys.A);
            KeyDown(Keys.X);
            RunUntil(() => Field<AnimationType>(avatar, "currentAnimation") == AnimationType.RollForward, 60);
            KeyUp(Keys.X);
            var rotation = avatar.Rotation;
            // Holding Right turns the avatar.
            KeyDown(Keys.Right);
            RunUntil(() => avatar.Rotation != rotation, 60);
            KeyUp(Keys.Right);
            // Runs a few frames after the release so the key-up reaches the pad before the next
            // test.
            Frames(4);
        }

        [Fact]
        public void CheatCodeOnTheTitleGivesTheActivePlayerTheDatabaseAvatar()
        {
            var game = ToTitle();
            Player player = game.ConnectedPlayers[0];
            var description = player.Description;
            try
            {
                // Each Press holds the key for 4 frames and then lets it go for 4, so the sequence
                // is entered one key at a time.
                foreach (var key in new[] { Keys.Up, Keys.Up, Keys.Down, Keys.Down, Keys.Left, Keys.Right, Keys.Left, Keys.Right, Keys.B, Keys.A })
                    Press(key);
                RunUntil(() => game.CurrentCheatCode == CheatCodeController.CheatCodeLookup.Blake, 60);
                // The player's avatar description now matches the one the avatar database gives
                // for the cheat.
                Assert.Equal(new AvatarDatabase().LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Blake).Description, player.Description.Description);
            }
            finally
            {
                // Puts back the player's own avatar and clears the cheat code, because later tests
                // share this player.
                player.Description = description;
                game.CurrentCheatCode = CheatCodeController.CheatCodeLookup.None;
            }
        }

        [Fact]
        public void MainMenuOpensEachScreenAndBGoesBackToTitle()
        {
            ToMainMenu();
            // TRIALS and PRACTICE both open the level select and differ only in the practice flag.
            // B goes back to the main menu each time.
            Choose("TRIALS");
            WaitForScreen<LevelSelectScreen>();
            Assert.False(LevelManager.Instance.IsPracticeMode);
            Press(Keys.B);
            Choose("PRACTICE");
            WaitForScreen<LevelSelectScreen>();
            Assert.True(LevelManager.Instance.IsPracticeMode);
            Press(Keys.B);
            Choose("OPTIONS");
            WaitForScreen<OptionsScreen>();
            Press(Keys.B);
            Choose("CREDITS");
            WaitForScreen<CreditsScreen>();
            Press(Keys.B);
            WaitForScreen<MainMenuScreen>();
            // B on the main menu leads back to the title.
            Press(Keys.B);
            WaitForScreen<StartScreen>();
        }

        [Fact]
        public void BuyNowInTheTrialOpensNoStoreAndGoesBackToTitle()
        {
            ToMainMenu();
            // In the trial, no store is shown and BUY NOW ends on the title.
            Choose("BUY NOW!");
            WaitForScreen<StartScreen>();
            Assert.True(Guide.IsTrialMode);
        }

        [Fact]
        public void QuitAsksFirstBCancelsAndAConfirmsTheExit()
        {
            var game = ToMainMenu();
            Choose("QUIT");
            WaitForScreen<PopupScreen>();
            Press(Keys.B);
            WaitForScreen<MainMenuScreen>();
            // The popup has been taken off the stack, not just covered by another screen.
            Assert.DoesNotContain(GameHarness.Screens, s => s is PopupScreen);

            Choose("QUIT");
            WaitForScreen<PopupScreen>();
            // Game.Exit would end the shared test game: catch the request and take it back.
            var shouldExit = typeof(XnaGame).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            // A is held while Update runs on its own, without RunOneFrame, so an exit the game
            // asks for only sets _shouldExit and is never carried out.
            KeyDown(Keys.A);
            bool requested = false;
            // Up to 20 updates, each after pumping SDL so that the key reaches the game, stopping
            // as soon as the exit is requested.
            for (int i = 0; i < 20 && !requested; i++)
            {
                PumpOnly();
                Update(game);
                requested = (bool)shouldExit.GetValue(game);
            }
            // Both private flags are set back so the following frames run and draw as usual.
            shouldExit.SetValue(game, false);
            typeof(XnaGame).GetField("_suppressDraw", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, false);
            KeyUp(Keys.A);
            // Checked only after A is let go, so a failure here does not leave the key held.
            Assert.True(requested);
            WaitForScreen<MainMenuScreen>();
        }

        [Fact]
        public void LevelSelectOpensLevelZeroAndShowsTrialLabelsAndBestTimes()
        {
            var game = ToMainMenu();
            Player player = game.ActivePlayer;
            var saved = player.SavedData;
            try
            {
                // An empty save, so no level has a time.
                Restore(player, new SaveManager.SaveGameData());
                Choose("TRIALS");
                var screen = WaitForScreen<LevelSelectScreen>();
                // In Locked, 0 means open and 1 locked. In the trial only the first level is open.
                Assert.Equal(new[] { 0, 1, 1, 1, 1 }, Field<int[]>(screen, "Locked").Take(5));
                // Each of the four locked levels shows the purchase label.
                Assert.Equal(4, Texts(screen).Count(t => t == "PURCHASE\nTO\nPLAY"));
                // A locked level in the trial leads to the store (none here) and the title.
                KeyDown(Keys.Right);
                // Right is held until the selection reaches level 1, and is let go only then.
                RunUntil(() => Field<int>(screen, "CurrentSelectionLevel") == 1);
                KeyUp(Keys.Right);
                Frames(4);
                Press(Keys.A);
                // A on a locked level in the trial ends on the title, because there is no store to
                // show.
                WaitForScreen<StartScreen>();

                var time = new TimeStruct { Minutes = 1, Seconds = 2, TensOfSeconds = 3 };
                // Records a time for level 0. ToMainMenu then presses Start to go from the title
                // to the main menu.
                player.UpdateLevelTime(0, time);
                ToMainMenu();
                Choose("PRACTICE");
                screen = WaitForScreen<LevelSelectScreen>();
                // The recorded time is shown on the practice level select.
                Assert.Contains(time.ToString(), Texts(screen));
                // Practice still shows the purchase label on the four locked levels while in the
                // trial.
                Assert.Equal(4, Texts(screen).Count(t => t == "PURCHASE\nTO\nPLAY"));
                Press(Keys.B);

                // Bought, a recorded time opens the next level.
                TrialMode.SetValue(null, false);
                // With the trial flag cleared by reflection, the time recorded on level 0 opens
                // level 1. The remaining three levels show LOCKED instead of the purchase label.
                Choose("TRIALS");
                screen = WaitForScreen<LevelSelectScreen>();
                Assert.Equal(new[] { 0, 0, 1, 1, 1 }, Field<int[]>(screen, "Locked").Take(5));
                Assert.Equal(3, Texts(screen).Count(t => t == "LOCKED"));
                Press(Keys.B);
                WaitForScreen<MainMenuScreen>();
            }
            finally
            {
                // Puts back the trial flag the other tests rely on.
                TrialMode.SetValue(null, true);
                Restore(player, saved);
            }
        }

        [Fact]
        public void OptionsChangeVolumesLayoutsAndCameraAndComeBackAfterARestart()
        {
            var game = ToMainMenu();
            Player player = game.ActivePlayer;
            var saved = player.SavedData;
            // A looping clip, so that its sound effect instance still exists when its volume is
            // read.
            AudioController.PlayClip("Ocean", true);
            try
            {
                // Starting values: music 4 and effects 9.
                Restore(player, new SaveManager.SaveGameData { MusicLevel = 4, SFXLevel = 9 });
                Choose("OPTIONS");
                var options = WaitForScreen<OptionsScreen>();
                var menu = Field<CustomWidgetMenuScroll>(options, "menu");
                // Looks up each option row's switch by its private field name.
                Func<string, UI.WidgetMenuSwitch> row = name => Field<UI.WidgetMenuSwitch>(options, name);

                Step(Keys.Right, row("_musicSwitch"));
                // 4 plus one step gives 5, and MediaPlayer.Volume follows at 0.5, so each level is
                // a tenth of full volume.
                Assert.Equal(5, row("_musicSwitch").GetByValue());
                Assert.Equal(0.5f, MediaPlayer.Volume, 3);
                ToRow(menu, 1);
                for (int i = 0; i < 4; i++)
                    Step(Keys.Left, row("_sfxSwitch"));
                Assert.Equal(5, game.SfxVolume);
                Assert.Equal(0.5f, ClipVolume("Ocean"), 3);
                ToRow(menu, 2);
                // Each Right step selects the next layout. Only the chosen layout's controller
                // graphic is shown at alpha 1, and the others are at 0.
                foreach (int layout in new[] { 1, 2 })
                {
                    Step(Keys.Right, row("_layoutSwitch"));
                    Assert.Equal(layout, game.LayoutChoice);
                    Assert.Equal(Enumerable.Range(0, 3).Select(i => i == layout ? 1f : 0f),
                        new[] { "Controller1", "Controller2", "Controller3" }.Select(n => Field<UI.WidgetGraphic>(options, n).Alpha));
                }
                ToRow(menu, 3);
                Step(Keys.Right, row("_invertSwitch"));
                ToRow(menu, 4);
                Step(Keys.Right, row("_sensitivitySwitch"));
                // One step to the right gives a value one above CameraManualMoveSpeed.
                Assert.Equal(PlayerStatSheet.CameraManualMoveSpeed + 1, row("_sensitivitySwitch").GetByValue());
                ToRow(menu, 5);
                // Changing the dragon switch shows the dragon scroll.
                Step(Keys.Right, row("_dragonSwitch"));
                Assert.True(game.DragonScroll.isVisible);

                // Delete save data asks first; B keeps the file.
                ToRow(menu, 6);
                // Row 6 deletes the save. A opens a confirmation on a PauseScreen, and B cancels
                // it.
                Press(Keys.A);
                WaitForScreen<PauseScreen>();
                Press(Keys.B);
                WaitForScreen<OptionsScreen>();
                Press(Keys.B);
                WaitForScreen<MainMenuScreen>();
                // Leaving the options keeps layout 2 in the game.
                Assert.Equal(2, game.LayoutChoice);

                // A restart starts from the game's defaults; loading the save brings the settings back.
                game.LayoutChoice = 0;
                // Sets the game back to other values, so the Reload below has to bring the saved
                // settings back itself.
                game.MusicVolume = 4;
                game.SfxVolume = 9;
                // Loading the save also applies its settings to the game, as the checks that
                // follow show.
                var data = Reload(player).SavedData;
                Assert.Equal(new[] { 5, 5, 2 }, new[] { game.MusicVolume, game.SfxVolume, game.LayoutChoice });
                Assert.Equal(0.5f, MediaPlayer.Volume, 3);
                // The save file holds both volumes of 5, layout 2 and the raised camera
                // sensitivity.
                Assert.Equal(new[] { 5, 5, 2, PlayerStatSheet.CameraManualMoveSpeed + 1 }, new[] { data.MusicLevel, data.SFXLevel, data.ControllerLayout, data.CameraSensitivity });
                Assert.True(data.IsInverted);

                // Confirming the delete removes the file and the player's data.
                Choose("OPTIONS");
                // Comes back to the options to go through with the delete.
                options = WaitForScreen<OptionsScreen>();
                ToRow(Field<CustomWidgetMenuScroll>(options, "menu"), 6);
                Press(Keys.A);
                WaitForScreen<PauseScreen>();
                // This time A confirms the delete.
                Press(Keys.A);
                WaitForScreen<OptionsScreen>();
                Assert.False(File.Exists(SaveFile(player)));
                // The player's data is reset, so the music level reads 0.
                Assert.Equal(0, player.SavedData.MusicLevel);
            }
            finally
            {
                // Sets the shared game back: stops the clip, restores the starting layout and
                // volumes, sets the song volume to 0.4, hides the dragon scroll and restores the
                // save.
                AudioController.StopClip("Ocean");
                game.LayoutChoice = 0;
                game.MusicVolume = 4;
                game.SfxVolume = 9;
                AudioController.SongVolume(0.4f);
                game.DragonScroll.HideScroll();
                Restore(player, saved);
            }
        }

        [Fact]
        public void CreditsScrollFlipWithTheStickAndBGoesBackToMainMenu()
        {
            ToMainMenu();
            Choose("CREDITS");
            var credits = WaitForScreen<CreditsScreen>();
            // The credits screen holds 12 avatars.
            Assert.Equal(12, Field<System.Collections.IDictionary>(credits, "_avatars").Count);

            float y = Page.FirstPage.Position.Y;
            // The first page scrolls up on its own: the test waits until it has moved more than 5
            // units.
            RunUntil(() => Page.FirstPage.Position.Y < y - 5, 60);
            y = Page.FirstPage.Position.Y;
            Press(Keys.Down);
            // Down flips by at least half the screen height, SY / 2.
            RunUntil(() => Page.FirstPage.Position.Y <= y - UI._UI.SY / 2, 60);
            // After a flip the automatic scroll is stopped until A starts it again.
            Assert.False(Field<bool>(credits, "_isScrolling"));
            Press(Keys.A);
            Assert.True(Field<bool>(credits, "_isScrolling"));
            Press(Keys.B);
            WaitForScreen<MainMenuScreen>();
        }

        [Fact]
        public void SigningOutTheActivePlayerTakesEveryMenuBackToTitle()
        {
            // null stays on the main menu itself. Each other item first opens its screen.
            foreach (string item in new[] { null, "TRIALS", "OPTIONS", "CREDITS" })
            {
                var game = ToMainMenu();
                if (item != null)
                {
                    Choose(item);
                    // Waits until the newly chosen screen is on top and taking input.
                    RunUntil(() => !(TopScreen is MainMenuScreen) && IsLooping(TopScreen));
                }
                try
                {
                    // Signing out the active player must lead back to the title from any of these
                    // screens.
                    SignedInGamer.SignOut(PlayerIndex.One);
                    WaitForScreen<StartScreen>();
                }
                finally
                {
                    // Signs in again even if the test fails, so later tests still have a profile
                    // on the first pad.
                    Guide.ShowSignIn(4, false);
                }
                Assert.NotNull(game.ConnectedPlayers[0]);
            }
            // Ends on the main menu with the active player signed in again.
            ToMainMenu();
        }

        [Fact]
        public void TitleShowsTheLogo()
        {
            ToTitle();
            // One of the title's graphics draws the texture named Logo.
            Assert.Contains(TopScreen.Widgets.OfType<UI.WidgetGraphic>(),
                g => Field<List<KeyValuePair<string, Microsoft.Xna.Framework.Vector4>>>(g, "_textures").Any(t => t.Key == "Logo"));
        }

        [Fact]
        public void JoinLanListsSixHostedSessions()
        {
            ToMainMenu();
            // Six local sessions are hosted before the search runs. The finally block disposes of
            // them so no session stays open for later tests.
            var hosts = Enumerable.Range(0, 6).Select(i => NetworkController.HostLocalNetworkSession()).ToList();
            try
            {
                // The versus menu is reached directly by replacing the screen stack.
                UI._UI.Screen.UnloadToScreen(new VersusMenuScreen());
                var versus = WaitForScreen<VersusMenuScreen>();
                // Row 1 is the join option, which opens the session search.
                ToRow(Field<UI.WidgetMenuScroll>(versus, "_menu"), 1);
                Press(Keys.A);
                var search = WaitForScreen<GameSearchScreen>();
                // Each of the six sessions shows up as one Player1 entry.
                Assert.Equal(6, Texts(search).Count(t => t == "Player1"));
                Press(Keys.B);
                WaitForScreen<VersusMenuScreen>();
                Press(Keys.B);
                WaitForScreen<MainMenuScreen>();
            }
            finally
            {
                hosts.ForEach(h => h.Dispose());
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Guide's private static trial flag, which tests switch off and then back on.
        /// </summary>
        private static readonly FieldInfo TrialMode = typeof(Guide).GetField("isTrialMode", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Brings the game to the title screen with the first pad's profile signed in.
        /// </summary>
        private static Game1 ToTitle()
        {
            var game = ToMainMenu();
            // B on the main menu goes to the title.
            Press(Keys.B);
            WaitForScreen<StartScreen>(400);
            return game;
        }

        /// <summary>
        /// Moves the main menu's focus to the item and presses A.
        /// </summary>
        private static void Choose(string item)
        {
            var menuScreen = WaitForScreen<MainMenuScreen>();
            // The item's position in the screen's Options array is used as its row in the menu
            // scroll.
            int index = Array.IndexOf(Field<string[]>(menuScreen, "Options"), item);
            // Fails with the item's name if the main menu does not offer it.
            Assert.True(index >= 0, item + " is not on the main menu");
            ToRow(Field<CustomWidgetMenuScroll>(menuScreen, "_menu"), index);
            Press(Keys.A);
        }

        private static void ToRow(UI.WidgetMenuBase menu, int row)
        {
            // Each Step moves the focus one row, so the loop ends exactly on the row. Down moves
            // to higher rows and Up to lower ones.
            while (menu.CurrentNode != row)
                Step(menu.CurrentNode < row ? Keys.Down : Keys.Up, menu);
        }

        /// <summary>
        /// Holds the key until the menu's focus moves one step (slow frames would otherwise let
        /// the held key repeat), then lets it go.
        /// </summary>
        private static void Step(Keys key, UI.WidgetMenuBase menu)
        {
            int node = menu.CurrentNode;
            KeyDown(key);
            // Fails after 120 frames if the focus never moves.
            RunUntil(() => menu.CurrentNode != node, 120);
            KeyUp(key);
            // A few frames after the release let the key-up reach the pad before the next key is
            // held.
            Frames(4);
        }

        private static IEnumerable<string> Texts(UI.Screen screen)
        {
            // ToList takes a snapshot of the texts, so later frames do not change the result.
            return screen.Widgets.OfType<UI.WidgetText>().Select(t => t.String).ToList();
        }

        private static string SaveFile(Player player)
        {
            // The save lives under the XDG_DATA_HOME that GameHarness points at this run's temp
            // folder, in the storage container folder, named after the gamertag.
            return Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "ZenreZoStorageContainer", player.Gamer.Gamertag + "AvatarTrials2.sav");
        }

        /// <summary>
        /// Loads the player's save afresh, as a restart of the game would.
        /// </summary>
        private static Player Reload(Player player)
        {
            // A new Player with the same index and gamer, so nothing but the file on disk carries
            // over.
            var restarted = new Player { Index = player.Index, Gamer = player.Gamer };
            restarted.LoadPlayerData();
            return restarted;
        }

        private static float ClipVolume(string clipName)
        {
            // The audio controller keeps one entry per clip name, and each entry holds the
            // SoundEffectInstance whose volume is read.
            var clip = Field<System.Collections.IDictionary>(AudioController.Instance, "audioDictionary")[clipName];
            return Field<Microsoft.Xna.Framework.Audio.SoundEffectInstance>(clip, "instance").Volume;
        }

        private static void PumpOnly()
        {
            // Pumps SDL events only, so key events reach the game without running a frame.
            var platform = typeof(XnaGame).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game1.Instance);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
        }

        /// <summary>
        /// One Update of the game without the rest of the frame, so an exit it asks for is not
        /// carried out.
        /// </summary>
        private static void Update(Game1 game)
        {
            // Calls the game's protected Update directly with 1/60 s elapsed, outside the Game
            // loop that would carry out an exit.
            typeof(Game1).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)) });
        }

        private static T Field<T>(object target, string name)
        {
            // Walks up the base types, because private fields declared on a base class are not
            // found on the derived type. Throws MissingFieldException when no type has the field.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        #endregion
    }
}
