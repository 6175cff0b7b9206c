/*
 * Wraps a BEPUphysics box entity built from a position, a per-axis size and a rotation. An Enabled
 * flag keeps the box's membership in the game's physics system in step; construction sets it, so
 * the box joins the simulation at once.
 */
using BEPUphysics;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Entities;
using ZenreZo.Utility;
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    /*
	 * Overview: A rotated box-shaped physics body
	 */
    class BEPUBody : Component
    {
        private readonly BEPUphysics.Entities.Entity _body;
        private bool _enabled;
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // Adding or removing happens only when the value changes, so setting the same
                // value twice never adds the body twice.
                if (value != _enabled)
                {
                    if (value)
                    {
                        Game1.Instance.PhysicsSystem.Add(_body);
                    }
                    else
                    {
                        Game1.Instance.PhysicsSystem.Remove(_body);
                    }
                }

                _enabled = value;
            }
        }

        public BEPUBody(Vector3 position, Vector3 scale, Quaternion rotation)
        {
            _body = new BEPUphysics.Entities.Prefabs.Box(position, scale.X, scale.Y, scale.Z)
            {
                Tag = this
            };
            _body.OrientationMatrix = BepuConversionUtility.RotationMatrix(rotation);

            Enabled = true;
        }
    }
}
