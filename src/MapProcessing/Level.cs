/*
 * Turns one level asset into a playable scene: its entities, colliders and triggers, particle
 * effects, skybox, AI guards and patrols, and a waypoint visibility graph with a nearest-point
 * index. Load is an iterator that yields progress fractions in the range 0 to 1, and the caller
 * must enumerate it to the end before IsLoaded becomes true. Its helper loaders share one progress
 * counter held in itemsLoaded and itemsToLoad. LoadThumbnail can run on its own beforehand and
 * fills the same level data field. Unload releases the loaded content, and Dispose unloads if
 * needed and then clears every structure.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Algorithms.KdTree;
using ZenreZo.CampaignLevelScripts;
using ZenreZo.Components;
using ZenreZo.Effects;
using ZenreZo.Singletons;
using ZenreZo.Triggers;
using ZenreZo.Utility;
using NRDataLibrary;


namespace ZenreZo.MapProcessing
{
    /// <summary>
    /// Loads and store a level from a file
    /// </summary>
    public class Level : IDisposable
    {
        #region Fields
        private const string LogName = "Level";
        private readonly string _levelPath;
        private ContentManager _contentManager;
        private LevelData _data;
        /// <summary>
        /// Holds one entity per placed transform plus the AI characters spawned from routes; Unload
        /// disposes every one of them.
        /// </summary>
        private IList<Entity> _gameObjects;
        private QuestManager _questManager;
        private IList<Vector3> _aiWaypoints;
        private IList<IEffect> _emitters;
        /// <summary>
        /// Three-dimensional index over AI waypoint positions; it is filled by LoadAiWaypoints and
        /// queried by NearestWaypoint.
        /// </summary>
        private KDTree _kdTree;
        /// <summary>
        /// Visibility graph linking each pair of waypoints that have no physics hit between them.
        /// </summary>
        private Algorithms.Graph _graph;
        /// <summary>
        /// Static, so every Level instance writes through whichever logger instance was fetched
        /// last.
        /// </summary>
        private static LogUtil _logger;
        private Random random;
        /// <summary>
        /// Count of progress steps finished so far; the loader iterators pre-increment it before
        /// each yield.
        /// </summary>
        private int itemsLoaded;
        /// <summary>
        /// Total progress steps for the level. It is a float so that the int-over-float division in
        /// each yield gives a fraction instead of integer division.
        /// </summary>
        private float itemsToLoad;

        #endregion

        #region Properties

        /// <summary>
        /// Signifies if the level has finished loading
        /// </summary>
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// Gets the description of the level
        /// </summary>
        public string Description
        {
            get
            {
                // Set only by LoadThumbnail or Load, so reading this before either one, or after
                // Dispose, throws NullReferenceException.
                return _data.Description;
            }
        }
        /// <summary>
        /// Gets the position of the current checkpoint
        /// </summary>
        public Vector3 StartPosition { get; private set; }
        /// <summary>
        /// Gets the thumbnail
        /// </summary>
        public Texture2D Thumbnail { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Only records the path and sets up logging; no content is read until LoadThumbnail or
        /// Load is called.
        /// </summary>
        public Level(string levelPath)
        {
            _levelPath = levelPath;
            _logger = LogUtil.GetInstance();
            _logger.AddLog(LogName);
            AppendLogf("Created {0}", _levelPath);
            random = new Random();
        }

        #endregion

        private void InitializeStructures()
        {
            // Recreated on every Load, so anything left from an earlier load is dropped, not
            // merged.
            _gameObjects = new List<Entity>();
            _aiWaypoints = new List<Vector3>();
            _kdTree = new KDTree(3);
            _graph = new Algorithms.Graph();
        }

        private void DestroyStructures()
        {
            _graph = null;
            _kdTree = null;
            _questManager = null;
            _aiWaypoints = null;
            _gameObjects = null;
            _contentManager = null;
            _data = null;

            // Forces a full garbage collection so that the large level graphs released above are
            // reclaimed straight away.
            GC.Collect();
        }
        /// <summary>
        /// Loads only the thumbnail.
        /// Loading more than this may cause the game to stall
        /// </summary>
        public void LoadThumbnail()
        {
            if (_data == null)
            {
                // Loads the level data through the "Level" content manager only if Load has not
                // already filled it; the thumbnail itself goes through a separate "Thumbs"
                // manager.
                _data = BatchLoader.Instance.GetContentManager(LogName).Load<LevelData>(_levelPath);
            }
            var cm = BatchLoader.Instance.GetContentManager("Thumbs");

            if (!string.IsNullOrEmpty(_data.Thumbnail))
            {
                Thumbnail = cm.Load<Texture2D>(_data.Thumbnail);
            }
        }

        /// <summary>
        /// Loads the level
        /// </summary>
        /// <returns>Loading percent</returns>
        public IEnumerable<float> Load()
        {
            // The log entry is written before the IsLoaded check, so a repeated call still logs
            // but yields nothing, not even the final 1.
            AppendLogf("Loading level at {0}", _levelPath);
            if (IsLoaded)
                yield break;

            // Must come before every loader below, because they add to _gameObjects, _kdTree and
            // _graph.
            InitializeStructures();

            if (_contentManager == null)
            {
                _contentManager = BatchLoader.Instance.GetContentManager(LogName);
            }

            // Always reloads the data even if LoadThumbnail already set _data.
            _data = _contentManager.Load<LevelData>(_levelPath);

            //calculating items to load
            itemsToLoad = _data.GameObjects != null ? _data.GameObjects.Count * 2 : 0; //general and special entities
            // Each game object is counted twice because both LoadGeneralEntities and
            // LoadSpecialEntities advance once per object. Each emitter adds one step. Example: 5
            // objects and 3 emitters give 10 + 3 + 10 = 23 steps. The fixed 10 also means the
            // divisor is never zero.
            itemsToLoad += _data.Emitters != null ? _data.Emitters.Count : 0;
            itemsToLoad += 10; //yielding textures
            itemsLoaded = 0;

            Game1.Instance.DrawManager.Show();
            #region Entity loading

            // Quests are built before the entities because objective triggers get a reference to
            // this QuestManager.
            LoadQuests(_data.Quests, out _questManager);

            foreach (var p in LoadGeneralEntities(_data.GameObjects, _gameObjects, _contentManager, _questManager))
            {
                yield return p;
            }

            foreach (var p in LoadSpecialEntities(_data.GameObjects, _gameObjects))
            {
                yield return p;
            }

            foreach (var p in LoadEmitters(_data.Emitters, random))
            {
                yield return p;
            }
            #endregion

            // These steps do not yield, so the reported progress stays put while the skybox,
            // routes and waypoint graph are built.
            LoadSkybox(_data.Skybox);
            LoadRoutes(_data.Routes, _gameObjects);
            // Runs after LoadGeneralEntities because the raycasts query the physics system, which
            // the entities' colliders fill.
            LoadAiWaypoints();

            foreach (var r in LoadTextures())
            {
                yield return r;
            }

            // Snaps the counter to the total so the last value reported is exactly 1, whatever the
            // earlier steps added up to.
            itemsLoaded = (int)itemsToLoad;
            IsLoaded = true;
            yield return 1;
        }

        private IEnumerable<float> LoadTextures()
        {
            // These go through the game's main content manager, not the level's, so Unload does
            // not release them. The ten loads match the fixed 10 added to itemsToLoad.
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/A");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/A_Pressed");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/LeftTrigger");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/LeftTrigger_Pressed");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/LeftBumper");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/LeftBumper_Pressed");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/RightBumper");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/RightBumper_Pressed");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/RightTrigger");
            yield return ++itemsLoaded / itemsToLoad;
            Game1.Instance.Content.Load<Texture2D>("Textures/Buttons/RightTrigger_Pressed");
            yield return ++itemsLoaded / itemsToLoad;
        }

        private IEnumerable<float> LoadGeneralEntities(IEnumerable<GameObject> gameObjects, ICollection<Entity> entities, ContentManager contentManager, QuestManager questManager)
        {
            if (gameObjects == null) yield break;
            foreach (var gameObject in gameObjects)
            {
                // One BaseModel is shared by all the transforms of a game object, so each placed
                // copy reuses the same model.
                BaseModel m = null;
                if (!string.IsNullOrEmpty(gameObject.ModelPath))
                {
                    m = new BaseModel(gameObject.ModelPath, contentManager);
                }
                foreach (var t in gameObject.Transforms)
                {
                    var entity = new Entity();

                    // The order matters. LoadColliders may add the Trigger component, and
                    // LoadTriggers then configures it through SetTrigger, so triggers must be
                    // loaded after colliders.
                    LoadDisplayModels(ref entity, m, t);

                    LoadColliders(ref entity, t.Colliders, t.Transform);

                    LoadTriggers(ref entity, t.Triggers, questManager);

                    entities.Add(entity);

                    var cpt = entity.GetComponent<CheckpointTrigger>();

                    // The transform carrying checkpoint id 0 becomes the start position; if
                    // several carry id 0, the last one processed wins.
                    if (cpt != null && cpt.CheckPointId == 0) StartPosition = t.Transform.Position;
                    AppendLogf("Created entity {0}", entity);
                }
                // Progress advances once per game object, not once per transform, matching the
                // count used in itemsToLoad.
                yield return ++itemsLoaded / itemsToLoad;

            }
            yield return itemsLoaded / itemsToLoad;
        }

        private static void LoadQuests(List<QuestData> quests, out QuestManager questManager)
        {
            questManager = new QuestManager(quests);
        }

        private IEnumerable<float> LoadSpecialEntities(IEnumerable<GameObject> gameObjects, ICollection<Entity> entities)
        {
            // Only logs each transform; no entities are added here, but progress still advances
            // once per game object.
            AppendLog("Entities currently ignored");
            if (gameObjects == null) yield break;
            foreach (var gameObject in gameObjects)
            {
                foreach (var t in gameObject.Transforms)
                {
                    AppendLogf("{0} ignored", t);
                }
                yield return ++itemsLoaded / itemsToLoad;
            }
            yield return itemsLoaded / itemsToLoad;
        }

        #region Entity creation

        private static void LoadDisplayModels(ref Entity e, BaseModel m, TransformInfo ti)
        {
            if (m == null) return;
            e.AddComponent(new DisplayModel(m, ti.Transform, ti.ShaderInfo, true));
            // The same model also becomes collision geometry when the transform asks for it.
            if (ti.UseAsCollision)
            {
                e.AddComponent(new PhysicsModel(m, ti.Transform));
            }
        }

        private static void LoadColliders(ref Entity e, ColliderInfo ti, Transform t)
        {
            if (ti == null) return;
            if (ti.BoxColliders != null)
            {
                foreach (var c in ti.BoxColliders)
                {
                    // A box marked as a trigger becomes a Trigger volume instead of a solid cube,
                    // so it gives trigger events but no collision.
                    if (c.IsTrigger) //only for cube triggers for now
                    {
                        e.AddComponent(new Trigger(t, true, false));
                    }
                    else
                    {
                        e.AddComponent(new PrimitiveCube(t, c));
                    }
                }
            }

            if (ti.SphereCollider != null)
            {
                foreach (var c in ti.SphereCollider)
                {
                    if (c.IsTrigger)
                    {
                        // Throwing here ends the Load iterator at the point where the caller
                        // enumerates, leaving the level only partly built and IsLoaded false.
                        throw new ArgumentException("Spherical triggers are not supported. Please re-export a corrected map");
                    }
                    e.AddComponent(new PrimitiveSphere(t, c));
                }
            }
            if (ti.CapsuleCollider != null)
            {
                foreach (var c in ti.CapsuleCollider)
                {
                    if (c.IsTrigger)
                    {
                        throw new ArgumentException("Capsule triggers are not supported. Please re-export a corrected map");
                    }
                    e.AddComponent(new PrimitiveCapsule(t, c));
                }
            }
        }

        /// <summary>
        /// Each kind of trigger data adds its own behaviour component to the entity, and SetTrigger
        /// copies the shared Enabled and TriggeredByAi flags onto the entity's Trigger volume.
        /// </summary>
        private static void LoadTriggers(ref Entity e, TriggerInfo ti, QuestManager questManager)
        {
            if (ti == null) return;
            if (ti.Abilities != null)
            {
                foreach (var a in ti.Abilities)
                {
                    SetTrigger(ref e, a);
                    e.AddComponent(new AbilityTrigger(a.AbilityType));
                }
            }
            if (ti.Checkpoints != null)
            {
                foreach (var c in ti.Checkpoints)
                {
                    SetTrigger(ref e, c);
                    e.AddComponent(new CheckpointTrigger(c.Id));
                }
            }
            if (ti.KillZones != null)
            {
                foreach (var k in ti.KillZones)
                {
                    SetTrigger(ref e, k);
                    e.AddComponent(new KillZoneTrigger());
                }
            }
            if (ti.LoadZones != null)
            {
                foreach (var l in ti.LoadZones)
                {
                    SetTrigger(ref e, l);
                    e.AddComponent(new LoadZoneTrigger(l.ZoneToLoad, l.DelayedEventTime));
                }
            }
            if (ti.Objectives != null)
            {
                foreach (var o in ti.Objectives)
                {
                    SetTrigger(ref e, o);
                    // Objectives all share the level's QuestManager instead of keeping their own
                    // state.
                    e.AddComponent(new QuestItemTrigger(questManager));
                }
            }
            if (ti.CrumbleZones != null)
            {
                foreach (var c in ti.CrumbleZones)
                {
                    SetTrigger(ref e, c);
                    e.AddComponent(new CrumbleTrigger(c.TimeToCrumble, c.CrumbingTime, c.RestoreTime));
                }
            }
            if (ti.TutorialZones != null)
            {
                foreach (var t in ti.TutorialZones)
                {
                    SetTrigger(ref e, t);
                    e.AddComponent(new TutorialTrigger(t.ActionButton, t.Message));
                }
            }
            if (ti.WinZones != null)
            {
                foreach (var w in ti.WinZones)
                {
                    SetTrigger(ref e, w);
                    e.AddComponent(new WinTrigger(w.DelayedEventTime));
                }
            }
        }

        private static void SetTrigger(ref Entity e, TriggerData t)
        {
            var trigger = e.GetComponent<Trigger>();
            // If no box trigger collider was loaded there is no Trigger component, so the flags
            // are dropped without error while the behaviour component is still added by the
            // caller.
            if (trigger == null) return;
            trigger.Enabled = t.Enabled;
            trigger.TriggeredByAi = t.TriggeredByAi;
        }

        private static void LoadRoutes(IEnumerable<RouteData> routes, ICollection<Entity> entities)
        {
            if (routes == null) return;
            foreach (var route in routes)
            {
                var enumerator = route.GetEnumerator();
                // The transform from the enumerator's Current is used as the character's spawn
                // position and rotation.
                var node = enumerator.Current.Transform;
                // A route with one waypoint spawns a stationary guard; any other count spawns a
                // patrol AI that receives its own new enumerator over the route.
                if (route.WaypointsCount == 1)
                {
                    entities.Add(CharacterFactory.InstantiateGuardCharacter(node.Position, node.Rotation));
                }
                else
                {
                    entities.Add(CharacterFactory.InstantiatePatrolAi(node.Position, node.Rotation, route.GetEnumerator() as RouteEnumerator));
                }
            }
        }

        private void LoadAiWaypoints()
        {
            // ReSharper disable once ForCanBeConvertedToForeach
            for (int i = 0; i < _aiWaypoints.Count; i++)
            {
                var wp = _aiWaypoints[i];
                // The waypoint is stored as the value under its own coordinates, so
                // NearestWaypoint can cast the result back to a Vector3.
                _kdTree.insert(ToDoubleArray(wp), wp);
                for (int c = 0; c < _aiWaypoints.Count; c++)
                {
                    if (i == c) continue;

                    var other = _aiWaypoints[c];

                    // Every ordered pair is tested, so a clear line of sight adds an edge in each
                    // direction, costing n*(n-1) raycasts. Example: 4 waypoints mean 12 raycasts.
                    var ray = new Ray(wp, Vector3.Normalize(other - wp));

                    BEPUphysics.RayCastResult res;

                    // A hit within the distance between the two points means something blocks the
                    // line of sight, so no edge is added.
                    if (Game1.Instance.PhysicsSystem.RayCast(ray, Vector3.Distance(wp, other), out res)) continue;
                    _graph.AddEdge(wp, other);
                }
            }
            // Called once, after all edges are in place.
            _graph.Clean();
        }

        private static double[] ToDoubleArray(Vector3 v)
        {
            return new double[] { v.X, v.Y, v.Z };
        }

        private static Vector3 ToVector3(float[] d)
        {
            return new Vector3(d[0], d[1], d[2]);
        }

        public Vector3 NearestWaypoint(Vector3 v)
        {
            // Works only after Load has built the tree; before that _kdTree is null.
            return (Vector3)_kdTree.nearest(ToDoubleArray(v));
        }

        public Vector3[] Path(Vector3 from, Vector3 to)
        {
            return null;
        }

        private static void LoadSkybox(string skybox)
        {
            if (skybox == null) return;
            // Uses the first run of digits in the skybox name as the texture index. Example:
            // "Skybox3" gives 3. A name with no digits gives an empty match, and int.Parse then
            // throws FormatException.
            var result = int.Parse(System.Text.RegularExpressions.Regex.Match(skybox, @"\d+").Value);
            Game1.Instance.DrawManager.SetSkyboxTexture(result);
        }

        private static void LoadWaters(List<WaterData> waters)
        {
            if (waters == null)
            {
                Game1.Instance.DrawManager.diffuseOceanTexture = Game1.Instance.Content.Load<Texture2D>("Ocean/water");
                return;
            }
            for (int i = 0; i < waters.Count; i++)
            {
                if (waters[i].TexturePath != null)
                    Game1.Instance.DrawManager.diffuseOceanTexture = Game1.Instance.Content.Load<Texture2D>(waters[i].TexturePath);
            }
        }

        private IEnumerable<float> LoadEmitters(List<EmitterData> emitters, Random random)
        {
            if (emitters != null)
                for (int i = 0; i < emitters.Count; i++)
                {
                    // Each emitter type maps to its own effect class, all added to the shared
                    // EffectsManager. An unmatched type adds nothing but still advances progress.
                    if (emitters[i].EmitterType == EmitterType.DoubleJump)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectDoubleJump(
                        emitters[i].Position,
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    else if (emitters[i].EmitterType == EmitterType.FireBall)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectFireBall(
                        emitters[i].Position,
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    else if (emitters[i].EmitterType == EmitterType.FireCircle)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectFireCircle(
                        emitters[i].Position,
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    else if (emitters[i].EmitterType == EmitterType.LandCloud)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectLandCloud(
                        emitters[i].Position,
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    else if (emitters[i].EmitterType == EmitterType.SmokePlume)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectSmokePlume(
                        emitters[i].Position,
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    else if (emitters[i].EmitterType == EmitterType.SmokePuff)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectSmokePuff(
                        emitters[i].Position,
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    else if (emitters[i].EmitterType == EmitterType.SpecialLight)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectFireMaxRandom(
                        emitters[i].Position,
                       random.Next(0, 4), 
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    else if (emitters[i].EmitterType == EmitterType.SpecialAttentionLight)
                        Game1.Instance.DrawManager.EffectsManager.Add(new EffectFireMax(
                        emitters[i].Position,
                        emitters[i].DurationInMillis,
                        emitters[i].IsPersistent));
                    yield return ++itemsLoaded / itemsToLoad;
                }


            // Also reached when emitters is null, so this loader always yields at least once.
            yield return itemsLoaded / itemsToLoad;
        }
        #endregion

        public void Unload()
        {
            // A level that never finished loading is skipped, so a partial load interrupted by an
            // exception is not unloaded here.
            if (!IsLoaded) return;
            foreach (var e in _gameObjects)
            {
                e.Dispose();
            }
            _questManager.Unload();
            // Releases all content loaded through the level's manager, including the level data
            // asset, which is why this comes after the entities that use it are disposed.
            _contentManager.Unload();
            IsLoaded = false;
        }

        public void Dispose()
        {
            if (IsLoaded)
            {
                Unload();
            }
            // Runs even when nothing was loaded, so Dispose also clears data loaded only by
            // LoadThumbnail.
            DestroyStructures();
        }

        /// <summary>
        /// Add an entry to this Level's associated log
        /// </summary>
        /// <param name="message">The message to append</param>
        private void AppendLog(string message)
        {
            _logger.AppendLog(LogName, message);
        }

        private void AppendLogf(string format, params object[] p)
        {
            _logger.AppendLog(LogName, String.Format(format, p));
        }

        private void AppendError()
        {
        }
    }
}
