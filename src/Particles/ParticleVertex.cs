/*
 * Lays out one particle vertex for the GPU: a corner offset, emit position, velocity, a random
 * colour and a time, with VertexDeclaration giving each field's byte offset and shader usage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace ZenreZo.Particles
{
    struct ParticleVertex
    {
        public Short2 Corner;
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;

        /// <summary>
        /// 4 bytes of Short2 + 12 of position + 12 of velocity + 4 of colour + 4 of time = 36,
        /// matching the element offsets 0, 4, 16, 28 and 32.
        /// </summary>
        public const int SizeInBytes = 9 * 4;


        public static readonly VertexDeclaration VertexDeclaration =
            new VertexDeclaration(new VertexElement(0, VertexElementFormat.Short2, VertexElementUsage.Position, 0),
                new VertexElement(4, VertexElementFormat.Vector3, VertexElementUsage.Position, 1),
                new VertexElement(4 * 4, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElement(7 * 4, VertexElementFormat.Color, VertexElementUsage.Color, 0),
                new VertexElement(8 * 4, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0));
    }
}
