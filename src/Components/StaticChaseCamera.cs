/*
 * Pins a camera at a fixed offset from its player's body and aims it at that body on every update,
 * with no smoothing; the owner must be a PlayerCamera or the cast in Initialize throws, and the
 * camera also becomes the draw manager's light camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.Components
{
    class StaticChaseCamera : Component
    {
        PlayerCamera camera;

        Vector3 offset;

        public StaticChaseCamera(Vector3 offset)
        {
            this.offset = offset;
        }

        public override void Initialize()
        {
            camera = (PlayerCamera)OwnerEntity;
            DrawManager.LightCamera = camera;
        }

        public override void Update(GameTime gameTime)
        {
            camera.Transform.Position = camera.PlayerCharacter.PhysicsBody.Position+offset;
            camera.LookAt(camera.PlayerCharacter.PhysicsBody.Position);
        }
    }
}
