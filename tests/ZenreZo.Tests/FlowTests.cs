/*
 * Drives the game only through GameHarness's key presses and waits, so each test rides the real
 * menus into a level instead of building screens directly. State the game does not expose is read
 * or written by reflection: menu selections, level lists, the component table, Guide's trial flag
 * and a static event's handlers. Renaming any of those private fields therefore breaks these tests
 * at run time, not at compile time. Paid sets the trial flag to false for one action and restores
 * it to true even when an assertion throws. Every test enters its level through PlayLevel, which
 * begins at the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using NRDataLibrary;
using Xunit;
using ZenreZo.Components;
using ZenreZo.Screens;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.AiStates;
using ZenreZo.Triggers;
using static ZenreZo.Tests.GameHarness;

namespace ZenreZo.Tests
{
    /// <summary>
    /// Finishing a level, the pause menu, and the guards, patrols and crumbling platforms of the
    /// levels, each reached from the title screen.
    /// </summary>
    public class FlowTests
    {
        /// <summary>
        /// Selects non-public instance members only, so GetField with these flags finds no public
        /// or static field.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void WinZoneInTrialsSavesTheTimeThenLoadsTheNextLevel()
        {
            // Level 0 ends in a load zone; level 1 in a win zone.
            Paid(() =>
            {
                PlayLevel(1, false);
                Press(Keys.Up, 30);
                // Waits for the clock to leave zero, so the equality below cannot pass on two zero
                // times.
                RunUntil(() => !LevelManager.Instance.Clock.Time.IsZero());
                var win = Find<WinTrigger>();
                // Moves the body straight onto the zone instead of walking the level.
                Player.PhysicsBody.Position = win.Position;
                RunUntil(() => win.Triggered);
                // Level ID 1 is saved in Level2, so the saved-data names count from one while
                // level IDs count from zero.
                Assert.Equal(LevelManager.Instance.Clock.Time, GameHarness.Game.ActivePlayer.SavedData.Level2);
                Assert.True(GameHarness.Game.DragonScroll.isVisible);
                RunUntil(() => TopScreen is LoadingScreen, 1200);
                Loaded();
                Assert.Equal(2, LevelManager.Instance.CurrentLevelID);
            });
        }

        [Fact]
        public void WinZoneInPracticeReturnsToLevelSelect()
        {
            Paid(() =>
            {
                PlayLevel(1, true);
                var win = Find<WinTrigger>();
                Player.PhysicsBody.Position = win.Position;
                RunUntil(() => win.Triggered);
                Assert.False(GameHarness.Game.ActivePlayer.SavedData.Level2.IsZero());
                Assert.True(GameHarness.Game.DragonScroll.isVisible);
                // Unlike trials, no next level is loaded here; the level select comes back.
                WaitForScreen<LevelSelectScreen>(1200);
            });
        }

        [Fact]
        public void LoadZoneOfTheLastLevelShowsTheCredits()
        {
            Paid(() =>
            {
                // Size() - 1 is the last level's ID, so its load zone has no next level to open.
                PlayLevel(LevelManager.Instance.Size() - 1, false);
                var zone = Find<LoadZoneTrigger>();
                Player.PhysicsBody.Position = zone.Position;
                WaitForScreen<CreditsScreen>(1200);
                Assert.False(LevelManager.Instance.CurrentLevel.IsLoaded);
            });
        }

        [Fact]
        public void PauseMenuResumesAndRestarts()
        {
            PlayLevel(0, false);
            // Enter is the key VirtualController maps to Start, which opens the pause menu.
            Press(Keys.Enter);
            WaitForScreen<InGameMenuScreen>();
            Assert.True(ComponentManager.IsPaused);
            Press(Keys.Enter);
            WaitForScreen<CampaignPlayGameScreen>();
            Assert.False(ComponentManager.IsPaused);

            var oldCharacter = Player;
            // Row 1 restarts the level with a new Character, so Player must then differ from the
            // one captured above.
            Pause(1);
            Loaded();
            Assert.Equal(0, LevelManager.Instance.CurrentLevelID);
            Assert.NotSame(oldCharacter, Player);
            Assert.False(ComponentManager.IsPaused);
        }

        [Fact]
        public void PauseMenuSwitchesModesAndOpensOptions()
        {
            PlayLevel(0, false);
            // Row 2 switches between trials and practice after a PopupScreen that A confirms.
            Pause(2);
            WaitForScreen<PopupScreen>();
            Press(Keys.A);
            WaitForScreen<CampaignPlayGameScreen>();
            Assert.True(LevelManager.Instance.IsPracticeMode);

            // The second switch goes back to trials and reloads the level, so Loaded() waits out
            // the loading and the opening scroll.
            Pause(2);
            WaitForScreen<PopupScreen>();
            Press(Keys.A);
            Loaded();
            Assert.False(LevelManager.Instance.IsPracticeMode);

            // Row 3 opens the options, and B backs out to the pause menu.
            Pause(3);
            WaitForScreen<InGameOptionsScreen>();
            Press(Keys.B);
            WaitForScreen<InGameMenuScreen>();
        }

        [Fact]
        public void ExitUnloadsTheLevelThenShowsTheMainMenu()
        {
            PlayLevel(0, false);
            var level = LevelManager.Instance.CurrentLevel;
            // Captured before exit as a copy, so unloading cannot empty the list the assertion
            // walks.
            var entities = Entities();
            Pause(4);
            WaitForScreen<MainMenuScreen>(1200);
            Assert.False(level.IsLoaded);
            // Each entity's private components field must be null once the level is unloaded.
            Assert.All(entities, e => Assert.Null(typeof(Entity).GetField("components", Private).GetValue(e)));
        }

        [Fact]
        public void GuardThrowsAStarAtThePlayerItSees()
        {
            Paid(() =>
            {
                // Takes the first level with a route of exactly one waypoint, where this test
                // expects an AiGuardState. The patrol tests below ask for more than one waypoint.
                PlayLevel(LevelWith(d => d.Routes != null && d.Routes.Any(r => r.WaypointsCount == 1)), false);
                var guard = Ai<AiGuardState>();
                // The guard's ProjectileManager keeps its projectiles in the private list
                // _projectiles; a throw counts once that list holds any element.
                var projectiles = (IList<Arrow>)typeof(ProjectileManager).GetField("_projectiles", Private).GetValue(guard.GetComponent<ProjectileManager>());
                RunUntil(() =>
                {
                    // Placed again every frame, five units along the guard's facing
                    // (Vector3.Forward turned by its rotation), so the player stays in front even
                    // while the guard turns.
                    Player.PhysicsBody.Position = guard.PhysicsBody.Position + Vector3.Transform(Vector3.Forward, guard.PhysicsBody.Rotation) * 5;
                    return projectiles.Count > 0;
                });
            });
        }

        [Fact]
        public void PatrolChasesThePlayerItSees()
        {
            Paid(() =>
            {
                PlayLevel(LevelWith(d => d.Routes != null && d.Routes.Any(r => r.WaypointsCount > 1)), false);
                var patrol = Ai<AiPatrolState>();
                var manager = patrol.GetComponent<AiStateManager>();
                // The player stands in front of the patrol, wherever it walks.
                RunUntil(() =>
                {
                    // Eight units ahead of the patrol, re-placed each frame for the same reason as
                    // in the guard test.
                    Player.PhysicsBody.Position = patrol.PhysicsBody.Position + Vector3.Transform(Vector3.Forward, patrol.PhysicsBody.Rotation) * 8;
                    return manager.CurrentState is AiChasePlayerState;
                }, 1200);
            });
        }

        [Fact]
        public void PatrolWalksToTheNextWaypointOfItsRoute()
        {
            Paid(() =>
            {
                PlayLevel(LevelWith(d => d.Routes != null && d.Routes.Any(r => r.WaypointsCount > 1)), false);
                var patrol = Ai<AiPatrolState>();
                var route = ((AiPatrolState)patrol.GetComponent<AiStateManager>().CurrentState).Route;
                // Distance on the ground plane only (X and Z), so the height of the waypoint
                // against the body never counts.
                Func<WaypointData, float> distance = w => Vector2.Distance(new Vector2(w.Transform.Position.X, w.Transform.Position.Z), new Vector2(patrol.PhysicsBody.Position.X, patrol.PhysicsBody.Position.Z));
                // The player stays far out of the patrol's sight; the patrol starts on its first
                // waypoint and heads for the next.
                var away = Player.PhysicsBody.Position + new Vector3(0, 500, 0);
                // Waits until the patrol is more than one unit from route.Current, which is then
                // read as the waypoint it heads for.
                RunUntil(() => { Player.PhysicsBody.Position = away; return distance(route.Current) > 1; });
                var next = route.Current;
                float start = distance(next);
                // Passes once the patrol is at least one unit closer to that waypoint than when
                // the wait began, for example from 10 down to under 9.
                RunUntil(() => { Player.PhysicsBody.Position = away; return distance(next) < start - 1; }, 1200);
            });
        }

        [Fact]
        public void CrumblePlatformFallsAwayThenComesBack()
        {
            Paid(() =>
            {
                // Picks the first level with a crumble zone in any transform's trigger data.
                PlayLevel(LevelWith(d => d.GameObjects.Any(g => g.Transforms.Any(t => t.Triggers != null && t.Triggers.CrumbleZones != null))), false);
                var crumble = Find<CrumbleTrigger>();
                var cube = crumble.OwnerEntity.GetComponent<PrimitiveCube>();
                var model = crumble.OwnerEntity.GetComponent<DisplayModel>();
                Player.PhysicsBody.Position = crumble.Position + new Vector3(0, 2, 0);
                // Both the collision cube and the model must switch off, then both come back on.
                // Each wait is only a condition, so how long the platform stays gone is not
                // checked.
                RunUntil(() => !cube.Enabled && !model.Visible);
                RunUntil(() => cube.Enabled && model.Visible);
            });
        }

        [Fact]
        public void ClosedPauseMenusLeaveTheSignOutEvent()
        {
            PlayLevel(0, false);
            // Two open-and-resume rounds, so handlers left by more than one closed menu would also
            // show up.
            for (int i = 0; i < 2; i++)
            {
                Pause(0);
                WaitForScreen<CampaignPlayGameScreen>();
            }
            // Reads the event's delegate from the private static field named SignedOut. No closed
            // InGameMenuScreen may remain among its targets.
            var signedOut = (Delegate)typeof(SignedInGamer).GetField("SignedOut", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.DoesNotContain(signedOut.GetInvocationList(), d => d.Target is InGameMenuScreen);
        }

        [Fact]
        public void FireworksThatBurstTogetherKeepOneSoundOfTheirClip()
        {
            Paid(() =>
            {
                PlayLevel(1, false);
                // AudioController's private clipList, read by reflection from the singleton.
                var clips = (System.Collections.IList)typeof(AudioController).GetField("clipList", Private).GetValue(AudioController.Instance);
                var fireworks = GameHarness.Game.DrawManager.EffectsManager.FireWorkProjectiles;
                var win = Find<WinTrigger>();
                Player.PhysicsBody.Position = win.Position;
                RunUntil(() => win.Triggered);
                // Ten rockets burst after one of eight lifespans, so some burst on the same frame.
                RunUntil(() =>
                {
                    // Checked every frame until the fireworks are gone. For example, three entries
                    // with two alike give a distinct count of 2 and fail the check.
                    Assert.Equal(clips.Count, clips.Cast<object>().Distinct().Count());
                    return fireworks.Count == 0;
                });
            });
        }

        #region Helpers

        private static Character Player
        {
            // Read afresh on each use, because restarting a level replaces the Character.
            get { return GameHarness.Game.ActivePlayer.Character; }
        }

        /// <summary>
        /// Runs the action as the paid version (all levels can be unlocked).
        /// </summary>
        private static void Paid(Action action)
        {
            // IsTrialMode has no setter, so Guide's private static isTrialMode field is written
            // directly. Because the field is static, the change holds for the whole process until
            // the finally block.
            var trial = typeof(Guide).GetField("isTrialMode", BindingFlags.NonPublic | BindingFlags.Static);
            trial.SetValue(null, false);
            try { action(); }
            finally { trial.SetValue(null, true); }
        }

        /// <summary>
        /// Waits for the game screen after a LoadingScreen, and closes the level's opening scroll.
        /// </summary>
        private static void Loaded()
        {
            WaitForScreen<CampaignPlayGameScreen>(1200);
            // A is pressed only while the scroll shows; the wait after it covers the frames the
            // scroll takes to close.
            if (GameHarness.Game.Scroll.isVisible) Press(Keys.A);
            RunUntil(() => !GameHarness.Game.Scroll.isVisible);
        }

        /// <summary>
        /// Title -> main menu -> TRIALS or PRACTICE -> level select -> A, until the level is played.
        /// Levels after the first are unlocked by recorded times, as the level select counts them.
        /// </summary>
        private static void PlayLevel(int level, bool practice)
        {
            ToMainMenu();
            // Records PracticeTime for each level before the chosen one. For example, level 3
            // records times for levels 0, 1 and 2.
            for (int i = 0; i < level; i++) GameHarness.Game.ActivePlayer.UpdateLevelTime(i, LevelSelectScreen.PracticeTime);
            // Captured before choosing, since TopScreen changes once A is pressed.
            var menu = TopScreen;
            // Row 0 of the main menu is TRIALS and row 1 is PRACTICE.
            Choose(() => MenuValue(menu), practice ? 1 : 0, Keys.Up, Keys.Down);
            var select = WaitForScreen<LevelSelectScreen>();
            // Waits for the screen's private Mode to reach 1 before moving the level selection.
            RunUntil(() => (int)typeof(LevelSelectScreen).GetField("Mode", Private).GetValue(select) == 1);
            Choose(() => (int)typeof(LevelSelectScreen).GetField("CurrentSelectionLevel", Private).GetValue(select), level, Keys.Left, Keys.Right);
            Loaded();
            Assert.Equal(level, LevelManager.Instance.CurrentLevelID);
            Assert.Equal(practice, LevelManager.Instance.IsPracticeMode);
        }

        /// <summary>
        /// Start, then picks the pause menu's row (0 RESUME .. 4 EXIT) with A.
        /// </summary>
        private static void Pause(int row)
        {
            Press(Keys.Enter);
            var menu = WaitForScreen<InGameMenuScreen>();
            Choose(() => MenuValue(menu), row, Keys.Up, Keys.Down);
        }

        /// <summary>
        /// Moves the selection with the keys until it shows the value (one step at a time, as the
        /// menus repeat a held key), then presses A.
        /// </summary>
        private static void Choose(Func<int> selected, int value, Keys back, Keys next)
        {
            RunUntil(() =>
            {
                if (selected() == value) return true;
                // Steps toward the target one key at a time. For example, from 0 to 2 it presses
                // Down twice, then Choose presses A.
                Press(selected() < value ? next : back, 2);
                return false;
            }, 100);
            Press(Keys.A);
        }

        private static int MenuValue(UI.Screen screen)
        {
            // Each menu screen keeps its menu in a private _menu field, whose public GetByValue
            // returns the selected row's value. Reflection is used so the menu's type never has to
            // be named.
            var menu = screen.GetType().GetField("_menu", Private).GetValue(screen);
            return (int)menu.GetType().GetMethod("GetByValue").Invoke(menu, null);
        }

        private static int LevelWith(Func<NRDataLibrary.LevelData, bool> condition)
        {
            // A separate ContentManager loads each level's data apart from the game's own content.
            var content = new Microsoft.Xna.Framework.Content.ContentManager(GameHarness.Game.Services, "Content");
            var path = typeof(MapProcessing.Level).GetField("_levelPath", Private);
            // Loads each level's private _levelPath in key order. First throws if no level matches
            // the condition.
            return LevelManager.Instance.GetKeys().First(k => condition(content.Load<NRDataLibrary.LevelData>((string)path.GetValue(LevelManager.Instance.GetLevel(k)))));
        }

        private static List<Entity> Entities()
        {
            // Copies the current level's private _gameObjects list, so later unloading does not
            // change what the caller holds.
            return new List<Entity>((IList<Entity>)typeof(MapProcessing.Level).GetField("_gameObjects", Private).GetValue(LevelManager.Instance.CurrentLevel));
        }

        private static T Find<T>() where T : Component
        {
            // Returns the first component of type T in entity order, and throws if no entity has
            // one.
            return Entities().Select(e => e.GetComponent<T>()).First(c => c != null);
        }

        /// <summary>
        /// The AI character whose current state is a T.
        /// </summary>
        private static Character Ai<T>() where T : AiState
        {
            // AI states change while the game runs, so this waits until some manager is in state
            // T, then returns the owner of the first such manager.
            RunUntil(() => Components().OfType<AiStateManager>().Any(m => m.CurrentState is T));
            return (Character)Components().OfType<AiStateManager>().First(m => m.CurrentState is T).OwnerEntity;
        }

        private static List<Component> Components()
        {
            // ComponentManager's private dictionary keyed by uint; its values are copied into a
            // new list on each call.
            var components = (Dictionary<uint, Component>)typeof(ComponentManager).GetField("components", Private).GetValue(ComponentManager.Instance);
            return components.Values.ToList();
        }

        #endregion
    }
}
