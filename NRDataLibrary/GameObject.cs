/*
 * A model placed in a level once per TransformInfo, each placement with its own colliders and
 * triggers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace NRDataLibrary
{
    public class GameObject
    {
        /// <summary>
        /// Asset name of the model; empty for an invisible object.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public string ModelPath { get; set; }

        public List<TransformInfo> Transforms { get; set; }
    }

    public class TransformInfo
    {
        [ContentSerializer(Optional = true)]
        public ColliderInfo Colliders { get; set; }

        [ContentSerializer(Optional = true)]
        public ShaderInfo ShaderInfo { get; set; }

        public Transform Transform { get; set; }

        [ContentSerializer(Optional = true)]
        public TriggerInfo Triggers { get; set; }

        /// <summary>
        /// Makes the model's own mesh the collision geometry.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public bool UseAsCollision { get; set; }
    }

    /// <summary>
    /// Drawing settings of a placement, handed on to its display model.
    /// </summary>
    public class ShaderInfo
    {
    }

    public class Transform
    {
        public Vector3 Position;

        [ContentSerializer(Optional = true)]
        public Quaternion Rotation = Quaternion.Identity;

        public Vector3 Scale = Vector3.One;

        public Transform()
        {
        }

        public Transform(Vector3 position, Vector3 scale, Quaternion rotation)
        {
            Position = position;
            Scale = scale;
            Rotation = rotation;
        }
    }
}
