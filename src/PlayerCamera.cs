/*
 * A camera tied to one player's Character. The constructor links it to the character's
 * PlayerController, sets a far plane of 1000, rebuilds the projection and moves the character's
 * body into the camera collision group. Setup computes the viewport and Focus applies it to the
 * graphics device, so Setup must run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;

namespace ZenreZo
{
    public class PlayerCamera : Camera
    {
        #region Properties

        public Viewport Viewport { get; private set; }

        public Character PlayerCharacter { get; private set; }
        #endregion

        #region Constructors

        /// <summary>
        /// The owner's InputController must be a PlayerController; otherwise the as-cast yields
        /// null and the Camera assignment throws.
        /// </summary>
        public PlayerCamera(Character owner)
        {
            PlayerCharacter = owner;

            (owner.GetComponent<InputController>() as PlayerController).Camera = this;
            FarPlane = 1000;
            UpdateProjection();
            // Have the camera not collide with the owner of it.
            owner.PhysicsBody.Body.CollisionInformation.CollisionRules.Group =
                CollisionGroupManager.Instance.CameraCollisionGroup;
        }
        #endregion

        #region Public Methods

        public void Setup(int totalPlayers, int playerId)
        {
            Viewport = LoadViewport(totalPlayers, playerId);
        }

        public void Focus()
        {
            Game1.Instance.GraphicsDevice.Viewport = Viewport;
        }
        #endregion

        #region Private Methods

        private Viewport LoadViewport(int totalPlayers, int playerId)
        {
            // Both arguments are overwritten with 1, so every camera gets the full MainViewport at
            // 0,0 whatever Setup passes.
            totalPlayers = 1;
            playerId = 1;
            return new Viewport
            {
                MinDepth = 0,
                MaxDepth = 1,
                Width = GetWidth(totalPlayers, playerId),
                Height = GetHeight(totalPlayers),
                X = GetX(totalPlayers, playerId),
                Y = GetY(totalPlayers, playerId)
            };
        }

        /// <summary>
        /// These helpers encode a split-screen layout: with 2 players each gets a full-width half,
        /// top then bottom; with 3, player 1 takes the full-width top half and players 2 and 3
        /// share the bottom left and right; with 4, players 1 to 4 fill the top-left, top-right,
        /// bottom-left and bottom-right quarters.
        /// </summary>
        private int GetWidth(int totalPlayers, int playerId)
        {
            if (totalPlayers <= 2 || (totalPlayers == 3 && playerId == 1))
                return Game1.Instance.MainViewport.Width;
            return Game1.Instance.MainViewport.Width/2;
        }

        private int GetHeight(int totalPlayers)
        {
            if (totalPlayers == 1)
                return Game1.Instance.MainViewport.Height;
            return Game1.Instance.MainViewport.Height / 2;
        }

        private int GetX(int totalPlayers, int playerId)
        {
            if (playerId == 1 || totalPlayers == 2)
                return 0;
            if (totalPlayers == 3)
                return playerId == 2 ? 0 : Game1.Instance.MainViewport.Width/2;
            return playerId == 3 ? 0 : Game1.Instance.MainViewport.Width/2;
        }

        private int GetY(int totalPlayers, int playerId)
        {
            if (playerId == 1)
                return 0;
            if (totalPlayers <= 3)
                return Game1.Instance.MainViewport.Height / 2;
            if (playerId == 2)
                return 0;
            return Game1.Instance.MainViewport.Height / 2;
        }

        #endregion
    }
}
