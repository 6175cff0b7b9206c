/*
 * Draws the 3D scene through the active player's camera: the sky (a clear colour picked by the
 * level's skybox number), every registered IDraw (opaque ones first), and the player's blob shadow,
 * a soft dark disc lying flat at the position and scale the movement states give it. It owns the
 * EffectsManager, updates its effects and hands its particle systems the camera each frame they
 * are to be drawn. Hide stops all of it until Show; Clear forgets what a level registered.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo
{
    public class DrawManager
    {
        #region Fields

        private const int ShadowTextureSize = 32;
        private const float ShadowSizePerScale = 3f;

        private static readonly Color[] skyColors =
            {
                Color.CornflowerBlue, Color.LightSkyBlue, Color.SteelBlue, Color.DarkSlateBlue, Color.LightSlateGray
            };

        /// <summary>
        /// The camera placed along the light direction by StaticChaseCamera; shadows here are blob
        /// shadows, so nothing is drawn from it.
        /// </summary>
        public static Camera LightCamera { get; set; }

        public EffectsManager EffectsManager { get; private set; }

        public bool shadowVisible;
        public Texture2D diffuseOceanTexture;

        private readonly List<IDraw> drawables = new List<IDraw>();
        private bool visible = true;
        private Color skyColor = skyColors[0];

        private readonly BasicEffect shadowEffect;
        private readonly VertexPositionTexture[] shadowVertices = new VertexPositionTexture[4];
        private Vector3 shadowPosition;
        private float shadowScale;

        #endregion

        #region Constructor

        public DrawManager()
        {
            EffectsManager = new EffectsManager(Game1.Instance.Content);

            GraphicsDevice device = Game1.Instance.GraphicsDevice;
            var shadowTexture = new Texture2D(device, ShadowTextureSize, ShadowTextureSize);
            var pixels = new Color[ShadowTextureSize * ShadowTextureSize];
            for (int y = 0; y < ShadowTextureSize; y++)
                for (int x = 0; x < ShadowTextureSize; x++)
                {
                    var offset = new Vector2(x + 0.5f, y + 0.5f) / (ShadowTextureSize / 2f) - Vector2.One;
                    pixels[y * ShadowTextureSize + x] = Color.Black * (0.6f * MathHelper.Clamp(1 - offset.Length(), 0, 1));
                }
            shadowTexture.SetData(pixels);
            shadowEffect = new BasicEffect(device) { TextureEnabled = true, Texture = shadowTexture };

            shadowVertices[0].TextureCoordinate = new Vector2(0, 0);
            shadowVertices[1].TextureCoordinate = new Vector2(1, 0);
            shadowVertices[2].TextureCoordinate = new Vector2(0, 1);
            shadowVertices[3].TextureCoordinate = new Vector2(1, 1);
        }

        #endregion

        #region Public methods

        public void Show()
        {
            visible = true;
        }

        public void Hide()
        {
            visible = false;
        }

        public void Add(IDraw drawable)
        {
            drawables.Add(drawable);
        }

        public void Remove(IDraw drawable)
        {
            drawables.Remove(drawable);
        }

        public void Clear()
        {
            drawables.Clear();
            EffectsManager.Clear();
            shadowVisible = false;
        }

        public void SetSkyboxTexture(int skybox)
        {
            skyColor = skyColors[Math.Abs(skybox) % skyColors.Length];
        }

        public void SetShadowPosition(Vector3 position)
        {
            shadowPosition = position;
        }

        public void SetShadowScale(float scale)
        {
            shadowScale = scale;
        }

        public void Update(GameTime gameTime)
        {
            if (visible) EffectsManager.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            Player player = Game1.Instance.ActivePlayer;
            var camera = (player == null || player.Character == null) ? null : player.Character.Camera as PlayerCamera;
            if (!visible || camera == null) return;

            GraphicsDevice device = Game1.Instance.GraphicsDevice;
            camera.Focus();
            device.Clear(skyColor);
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;

            // Indexed loops: a drawable may remove itself or another while the list is drawn.
            for (int i = 0; i < drawables.Count; i++)
                if (!drawables[i].IsTransparent()) drawables[i].Draw(camera);
            if (shadowVisible) DrawShadow(device, camera);
            for (int i = 0; i < drawables.Count; i++)
                if (drawables[i].IsTransparent()) drawables[i].Draw(camera);

            EffectsManager.Draw(camera);
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.Viewport = Game1.Instance.MainViewport;
        }

        #endregion

        #region Private methods

        private void DrawShadow(GraphicsDevice device, Camera camera)
        {
            float size = shadowScale * ShadowSizePerScale;
            // Lifted a little so the disc does not fight the ground beneath it for depth.
            Vector3 center = shadowPosition + new Vector3(0, 0.01f, 0);
            shadowVertices[0].Position = center + new Vector3(-size, 0, -size);
            shadowVertices[1].Position = center + new Vector3(size, 0, -size);
            shadowVertices[2].Position = center + new Vector3(-size, 0, size);
            shadowVertices[3].Position = center + new Vector3(size, 0, size);

            device.BlendState = BlendState.AlphaBlend;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;
            shadowEffect.View = camera.View;
            shadowEffect.Projection = camera.Projection;
            shadowEffect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(PrimitiveType.TriangleStrip, shadowVertices, 0, 2);

            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
        }

        #endregion
    }
}
