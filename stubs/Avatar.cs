/*
 * Stands in for XNA 4.0's Xbox avatar API (AvatarDescription, AvatarRenderer, IAvatarAnimation and
 * their enums, in Microsoft.Xna.Framework.GamerServices as in XNA 4.0) and for the namespace
 * Microsoft.Xna.Framework.Avatar, which the code imports but takes nothing from. A description is
 * a few bytes (a profile's own, or random) that give the avatar's height and body type; the
 * renderer draws a plain box of that height standing at World, on a small fixed skeleton of three
 * bones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Avatar
{
    internal static class AvatarNamespaceAnchor
    {
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male
    }

    public enum AvatarRendererState
    {
        Available
    }

    /// <summary>
    /// The bones of the stand-in skeleton; each value is the bone's index (0 is the root).
    /// </summary>
    public enum AvatarBone
    {
        KneeLeft = 1,
        Head = 2
    }

    public struct AvatarExpression
    {
    }

    public interface IAvatarAnimation
    {
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        TimeSpan CurrentPosition { get; set; }
        AvatarExpression Expression { get; }
        TimeSpan Length { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    public class AvatarDescription
    {
        private const int DescriptionSize = 16;
        private static readonly Random random = new Random();

        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        public byte[] Description { get; private set; }

        public bool IsValid
        {
            get { return Description != null && Description.Length >= 2; }
        }

        /// <summary>
        /// Height in metres, from 1.5 to 1.9.
        /// </summary>
        public float Height
        {
            get { return 1.5f + Description[0] / 255f * 0.4f; }
        }

        public AvatarBodyType BodyType
        {
            get { return (Description[1] & 1) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male; }
        }

        public static AvatarDescription CreateRandom()
        {
            var data = new byte[DescriptionSize];
            lock (random)
                random.NextBytes(data);
            return new AvatarDescription(data);
        }

        /// <summary>
        /// Completes at once, calling the callback before it returns. The avatar is the profile's
        /// own: the same description for the same gamertag each time.
        /// </summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            int seed = 0;
            foreach (char c in gamer.Gamertag)
                seed = seed * 31 + c;
            var data = new byte[DescriptionSize];
            new Random(seed).NextBytes(data);
            return new CompletedAsyncResult(new AvatarDescription(data), callback, state);
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return (AvatarDescription)((CompletedAsyncResult)result).Result;
        }
    }

    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 3;

        private static VertexPositionNormalTexture[] box;
        private readonly AvatarDescription description;
        private BasicEffect effect;

        public AvatarRenderer(AvatarDescription description)
        {
            this.description = description;
            float height = description.Height;
            BindPose = new ReadOnlyCollection<Matrix>(new[]
                {
                    Matrix.Identity,
                    Matrix.CreateTranslation(0.1f, 0.28f * height, 0),
                    Matrix.CreateTranslation(0, 0.9f * height, 0)
                });
            ParentBones = new ReadOnlyCollection<int>(new[] { -1, 0, 0 });
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public AvatarRendererState State
        {
            get { return AvatarRendererState.Available; }
        }

        /// <summary>
        /// Each bone's transform relative to its parent.
        /// </summary>
        public ReadOnlyCollection<Matrix> BindPose { get; private set; }

        /// <summary>
        /// Each bone's parent index; -1 for the root.
        /// </summary>
        public ReadOnlyCollection<int> ParentBones { get; private set; }

        /// <summary>
        /// Draws a box of the avatar's height with its base at World; the animation is not shown.
        /// </summary>
        public void Draw(IAvatarAnimation animation)
        {
            if (effect == null)
            {
                effect = new BasicEffect(GamerServicesComponent.CurrentGame.GraphicsDevice);
                effect.EnableDefaultLighting();
            }
            if (box == null)
                box = CreateBox();

            GraphicsDevice device = effect.GraphicsDevice;
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullNone;

            effect.World = Matrix.CreateScale(0.5f, description.Height, 0.3f) * World;
            effect.View = View;
            effect.Projection = Projection;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(PrimitiveType.TriangleList, box, 0, box.Length / 3);
        }

        /// <summary>
        /// A unit cube standing on the origin: two triangles for each face.
        /// </summary>
        private static VertexPositionNormalTexture[] CreateBox()
        {
            var vertices = new List<VertexPositionNormalTexture>();
            Vector3[] normals = { Vector3.Right, Vector3.Left, Vector3.Up, Vector3.Down, Vector3.Backward, Vector3.Forward };
            foreach (Vector3 normal in normals)
            {
                var side1 = new Vector3(normal.Y, normal.Z, normal.X);
                Vector3 side2 = Vector3.Cross(normal, side1);
                Vector3[] corners = { normal - side1 - side2, normal - side1 + side2, normal + side1 + side2, normal + side1 - side2 };
                foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
                    vertices.Add(new VertexPositionNormalTexture(corners[i] * 0.5f + new Vector3(0, 0.5f, 0), normal, Vector2.Zero));
            }
            return vertices.ToArray();
        }

        public void Dispose()
        {
            if (effect != null)
                effect.Dispose();
        }
    }
}
