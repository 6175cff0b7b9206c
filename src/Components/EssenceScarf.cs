/*
 * Emits a ribbon particle trail from the owner's head bone, pushed behind the body. Initialize
 * must run base.Initialize first so GetWorld has the Avatar; it then takes the PhysicsBody and the
 * shared ribbon particle system. Each Update recomputes the offset from the body's current
 * orientation and moves the emitter to the resulting point.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using ZenreZo.Particles;

namespace ZenreZo.Components
{
    public class EssenceScarf : AttachToAvatar
    {
        const int particlesPerSecond = 350;
        ParticleSystem particle;
        ParticleEmitter trail;
        PhysicsBody physicsBody;
        BaseModel model;

        public EssenceScarf()
            : base(AvatarBone.Head, Vector3.Zero)
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
            particle = Game1.Instance.DrawManager.EffectsManager.NinjaRibbonParticles;
            trail = new ParticleEmitter(particle,
                particlesPerSecond, GetWorld().Translation);
            trail.ApplyVelocity = false;
        }


        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // The offset is three quarters of the half width behind the body and 0.2 up, e.g. half
            // width 0.4 gives 0.3 back.
            Offset = (physicsBody.Orientation.Backward * physicsBody.HalfWidth * 0.75f) + Vector3.Up * 0.2f;
            Vector3 newSpawn = (GetWorld().Translation);
            trail.Update(gameTime, newSpawn);
        }
    }
}
