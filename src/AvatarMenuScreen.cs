/*
 * Holds the player avatars shown on a menu, keyed by their AvatarDescription, and updates and
 * draws them with one fixed camera. The screen adds itself to the game's component list when
 * constructed, so the game drives its Update and Draw until Unload removes it.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace ZenreZo
{
    public class AvatarMenuScreen : DrawableGameComponent
    {
        #region Locals
        Dictionary<AvatarDescription, MenuAvatar> avatars;

        public Vector3 CameraPosition = new Vector3(0, 0, -4);
        private Vector3 avatarPosition = new Vector3(0, 0, 0);
        public Camera camera = new Camera();

        #endregion

        #region Constructor(s)
        public AvatarMenuScreen(Game game)
            : base(game)
        {
            Game1.Instance.Components.Add(this);
            avatars = new Dictionary<AvatarDescription, MenuAvatar>();
            // Looks from (0, 0, -4) at the origin, so avatars placed near the origin face the
            // camera.
            camera.View = Matrix.CreateLookAt(CameraPosition, new Vector3(0, 0, 0), Vector3.Up);
        }
        #endregion

        #region Methods
        public bool AddAvatar(AvatarDescription description, MenuAvatar avatar)
        {
            // If the description is already present, the stored avatar is kept and only takes the
            // new avatar's Position; the passed-in avatar is not stored, and the call returns
            // false.
            if (!avatars.ContainsKey(description))
            {
                avatars.Add(description, avatar);
                return true;
            }
            else
            {
                avatars[description].Position = avatar.Position;
                return false;
            }

        }
        public bool RemoveAvatar(AvatarDescription description)
        {
            return avatars.Remove(description);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }
        public override void Initialize()
        {
            base.Initialize();
        }
        public override void Update(GameTime gameTime)
        {
            foreach (MenuAvatar avatar in avatars.Values)
            {
                avatar.Update(gameTime);
            }

            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            foreach (MenuAvatar avatar in avatars.Values)
                avatar.Draw(camera.View, camera.Projection);

            base.Draw(gameTime);
        }
        public void Unload()
        {
            // The screen is removed from the game's components first, so the game no longer
            // updates or draws it while its avatars are being unloaded.
            Game1.Instance.Components.Remove(this);
            base.Dispose();

            foreach (MenuAvatar avatar in avatars.Values)
                avatar.Unload();

            this.UnloadContent();
        }
        #endregion
    }
}
