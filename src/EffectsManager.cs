/*
 * Builds every particle system the game uses, groups them, and registers them as game components
 * so the framework updates and draws them on its own. Setup runs from the constructor and ends by
 * calling Start, so a new manager is already active. Pause and Start remove and re-add the same
 * list of systems. Each frame the owner calls Update to advance the registered effects and the
 * firework projectiles, and calls Draw to pass the current camera matrices to every system.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ZenreZo.Particles;
using ZenreZo.Particles.ParticleSystems;
#endregion

namespace ZenreZo
{
    public class EffectsManager
    {
        #region Public members

        public ParticleSystem CheckPointParticles;
        public ParticleSystem CheckPointOrbParticles;
        public ParticleSystem DoubleJumpParticles;
        public ParticleSystem ExplosionSmokeParticles;
        public ParticleSystem ProjectileTrailParticles;
        public ParticleSystem SmokePuffParticles;
        public ParticleSystem SmokePlumeParticles;
        public ParticleSystem FireParticles;
        public ParticleSystem FireBallParticles;
        public ParticleSystem FireMaxParticles;
        public ParticleSystem FireMaxParticles2;
        public ParticleSystem FireMaxParticles3;
        public ParticleSystem FireMaxParticles4;
        public ParticleSystem FireMaxParticles5;
        public ParticleSystem FireMaxParticles6;
        public ParticleSystem FireWorkParticles3;
        public ParticleSystem FireWorkParticles4;
        public ParticleSystem FireWorkParticles5;
        public ParticleSystem FireWorkParticles6;
        public ParticleSystem LandCloudParticles;
        public ParticleSystem NinjaRibbonParticles;

        /// <summary>
        /// Only FireWorkProjectiles is advanced in Update; the other projectile lists are created
        /// here but not updated by this class.
        /// </summary>
        public List<Projectile> CheckPointProjectiles;
        public List<Projectile> DoubleJumpProjectiles;
        public List<Projectile> LandCloudProjectiles;
        public List<Projectile> FireWorkProjectiles;
        /// <summary>
        /// Holds the four firework systems as a group, separately from the master list.
        /// </summary>
        public List<ParticleSystem> FireWorkList;

        public ContentManager Content;

        /// <summary>
        /// Backing store for ParticleSystems, which every loop in this class walks.
        /// </summary>
        private IList<ParticleSystem> particleSystem {
            get;
            set;
        }
        public IList<ParticleSystem> ParticleSystems {
            get { return particleSystem; }
            private set { particleSystem = value;
            }
        }

        /// <summary>
        /// Backing store for Effects; callers change it only through Add, Remove and Clear.
        /// </summary>
        private IList<Effects.IEffect> effect { get; set; }
        public IList<Effects.IEffect> Effects {
            get {
                return effect;
            }
            private set {
                effect = value;
            }
        }
        #endregion

        #region Constructor(s)
        public EffectsManager (ContentManager Content)
        {
            this.Content = Content;
            ParticleSystems = new List<ParticleSystem>();
            Effects = new List<Effects.IEffect>();
            // FireWorkList must exist before SetupParticleSystem runs, because setup appends to
            // it.
            FireWorkList = new List<ParticleSystem>();

            SetupParticleSystem();

        }
        #endregion

        #region Methods

        /// <summary>
        /// Every call makes new system instances and appends them to FireWorkList and
        /// ParticleSystems without clearing either list first.
        /// </summary>
        public void SetupParticleSystem ()
        {
            CheckPointParticles = new CheckPointCloudParticleSystem(Game1.Instance, Content);
            CheckPointOrbParticles = new CheckPointOrbParticleSystem(Game1.Instance, Content);
            DoubleJumpParticles = new DoubleJumpParticleSystem(Game1.Instance, Content);
            ExplosionSmokeParticles = new ExplosionSmokeParticleSystem(Game1.Instance, Content);
            // FireBallParticles has the same type as FireMaxParticles, but it is a separate
            // instance with its own particles.
            FireBallParticles = new FireMaxParticleSystem(Game1.Instance, Content);
            FireMaxParticles = new FireMaxParticleSystem(Game1.Instance, Content);
            FireMaxParticles2 = new FireMaxParticleSystem2(Game1.Instance, Content);
            FireMaxParticles3 = new FireMaxParticleSystem3(Game1.Instance, Content);
            FireMaxParticles4 = new FireMaxParticleSystem4(Game1.Instance, Content);
            FireMaxParticles5 = new FireMaxParticleSystem5(Game1.Instance, Content);
            FireMaxParticles6 = new FireMaxParticleSystem6(Game1.Instance, Content); 
            FireWorkParticles3 = new FireWorkParticleSystem3(Game1.Instance, Content);
            FireWorkParticles4 = new FireWorkParticleSystem4(Game1.Instance, Content);
            FireWorkParticles5 = new FireWorkParticleSystem5(Game1.Instance, Content);
            FireWorkParticles6 = new FireWorkParticleSystem6(Game1.Instance, Content);
            FireParticles = new FireParticleSystem(Game1.Instance, Content);
            LandCloudParticles = new LandCloudParticleSystem(Game1.Instance, Content);
            ProjectileTrailParticles = new ProjectileTrailParticleSystem(Game1.Instance, Content);
            SmokePlumeParticles = new SmokePlumeParticleSystem(Game1.Instance, Content);
            SmokePuffParticles = new SmokePuffParticleSystem(Game1.Instance, Content);
            NinjaRibbonParticles = new NinjaRibbonParticleSystem(Game1.Instance, Content);

            CheckPointProjectiles = new List<Projectile>();
            DoubleJumpProjectiles = new List<Projectile>();
            LandCloudProjectiles = new List<Projectile>();
            FireWorkProjectiles = new List<Projectile>();

            FireWorkList.Add(FireWorkParticles3);
            FireWorkList.Add(FireWorkParticles4);
            FireWorkList.Add(FireWorkParticles5);
            FireWorkList.Add(FireWorkParticles6);

            ParticleSystems.Add(CheckPointParticles);
            ParticleSystems.Add(CheckPointOrbParticles);
            ParticleSystems.Add(DoubleJumpParticles);
            ParticleSystems.Add(ExplosionSmokeParticles);
            ParticleSystems.Add(FireBallParticles);
            ParticleSystems.Add(FireMaxParticles);
            ParticleSystems.Add(FireMaxParticles2);
            ParticleSystems.Add(FireMaxParticles3);
            ParticleSystems.Add(FireMaxParticles4);
            ParticleSystems.Add(FireMaxParticles5);
            ParticleSystems.Add(FireMaxParticles6);
            ParticleSystems.Add(FireWorkParticles3);
            ParticleSystems.Add(FireWorkParticles4);
            ParticleSystems.Add(FireWorkParticles5);
            ParticleSystems.Add(FireWorkParticles6);
            ParticleSystems.Add(FireParticles);
            ParticleSystems.Add(LandCloudParticles);
            ParticleSystems.Add(ProjectileTrailParticles);
            ParticleSystems.Add(SmokePlumeParticles);
            ParticleSystems.Add(SmokePuffParticles);
            ParticleSystems.Add(NinjaRibbonParticles);

            // Registers the systems just created, so a newly built manager is already updating and
            // drawing.
            this.Start();
        }

        public void Add (Effects.IEffect item) {
            this.Effects.Add(item);
        }
        public void Remove (Effects.IEffect item) {
            this.Effects.Remove(item);
        }

        /// <summary>
        /// Taking the systems out of the component collection stops the game from updating and
        /// drawing them; their objects and particles stay in this class, so Start can add them
        /// back.
        /// </summary>
        public void Pause () {
            foreach (ParticleSystem p in ParticleSystems) {
                    Game1.Instance.Components.Remove(p);
            }
        }
        public void Start () {
            // An exception from any Add is swallowed and ends the loop, so systems later in the
            // list stay unregistered.
            try {
                foreach (ParticleSystem p in ParticleSystems) {
                    // Every system gets the same draw order, 500.
                    p.DrawOrder = 500;
                        Game1.Instance.Components.Add(p);
                }
            } catch { }
        }
        public void Clear () {
            this.Effects.Clear();
        }
        /// <summary>
        /// Nothing is drawn here; the systems draw themselves as components, and this only gives
        /// each one the camera's view and projection for its next draw.
        /// </summary>
        public void Draw (Camera camera) {
            foreach (ParticleSystem p in ParticleSystems) {
                p.SetCamera(camera.View, camera.Projection);
            }
        }

        public void Update (GameTime gameTime) {
            // An exception from any effect ends the whole update for this frame, including the
            // firework pass below. The effects are walked over a copy, as one that expires removes
            // itself from Effects during its Update.
            try {
                foreach (Effects.IEffect effect in new List<Effects.IEffect>(this.Effects)) {
                    effect.Update(gameTime);
                }
                // The index advances only when a projectile is kept. For example, with [A, B, C]
                // where B returns false, B is removed at index 1 and C moves into index 1, so C is
                // checked next instead of being skipped.
                for (int i = 0; i < FireWorkProjectiles.Count; ) {
                    if (!FireWorkProjectiles[i].Update(gameTime)) {
                        FireWorkProjectiles.RemoveAt(i);
                    } else {
                        i++;
                    }
                }
            } catch { }
        }
        #endregion
    }
}
