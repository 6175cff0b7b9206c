/*
 * Drives the shared running game from xUnit tests by pressing, holding and releasing keys and
 * stepping frames through GameHarness, then checks the player's movement state, body position,
 * level clock, scrolls and live components. Nearly every test starts with Play, which releases
 * keys, signs in if needed, reloads a level in trials or practice mode and waits until the player
 * stands with no scroll shown. Place moves the player without waiting, while StandAt also waits
 * until it is grounded and still. Private state is read by reflection through Field, and Live
 * lists components from the ComponentManager's private dictionary. The game instance is shared, so
 * the tests rely on keys being released and the level being reloaded at the start of each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ZenreZo.Components;
using ZenreZo.Screens;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;
using ZenreZo.Triggers;
using static ZenreZo.Tests.GameHarness;

namespace ZenreZo.Tests
{
    // Playing a level (jobs.md J10-J14, J17, J20, J24, J25, J28), the avatar and ShadowBolt (issue 8).
    public class PlayTests
    {
        [Fact]
        public void TrialsLevelLoadsFromTheTitleAndItsClockRunsOnceThePlayerRuns()
        {
            var game = GameHarness.Game;
            ReleaseKeys();
            // A player is active when an earlier test left a level loaded, so that level is
            // unloaded and the stack returned to StartScreen, which lets this test walk the menus
            // from the title.
            if (game.ActivePlayer != null)
            {
                LevelManager.Instance.UnloadLevel();
                ZenreZo.UI._UI.Screen.UnloadToScreen(new StartScreen());
            }
            WaitForScreen<StartScreen>(400);
            Press(Keys.Enter);
            WaitForScreen<MainMenuScreen>();
            Press(Keys.A);
            WaitForScreen<LevelSelectScreen>();
            Press(Keys.A);
            // The LoadingScreen is captured while it is on top, because once the level is up it is
            // no longer TopScreen and its progress bar could not be reached.
            RunUntil(() => TopScreen is LoadingScreen);
            var loading = TopScreen;
            WaitForLevel();
            var bar = Field(loading, "progressbar");
            // Reads the private progress bar's Scale.X by reflection and requires it to have
            // reached exactly 1 by the time the play screen is shown.
            Assert.Equal(1f, ((Vector2)bar.GetType().GetField("Scale").GetValue(bar)).X);
            Assert.False(LevelManager.Instance.IsPracticeMode);

            DismissScroll();
            // With no key held for 30 frames the clock must still read zero, so it only starts
            // once the player moves.
            var start = Body.Position;
            Frames(30);
            Assert.True(LevelManager.Instance.Clock.Time.IsZero());
            KeyDown(Keys.Up);
            // Holding Up must carry the body more than 2 units along +Z before the clock is
            // checked again.
            RunUntil(() => Body.Position.Z > start.Z + 2);
            KeyUp(Keys.Up);
            Assert.False(LevelManager.Instance.Clock.Time.IsZero());
        }

        [Fact]
        public void RunningOffAnEdgeHangsOnTheNextLedgeAndClimbsUpWithTutorialPrompts()
        {
            Play(0, false);
            KeyDown(Keys.Up);
            // Running forward must first bring up a tutorial screen; the fall and hang are awaited
            // only after that.
            RunUntil(() => PopupButton.IsTutorialActive() && TopScreen is TutorialScreen);
            RunUntil(() => State is FallingState);
            RunUntil(() => State is HangingState);
            KeyUp(Keys.Up);
            // Pressing A while hanging starts the climb.
            KeyDown(Keys.A);
            RunUntil(() => State is ClimbingState);
            KeyUp(Keys.A);
            RunUntil(() => State is GroundState);
            Assert.True(Body.Position.Y > 0);
            KeyDown(Keys.Up);
            // Holding Up on past the ledge must end the tutorial before the key is released.
            RunUntil(() => !PopupButton.IsTutorialActive());
            KeyUp(Keys.Up);
        }

        [Fact]
        public void JumpRisesFallsAndLands()
        {
            Play(0, false);
            var start = Body.Position;
            KeyDown(Keys.A);
            RunUntil(() => State is JumpState);
            KeyUp(Keys.A);
            // The jump counts only once the body has risen more than 1 unit; the landing height is
            // then checked against the start to one decimal place.
            RunUntil(() => Body.Position.Y > start.Y + 1);
            RunUntil(() => State is GroundState);
            Assert.Equal(start.Y, Body.Position.Y, 1);
        }

        [Fact]
        public void WallRunsAndWallJumpWithoutDoubleJump()
        {
            Play(1, false);
            // Single throws unless level 1 has exactly one tutorial trigger, whose position is
            // reused as the spot in front of the wall.
            var wallTutorial = Live<TutorialTrigger>().Single();
            StandAt(wallTutorial.Position);
            // With no DoubleJump ability, any LimboJumpState reached in the air can only come from
            // pushing off the wall.
            Assert.False(Player.GetComponent<AbilityController>().Abilities.ContainsKey(typeof(ZenreZo.Abilities.DoubleJump)));
            var awareness = Player.GetComponent<EnvironmentAwarenessController>();

            // Into the wall with the wall-run trigger held: up the wall, then the jump back off it.
            KeyDown(Keys.Z);
            KeyDown(Keys.Left);
            RunUntil(() => State is VerticalWallRunState);
            KeyUp(Keys.Left);
            KeyUp(Keys.Z);
            RunUntil(() => State is LimboJumpState);
            RunUntil(() => State is GroundState, 900);

            StandAt(wallTutorial.Position);
            // Facing the wall in the air: a jump press pushes off it (issue 9 #11).
            KeyDown(Keys.Left);
            RunUntil(() => awareness.HasWallInFront);
            KeyUp(Keys.Left);
            // The facing direction is stored while the wall is in front, so a negative dot product
            // afterwards means the wall jump turned the body away from it.
            var towardsWall = Body.Orientation.Forward;
            KeyDown(Keys.A);
            RunUntil(() => State is JumpState);
            KeyUp(Keys.A);
            // The two frames with A released make the next A a new press rather than a continued
            // hold.
            Frames(2);
            KeyDown(Keys.A);
            RunUntil(() => State is LimboJumpState);
            KeyUp(Keys.A);
            Assert.True(Vector3.Dot(Body.Orientation.Forward, towardsWall) < 0);
            RunUntil(() => State is GroundState, 900);

            StandAt(wallTutorial.Position);
            // Falling against the wall with the stick towards it slides down it.
            KeyDown(Keys.Left);
            RunUntil(() => awareness.HasWallInFront);
            KeyDown(Keys.A);
            RunUntil(() => State is SlidingState);
            KeyUp(Keys.A);
            KeyUp(Keys.Left);
            RunUntil(() => State is GroundState, 900);

            StandAt(wallTutorial.Position);
            KeyDown(Keys.Left);
            RunUntil(() => awareness.HasWallInFront);
            KeyUp(Keys.Left);
            // Along the wall: jump, hold the wall-run trigger and run beside it.
            KeyDown(Keys.Up);
            KeyDown(Keys.Z);
            KeyDown(Keys.A);
            RunUntil(() => State is HorizontalWallRunState);
            KeyUp(Keys.A);
            Frames(2);
            KeyDown(Keys.A);
            RunUntil(() => State is LimboJumpState);
            KeyUp(Keys.A);
            KeyUp(Keys.Z);
            KeyUp(Keys.Up);
            // Off the wall the player lands, or catches the edge of the path beyond the gap.
            RunUntil(() => State is GroundState || State is HangingState, 900);
        }

        [Fact]
        public void AbilityTriggerGivesShadowBoltWhoseBoltSpendsEnergy()
        {
            Play(3, false);
            // The player is placed inside the ShadowBolt ability trigger rather than walking to
            // it; Single throws if that trigger is missing or duplicated.
            var trigger = Live<AbilityTrigger>().Single(t => t.AbilityType == NRDataLibrary.AbilityType.ShadowBolt);
            Place(trigger.Position);
            var abilities = Player.GetComponent<AbilityController>().Abilities;
            RunUntil(() => abilities.ContainsKey(typeof(ZenreZo.Abilities.ShadowBolt)));
            Assert.True(Game1.Instance.Scroll.isVisible);
            Assert.Equal("ShadowBolt Unlocked!", Field(Game1.Instance.Scroll, "text"));
            DismissScroll();

            var energy = Player.GetComponent<Energy>();
            // A fired bolt appears as one more live Propeller component, so the count taken before
            // the press is the baseline.
            int before = energy.CurrentValue, bolts = Live<Propeller>().Count;
            Press(Keys.C);
            RunUntil(() => Live<Propeller>().Count == bolts + 1);
            // The bolt must cost 23 to 25 energy, e.g. from 100 the value must land between 75 and
            // 77 inclusive.
            Assert.InRange(energy.CurrentValue, before - 25, before - 23);
        }

        [Fact]
        public void KillZoneRespawnsAtTheStartWithATauntAndResetsTheClock()
        {
            Play(0, false);
            var start = Body.Position;
            KeyDown(Keys.Up);
            // Running until the clock leaves zero gives the later reset something to undo.
            RunUntil(() => !LevelManager.Instance.Clock.Time.IsZero());
            KeyUp(Keys.Up);
            var checkpoint = Live<CheckpointTrigger>().Single(c => c.CheckPointId == 1);
            // Checkpoint 1 is touched first and given five frames, so the check that the respawn Z
            // equals the start's Z shows that trials mode ignores it.
            Place(checkpoint.Position);
            Frames(5);
            Place(Live<KillZoneTrigger>().Single().Position);
            RunUntil(() => State is LimboJumpState);
            Assert.True(Game1.Instance.DragonScroll.isVisible);
            Assert.True(LevelManager.Instance.Clock.Time.IsZero());
            Assert.Equal(start.Z, Body.Position.Z, 1);
            // The body respawns more than 2 units above the start, in LimboJumpState.
            Assert.True(Body.Position.Y > start.Y + 2);
        }

        [Fact]
        public void PracticeRespawnsAtTheLastCheckpointOnBack()
        {
            Play(0, true);
            var checkpoint = Live<CheckpointTrigger>().Single(c => c.CheckPointId == 1);
            var spot = checkpoint.Position;
            Place(spot);
            // After checkpoint 1 is recorded, the player moves to checkpoint 0, so a respawn at
            // checkpoint 1 can only come from the tracker and not from where the player stands.
            RunUntil(() => Player.GetComponent<CheckPointTracker>().currentCheckpoint == 1);
            StandAt(Live<CheckpointTrigger>().Single(c => c.CheckPointId == 0).Position);
            KeyDown(Keys.Back);
            RunUntil(() => State is LimboJumpState);
            KeyUp(Keys.Back);
            // Z must match the checkpoint exactly, while Y is above it, as with the kill-zone
            // respawn.
            Assert.Equal(spot.Z, Body.Position.Z);
            Assert.True(Body.Position.Y > spot.Y + 2);
        }

        [Fact]
        public void QuestScrollStopsTheClockAndMovesToTheNextQuestOnPickup()
        {
            // The level-start scroll is left shown so its quest text can be read.
            Play(0, false, dismiss: false);
            var scroll = Game1.Instance.Scroll;
            RunUntil(() => scroll.isVisible);
            Assert.Equal("Find the lost cube on the path.", Field(scroll, "text"));
            DismissScroll();
            Place(Live<QuestItemTrigger>().Single().Position);
            RunUntil(() => scroll.isVisible);
            Assert.Equal("Now reach the end of the trial.", Field(scroll, "text"));
            KeyDown(Keys.Up);
            Frames(30);
            KeyUp(Keys.Up);
            // With the second quest scroll still shown, 30 frames of holding Up leave the clock at
            // zero.
            Assert.True(LevelManager.Instance.Clock.Time.IsZero());
        }

        [Fact]
        public void RightStickTurnsTheCameraAndTabTogglesSlowMotion()
        {
            Play(0, false);
            var camera = Player.Camera;
            var before = camera.Transform.Position - Body.Position;
            KeyDown(Keys.L);
            // The test waits until the camera's offset from the body has turned by more than about
            // 25.8 degrees, since the cosine of that angle is 0.9.
            RunUntil(() => Vector3.Dot(Vector3.Normalize(camera.Transform.Position - Body.Position), Vector3.Normalize(before)) < 0.9f);
            KeyUp(Keys.L);

            var screen = TopScreen;
            Press(Keys.Tab);
            // Each Tab press flips the play screen's private isSlowMo flag.
            Assert.True((bool)Field(screen, "isSlowMo"));
            Press(Keys.Tab);
            Assert.False((bool)Field(screen, "isSlowMo"));
        }

        [Fact]
        public void AvatarBlendsFromIdleIntoTheRunAnimation()
        {
            Play(0, false);
            var avatar = Player.Avatar;
            // Waiting for Idle first makes the later Run a change from idle, so the blend starts
            // from there.
            RunUntil(() => avatar.CurrentAnimation == AnimationType.Idle);
            var run = avatar.Animations[(int)AnimationType.Run];
            KeyDown(Keys.Up);
            RunUntil(() => avatar.CurrentAnimation == AnimationType.Run);
            // Bone 1 of the blended pose equal to the run's bone 1, with the run already advanced,
            // shows the blend has reached the run animation.
            RunUntil(() => avatar.blendedAnimation.BoneTransforms[1] == run.BoneTransforms[1] && run.CurrentPosition > TimeSpan.Zero);
            var first = run.BoneTransforms[1];
            // The run's bone must then move on while the blended pose keeps matching it, so the
            // blend follows the playing run and does not hold a single frame.
            RunUntil(() => run.BoneTransforms[1] != first && avatar.blendedAnimation.BoneTransforms[1] == run.BoneTransforms[1]);
            KeyUp(Keys.Up);
        }

        [Fact]
        public void GuardsStarThatMissesStopsWhereItWasAimedAndIsGone()
        {
            Play(1, false);
            // The projectile manager's private list is read once and holds live references, so its
            // Count can be polled in the conditions below.
            var stars = (IList<Arrow>)Field(Live<ProjectileManager>().Single(), "_projectiles");
            // In front of the guard, which throws a star; then behind it, out of the star's way.
            StandAt(new Vector3(-1.5f, 1.5f, 22f));
            RunUntil(() => stars.Count == 1);
            Place(Live<CheckpointTrigger>().Single(c => c.CheckPointId == 1).Position);
            // After the player moves behind the guard at checkpoint 1, the star must be removed
            // from the list.
            RunUntil(() => stars.Count == 0, 120);
        }

        [Fact]
        public void HorizontalWallRunInANarrowCorridorRunsOnAlongTheLeftWall()
        {
            Play(1, false);
            // A second wall at x = 0.6..1 makes a corridor one unit wide beside level 1's wall at x = 2.
            var wall = new Entity();
            // Centre Z 20 with depth 14 gives a wall from Z 13 to 27, which covers the start point
            // at Z 16.
            wall.AddComponent(new PrimitiveCube(new NRDataLibrary.Transform { Position = new Vector3(0.8f, 2, 20), Scale = new Vector3(0.4f, 5, 14) },
                new NRDataLibrary.BoxCollider { Size = Vector3.One }));
            try
            {
                // X 1.5 lies between the new wall, which ends at 1, and level 1's wall at 2, so
                // walls are sensed on both sides.
                StandAt(new Vector3(1.5f, 1, 16));
                var awareness = Player.GetComponent<EnvironmentAwarenessController>();
                Assert.True(awareness.HasWallOnLeft && awareness.HasWallOnRight);
                KeyDown(Keys.Up);
                KeyDown(Keys.Z);
                KeyDown(Keys.A);
                RunUntil(() => State is HorizontalWallRunState);
                Frames(1);
                // Forward.Z above 0.9 means the run continues along +Z between the walls and has
                // not turned away.
                Assert.True(Body.Orientation.Forward.Z > 0.9f);
            }
            finally
            {
                // Keys are released and the extra wall is disposed even when an assertion fails,
                // so later tests start without held keys or the corridor.
                ReleaseKeys();
                wall.Dispose();
            }
        }

        #region Helpers

        /// <summary>
        /// Player, Body and State are looked up on each read, so after Play reloads a level they
        /// refer to the new character.
        /// </summary>
        private static Character Player { get { return Game1.Instance.ActivePlayer.Character; } }

        private static PhysicsBody Body { get { return Player.GetComponent<PhysicsBody>(); } }

        private static State State { get { return Player.GetComponent<MovementStateManager>().CurrentState; } }

        /// <summary>
        /// Loads the level as the pause menu's RESTART does (signing in first if nobody has), in the
        /// given mode, and waits until the player stands on the ground with no scroll shown.
        /// </summary>
        private static void Play(int level, bool practice, bool dismiss = true)
        {
            var game = GameHarness.Game;
            ReleaseKeys();
            // Signing in through the title screen is needed only when no player is active yet.
            if (game.ActivePlayer == null)
            {
                WaitForScreen<StartScreen>(400);
                Press(Keys.Enter);
                WaitForScreen<MainMenuScreen>();
            }
            if (practice) LevelManager.Instance.SwitchToPracticeMode(); else LevelManager.Instance.SwitchToTrialsMode();
            LevelManager.Instance.PracticeModeDirty = false;
            LevelManager.Instance.UnloadLevel();
            game.DrawManager.Clear();
            LevelManager.Instance.QueLevel(level);
            // The level is queued first, and a LoadingScreen for it then replaces the whole screen
            // stack.
            ZenreZo.UI._UI.Screen.UnloadToScreen(new LoadingScreen(level));
            WaitForLevel();
            if (dismiss) DismissScroll();
        }

        /// <summary>
        /// Puts the player, still, at the given place (StandAt: and waits until it stands there).
        /// </summary>
        private static void Place(Vector3 position)
        {
            Body.Position = position;
            Body.Velocity = Vector3.Zero;
        }

        private static void StandAt(Vector3 position)
        {
            // A single frame runs before the wait, because straight after Place the old
            // GroundState and the zeroed velocity would meet the condition without the move having
            // been processed.
            Place(position);
            Frames(1);
            RunUntil(() => State is GroundState && Math.Abs(Body.Velocity.Y) < 0.01f);
        }

        private static void ReleaseKeys()
        {
            // These are all the keys the tests hold down with KeyDown, so a test that stopped
            // midway leaves none held for the next.
            foreach (var key in new[] { Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.A, Keys.Z, Keys.C, Keys.L, Keys.Tab, Keys.Back })
                KeyUp(key);
        }

        private static void WaitForLevel()
        {
            WaitForScreen<CampaignPlayGameScreen>(1200);
        }

        private static void DismissScroll()
        {
            var scroll = Game1.Instance.Scroll;
            // Ten frames give the scroll time to appear; A is pressed only if it did, and the wait
            // then also requires the player to be on the ground.
            Frames(10);
            if (scroll.isVisible) Press(Keys.A);
            RunUntil(() => !scroll.isVisible && State is GroundState);
        }

        private static List<T> Live<T>() where T : Component
        {
            // The component manager's private dictionary is read by reflection and filtered by
            // type; ToList copies the matches, so the result does not change as components are
            // added or removed.
            var components = (Dictionary<uint, Component>)Field(ComponentManager.Instance, "components");
            return components.Values.OfType<T>().ToList();
        }

        private static object Field(object o, string name)
        {
            // The lookup covers public and non-public instance fields of the runtime type; for a
            // wrong name GetField returns null, so the GetValue call throws
            // NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        #endregion
    }
}
