/*
 * Swings its owner's physics body back and forth between the body's starting position and that
 * position plus an offset, with one pendulum per axis. Initialize reads the start from the owner's
 * PhysicsBody component, so that component must already be attached. Each Update advances all
 * three pendulums by the elapsed milliseconds and writes their values straight into the body's
 * position, replacing whatever the physics step produced.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace ZenreZo.Components
{
    public class FerrisWheel : Component
    {
        Vector3 position;
        Vector3 endPosition;
        PhysicsBody physicsBody;

        Algorithms.Pendulum pendulumX;
        Algorithms.Pendulum pendulumY;
        Algorithms.Pendulum pendulumZ;

        float lifeCycle;

        public FerrisWheel(Vector3 endPosition, float lifeCycle)
        {
            this.endPosition = endPosition;
            this.lifeCycle = lifeCycle;
        }

        public override void Initialize()
        {
            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
            position = physicsBody.Position;

            // endPosition is relative to the start, so a start of (0,5,0) with an offset of
            // (4,0,0) swings X between 0 and 4. Y gets 0.5 as its last argument, where X and Z get
            // 0.
            pendulumX = new Algorithms.Pendulum(position.X, position.X + endPosition.X, lifeCycle, 0);
            pendulumY = new Algorithms.Pendulum(position.Y, position.Y + endPosition.Y, lifeCycle, 0.5f);
            pendulumZ = new Algorithms.Pendulum(position.Z, position.Z + endPosition.Z, lifeCycle, 0f);
        }

        public override void Update(GameTime gametime)
        {
            pendulumX.Update(gametime.ElapsedGameTime.Milliseconds);
            pendulumY.Update(gametime.ElapsedGameTime.Milliseconds);
            pendulumZ.Update(gametime.ElapsedGameTime.Milliseconds);

            position.X = pendulumX.val;
            position.Y = pendulumY.val;
            position.Z = pendulumZ.val;

            physicsBody.Position = position;
        }
    }
}
