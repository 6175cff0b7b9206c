/*
 * Tests level loading and unloading, physics, triggers, raycasts, drawing, particles and a full
 * run of level 0, all on the one shared game. Most tests load a level straight through
 * LevelManager's queue: QueLevel, then LoadQueueLevel, then FinishLoadQueuedLevel drained to the
 * end; only the run through the course goes in through LoadingScreen. Physics is stepped on its
 * own with Steps, so no frame's input or screen update moves the character. Every test that loads
 * a level unloads it in a finally block, which also clears the DrawManager, so the next test
 * starts with no level, drawables or effects. Private state is read by reflection through Field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BEPUphysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using NRDataLibrary;
using Xunit;
using ZenreZo.Components;
using ZenreZo.MapProcessing;
using ZenreZo.Particles;
using ZenreZo.Screens;
using ZenreZo.Triggers;
using static ZenreZo.Tests.GameHarness;

namespace ZenreZo.Tests
{
    public class LevelTests
    {
        [Fact]
        public void EachLevelLoadsItsEntitiesStartQuestsAndEmittersAndUnloads()
        {
            // Level ids 0 to 4. Each pass checks the load against the level's data, then checks
            // that unloading gives back the physics space it took.
            for (int id = 0; id < 5; id++)
            {
                // The count before the load, so that the count after the unload must match it
                // exactly.
                int spaceBefore = SpaceEntries();
                var level = Load(id, false);
                var data = (LevelData)Field(level, "_data");
                var entities = (IList<Entity>)Field(level, "_gameObjects");

                // One entity per transform of each game object, plus one per route. For example,
                // objects with 2, 1 and 4 transforms and 2 routes give 9 entities; null Routes
                // count as 0.
                Assert.Equal(data.GameObjects.Sum(g => g.Transforms.Count) + (data.Routes == null ? 0 : data.Routes.Count), entities.Count);
                // Single throws unless exactly one entity has a checkpoint with id 0, so a level
                // with no start or two starts fails here.
                var start = entities.Select(e => e.GetComponent<CheckpointTrigger>()).Single(c => c != null && c.CheckPointId == 0);
                Assert.Equal(start.OwnerEntity.GetComponent<Trigger>().Position, level.StartPosition);
                // Effects starts empty because Unload clears the DrawManager, so the count is
                // exactly one effect per emitter of this level.
                Assert.Equal(data.Emitters.Count, GameHarness.Game.DrawManager.EffectsManager.Effects.Count);
                // The quest manager's list exists exactly when the level data has quests.
                Assert.Equal(data.Quests != null, Field(Field(level, "_questManager"), "_quests") != null);
                Assert.True(SpaceEntries() > spaceBefore);

                // Unload also clears the DrawManager, which keeps the effect count of the next
                // pass from including this level's effects.
                Unload();
                Assert.False(level.IsLoaded);
                // An equal count means the unload took out every physics entry the load put in.
                Assert.Equal(spaceBefore, SpaceEntries());
            }
        }

        [Fact]
        public void CustomAnimationsLoadTheFifteenAnimations()
        {
            // Only non-null slots are counted, so empty entries in the returned collection do not
            // count toward the 15.
            CustomAnimations.LoadAnimations(GameHarness.Game.Content);
            Assert.Equal(15, CustomAnimations.GetAnimations().Count(a => a != null));
        }

        [Fact]
        public void CharacterFallsOntoALevelBoxAndRestsOnIt()
        {
            // Loaded with the player so that the active player's character is in the level's
            // physics space.
            Load(0, true);
            try
            {
                // Floor of level 0: top at y = 0 under the start.
                var physics = GameHarness.Game.ActivePlayer.Character.PhysicsBody;
                // Placed 4 units above the floor top and at rest, so the only motion comes from
                // falling.
                physics.Position = new Vector3(0, 4, 0);
                physics.Velocity = Vector3.Zero;
                // These are physics steps only, with no game frames, so 90 steps are 90 physics
                // updates whatever the machine's speed.
                Steps(90);
                // Resting on a floor whose top is at y = 0 puts the body's centre half its height
                // above it, within 0.05.
                Assert.InRange(physics.Position.Y, physics.HalfHeight - 0.05f, physics.HalfHeight + 0.05f);
                Assert.InRange(physics.Velocity.Y, -0.5f, 0.5f);
                // Thirty more steps show the body stays there rather than bouncing or sinking.
                Steps(30);
                Assert.InRange(physics.Position.Y, physics.HalfHeight - 0.05f, physics.HalfHeight + 0.05f);
            }
            finally { Unload(); }
        }

        [Fact]
        public void TriggerFiresWhenTheCharacterWalksIntoItOnlyWhileEnabled()
        {
            Load(0, true);
            try
            {
                var character = GameHarness.Game.ActivePlayer.Character;
                var entered = new List<Character>();
                // The enabled trigger is at z 4. The disabled one, made with false, is at z 2, so
                // walking in +z from the origin crosses it first.
                var ahead = new Trigger(new Vector3(0, 1, 4), new Vector3(2, 2, 1), Quaternion.Identity);
                var disabled = new Trigger(new Vector3(0, 1, 2), new Vector3(2, 2, 1), Quaternion.Identity, false);
                ahead.OnTriggerEnter += entered.Add;
                // If the disabled trigger ever raises the event, this handler fails the test.
                disabled.OnTriggerEnter += c => Assert.Fail("a disabled trigger fired");
                // With no movement, neither trigger has been entered.
                Steps(30);
                Assert.Empty(entered);
                // The character moves in +z one physics step at a time, for at most 60 steps,
                // until the enabled trigger reports an entry.
                for (int i = 0; i < 60 && entered.Count == 0; i++)
                {
                    character.PhysicsBody.Move(new Vector3(0, 0, 4));
                    Steps(1);
                }
                // Exactly one entry, and it is the player's own character.
                Assert.Equal(new[] { character }, entered);
                // These triggers are made by the test, not by the level, so the test disposes of
                // them itself.
                ahead.Dispose();
                disabled.Dispose();
            }
            finally { Unload(); }
        }

        [Fact]
        public void RaycastFilterFindsTheWallAndItsNormal()
        {
            // Level 1 has a wall to run on beside the path at x = 2..3.
            Load(1, false);
            try
            {
                // The ray starts at x 0, height 1 and z 20, and points in +x toward the wall.
                var ray = new Ray(new Vector3(0, 1, 20), Vector3.Right);
                RayCastResult result;
                // A cast length of 5 reaches the wall face at x = 2.
                Assert.True(RaycastFilter.FilterRaycastByGroup(ray, 5, CollisionGroupManager.Instance.BuildingCollisionGroup, out result));
                // Checked to 2 decimal places.
                Assert.Equal(2, result.HitData.Location.X, 2);
                // The normal of the face points back along -x, toward where the ray came from.
                Assert.Equal(-Vector3.UnitX, result.HitData.Normal);
                // A length of 1.5 ends short of x = 2, so nothing in the building group is hit.
                Assert.False(RaycastFilter.FilterRaycastByGroup(ray, 1.5f, CollisionGroupManager.Instance.BuildingCollisionGroup, out result));
                // When the building group is ignored, either nothing is hit or the hit object is
                // in another group.
                Assert.False(RaycastFilter.FilterRaycastIgnoreGroup(ray, 5, CollisionGroupManager.Instance.BuildingCollisionGroup, out result)
                    && result.HitObject.CollisionRules.Group == CollisionGroupManager.Instance.BuildingCollisionGroup);
            }
            finally { Unload(); }
        }

        [Fact]
        public void LevelModelsAndAvatarAreDrawnOnTheDevice()
        {
            Load(0, true);
            try
            {
                // DrawManager's private list of everything it draws.
                var drawables = (IList)Field(GameHarness.Game.DrawManager, "drawables");
                Assert.Contains(GameHarness.Game.ActivePlayer.Character.Avatar, drawables.Cast<object>());
                // At least five of the drawables are level models.
                Assert.True(drawables.OfType<DisplayModel>().Count() >= 5);
                Frames(3);
                long before = GameHarness.Game.GraphicsDevice.Metrics.DrawCount;
                GameHarness.Game.DrawManager.Draw(new GameTime());
                // Draw is called once directly. Each drawable must add at least one draw call, so
                // DrawCount rises by at least the length of the list.
                Assert.True(GameHarness.Game.GraphicsDevice.Metrics.DrawCount - before >= drawables.Count);
            }
            finally { Unload(); }
        }

        [Fact]
        public void LevelEmitterAddsParticlesThatRetireOnceItIsGone()
        {
            // The smoke puff system lasts beyond any one level, so its count can be watched across
            // the unload.
            var smoke = GameHarness.Game.DrawManager.EffectsManager.SmokePuffParticles;
            Load(0, false);
            try
            {
                // Within 120 frames the level's emitter has put more than 20 particles into the
                // system.
                RunUntil(() => Particles(smoke) > 20, 120);
            }
            finally { Unload(); }
            // This runs after the unload, with the emitter gone, so the count reaches 0 only when
            // the existing particles have retired.
            RunUntil(() => Particles(smoke) == 0, 600);
        }

        [Fact]
        public void FirstLevelCanBeFinishedWithThePad()
        {
            var game = GameHarness.Game;
            ToMainMenu();
            var saved = game.ActivePlayer.SavedData;
            // The test starts from an empty save so that it records the first time. The finally
            // block puts the player's own data back.
            Restore(game.ActivePlayer, new SaveManager.SaveGameData());
            // Trials mode, so finishing the level leads to the level select.
            LevelManager.Instance.SwitchToTrialsMode();
            try
            {
                LevelManager.Instance.QueLevel(0);
                // The level goes in through LoadingScreen, as the menus would load it.
                ZenreZo.UI._UI.Screen.SetNextScreen(new LoadingScreen(0));
                WaitForScreen<CampaignPlayGameScreen>(1200);
                var body = game.ActivePlayer.Character.PhysicsBody;
                // Up is held for the whole run. The finally block lets it go, so a failure does
                // not leave it held for later tests.
                KeyDown(Keys.Up);
                try
                {
                    // Hold up, close each scroll the course opens with A, and jump the gaps at z 10 and z 22.
                    var jumps = new Queue<float>(new[] { 9f, 21f });
                    // The condition also plays the level: each call may press A, and Press runs
                    // frames of its own. It returns true once the finished level has been
                    // unloaded, or fails after 3000 frames.
                    RunUntil(() =>
                    {
                        // A is pressed when a scroll is showing, or when z passes the next trigger
                        // point (9, then 21), one unit before each gap.
                        if (game.Scroll.isVisible || (jumps.Count > 0 && body.Position.Z > jumps.Peek()))
                        {
                            // A jump is used up only when A was not pressed for a scroll, so
                            // closing a scroll never uses up a jump.
                            if (!game.Scroll.isVisible) jumps.Dequeue();
                            Press(Keys.A, 2);
                        }
                        return !LevelManager.Instance.CurrentLevel.IsLoaded;
                    }, 3000);
                }
                finally { KeyUp(Keys.Up); }
                // Unpaid, the trial's one level ends at the level select with the rest still to buy.
                var select = WaitForScreen<LevelSelectScreen>(1200);
                // Finishing the level recorded a non-zero time for its first level.
                Assert.False(game.ActivePlayer.SavedData.Level1.IsZero());
                // A 1 in Locked means the level is locked, so the second level stays locked in the
                // trial.
                Assert.Equal(1, ((int[])Field(select, "Locked"))[1]);
                Assert.False(LevelManager.Instance.CurrentLevel.IsLoaded);
            }
            finally { Restore(game.ActivePlayer, saved); }
        }

        [Fact]
        public void LevelEmittersThatRunOutRetireOnTheSameFrame()
        {
            // Effects is the live list, so it can be read again after the load.
            var effects = GameHarness.Game.DrawManager.EffectsManager.Effects;
            // The test unloads first so that the level loaded below is the only one with effects.
            Unload();
            LevelManager.Instance.QueLevel(0);
            // Content managers return the cached asset when the same name is loaded again. The
            // data loaded below is therefore the object the level builds from when loading
            // finishes, and edits to it change the emitters the level makes.
            LevelManager.Instance.LoadQueueLevel(null);
            // Level 0's emitters as a level file gives them when they last 100 ms.
            var data = ZenreZo.Singletons.BatchLoader.Instance.GetContentManager("Level").Load<LevelData>((string)Field(LevelManager.Instance.CurrentLevel, "_levelPath"));
            foreach (var emitter in data.Emitters)
            {
                emitter.IsPersistent = false;
                emitter.DurationInMillis = 100;
            }
            // Draining the enumerator completes the load with the edited emitters.
            foreach (float p in LevelManager.Instance.FinishLoadQueuedLevel()) { }
            try
            {
                Assert.Equal(data.Emitters.Count, effects.Count);
                // Runs frames until the first emitter retires. The next assertion then needs every
                // other emitter to have retired on that same frame.
                RunUntil(() => effects.Count < data.Emitters.Count, 120);
                Assert.Empty(effects);
            }
            finally { Unload(); }
        }

        #region Helpers

        /// <summary>
        /// Loads a level as LoadingScreen does, and its player when asked.
        /// </summary>
        private static Level Load(int id, bool withPlayer)
        {
            // Placing a player needs an active player, which ToMainMenu signs in.
            if (withPlayer && GameHarness.Game.ActivePlayer == null) ToMainMenu();
            LevelManager.Instance.QueLevel(id);
            LevelManager.Instance.LoadQueueLevel(null);
            float progress = 0;
            // FinishLoadQueuedLevel yields progress values while it loads. Only the last one is
            // kept, and it must be 1.
            foreach (float p in LevelManager.Instance.FinishLoadQueuedLevel()) progress = p;
            Assert.Equal(1f, progress);
            Assert.True(LevelManager.Instance.CurrentLevel.IsLoaded);
            // The player is placed only after the level has finished loading.
            if (withPlayer) LevelManager.Instance.FinishAndLoadPlayer();
            return LevelManager.Instance.CurrentLevel;
        }

        private static void Unload()
        {
            LevelManager.Instance.UnloadLevel();
            // Clearing the DrawManager empties its drawables and effects along with the level.
            GameHarness.Game.DrawManager.Clear();
        }

        private static void Steps(int count)
        {
            // Only the physics system is updated. No input, screens or drawing run.
            for (int i = 0; i < count; i++) GameHarness.Game.PhysicsSystem.Update();
        }

        private static int SpaceEntries()
        {
            // The physics system's private list of entries, used to show that a load adds entries
            // and an unload removes them.
            return ((IList)Field(GameHarness.Game.PhysicsSystem, "entries")).Count;
        }

        private static int Particles(ParticleSystem system)
        {
            // ParticleSystem's private count of live particles.
            return (int)typeof(ParticleSystem).GetField("particleCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
        }

        private static object Field(object owner, string name)
        {
            // This finds only fields declared on the runtime type itself. Private fields of base
            // classes are not returned this way.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        #endregion
    }
}
