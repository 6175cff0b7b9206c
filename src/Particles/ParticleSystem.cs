/*
 * Base of the particle systems. A subclass fills in the ParticleSettings; the system then keeps
 * its live particles on the CPU (one ParticleVertex each: start position, start velocity, four
 * random bytes and birth time), retires those older than their lifetime, and draws the rest as
 * camera-facing textured quads with a BasicEffect. It draws only in a frame in which SetCamera
 * handed it the camera's matrices.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles
{
    public abstract class ParticleSystem : DrawableGameComponent
    {
        #region Fields

        private static readonly Random random = new Random();

        private readonly ParticleSettings settings = new ParticleSettings();
        private readonly ContentManager content;

        private readonly ParticleVertex[] particles;
        private int particleCount;
        private readonly VertexPositionColorTexture[] vertices;
        private readonly short[] indices;

        private Texture2D texture;
        private BasicEffect effect;

        private float currentTime;
        private Matrix view;
        private Matrix projection;
        private bool hasCamera;

        #endregion

        #region Initialization

        /// <summary>
        /// particleLimit caps settings.MaxParticles; a negative limit leaves it as set.
        /// </summary>
        protected ParticleSystem(Game game, ContentManager content, int particleLimit)
            : base(game)
        {
            this.content = content;
            InitializeSettings(settings);

            int max = particleLimit < 0 ? settings.MaxParticles : Math.Min(particleLimit, settings.MaxParticles);
            particles = new ParticleVertex[max];
            vertices = new VertexPositionColorTexture[max * 4];
            indices = new short[max * 6];
            for (int i = 0; i < max; i++)
            {
                indices[i * 6] = (short)(i * 4);
                indices[i * 6 + 1] = (short)(i * 4 + 1);
                indices[i * 6 + 2] = (short)(i * 4 + 2);
                indices[i * 6 + 3] = (short)(i * 4);
                indices[i * 6 + 4] = (short)(i * 4 + 2);
                indices[i * 6 + 5] = (short)(i * 4 + 3);
                vertices[i * 4].TextureCoordinate = new Vector2(0, 0);
                vertices[i * 4 + 1].TextureCoordinate = new Vector2(1, 0);
                vertices[i * 4 + 2].TextureCoordinate = new Vector2(1, 1);
                vertices[i * 4 + 3].TextureCoordinate = new Vector2(0, 1);
            }
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        protected override void LoadContent()
        {
            texture = content.Load<Texture2D>(settings.TextureName);
            effect = new BasicEffect(GraphicsDevice) { TextureEnabled = true, VertexColorEnabled = true, Texture = texture };
            base.LoadContent();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds one particle; when the system already holds its maximum the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (particleCount == particles.Length) return;

            velocity *= settings.EmitterVelocitySensitivity;
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            particles[particleCount++] = new ParticleVertex
            {
                Position = position,
                Velocity = velocity,
                Random = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256)),
                Time = currentTime
            };
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
            hasCamera = true;
        }

        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Retired particles are replaced by the last live one, so the live ones stay packed.
            for (int i = 0; i < particleCount; )
            {
                if (currentTime - particles[i].Time > Lifetime(ref particles[i]))
                    particles[i] = particles[--particleCount];
                else
                    i++;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!hasCamera || texture == null) return;
            hasCamera = false;
            if (particleCount == 0) return;

            Matrix cameraWorld = Matrix.Invert(view);
            for (int i = 0; i < particleCount; i++)
                WriteQuad(ref particles[i], i * 4, cameraWorld.Right, cameraWorld.Up);

            GraphicsDevice device = GraphicsDevice;
            device.BlendState = settings.BlendState;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;

            effect.View = view;
            effect.Projection = projection;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, particleCount * 4, indices, 0, particleCount * 2);

            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
            base.Draw(gameTime);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// With DurationRandomness 0 every particle lives Duration; with 1, anywhere from zero up to
        /// Duration (Random.R picks where).
        /// </summary>
        private float Lifetime(ref ParticleVertex particle)
        {
            return (float)settings.Duration.TotalSeconds * (1 - settings.DurationRandomness * particle.Random.R / 255f);
        }

        private void WriteQuad(ref ParticleVertex particle, int vertex, Vector3 right, Vector3 up)
        {
            float age = currentTime - particle.Time;
            float lifetime = Lifetime(ref particle);
            float normalizedAge = lifetime > 0 ? MathHelper.Clamp(age / lifetime, 0, 1) : 1;

            // The speed eases linearly from the start speed to EndVelocity times it over the
            // lifetime; gravity adds on top.
            float startSpeed = particle.Velocity.Length();
            float travelled = (startSpeed * normalizedAge + startSpeed * (settings.EndVelocity - 1) * normalizedAge * normalizedAge / 2) * lifetime;
            Vector3 position = particle.Position + settings.Gravity * age * age / 2;
            if (startSpeed > 0) position += particle.Velocity / startSpeed * travelled;

            float sizeRandom = particle.Random.G / 255f;
            float size = MathHelper.Lerp(
                MathHelper.Lerp(settings.MinStartSize, settings.MaxStartSize, sizeRandom),
                MathHelper.Lerp(settings.MinEndSize, settings.MaxEndSize, sizeRandom), normalizedAge) / 2;

            float rotation = MathHelper.Lerp(settings.MinRotateSpeed, settings.MaxRotateSpeed, particle.Random.A / 255f) * age;
            float cos = (float)Math.Cos(rotation), sin = (float)Math.Sin(rotation);
            Vector3 x = (right * cos + up * sin) * size;
            Vector3 y = (up * cos - right * sin) * size;

            // Fades in fast and out slowly: 0 at birth and death, about 1 at a third of the life.
            Color color = Color.Lerp(settings.MinColor, settings.MaxColor, particle.Random.B / 255f);
            color.A = (byte)(color.A * MathHelper.Clamp(normalizedAge * (1 - normalizedAge) * (1 - normalizedAge) * 6.7f, 0, 1));

            vertices[vertex].Position = position - x + y;
            vertices[vertex + 1].Position = position + x + y;
            vertices[vertex + 2].Position = position + x - y;
            vertices[vertex + 3].Position = position - x - y;
            for (int i = 0; i < 4; i++)
                vertices[vertex + i].Color = color;
        }

        #endregion
    }
}
