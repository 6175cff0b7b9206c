/*
 * The collision shapes of one placement. Centers are offsets from the placement's position and
 * sizes are multiplied by its scale; a box marked IsTrigger becomes a trigger volume instead.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace NRDataLibrary
{
    public class ColliderInfo
    {
        [ContentSerializer(Optional = true)]
        public List<BoxCollider> BoxColliders { get; set; }

        [ContentSerializer(Optional = true)]
        public List<CapsuleCollider> CapsuleCollider { get; set; }

        [ContentSerializer(Optional = true)]
        public List<SphereCollider> SphereCollider { get; set; }
    }

    public class ColliderData
    {
        public Vector3 Center { get; set; }
        public bool IsTrigger { get; set; }
    }

    public class BoxCollider : ColliderData
    {
        public Vector3 Size { get; set; }
    }

    public class SphereCollider : ColliderData
    {
        public float Radius { get; set; }
    }

    public class CapsuleCollider : ColliderData
    {
        public float Height { get; set; }
        public float Radius { get; set; }
    }
}
