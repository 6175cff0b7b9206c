/*
 * Attaches up to ten extra models to a character and draws them so they follow the character's
 * physics body. AddModel loads each model, caches its absolute bone transforms and stores a scale
 * and a body-relative offset in parallel arrays at the same slot. Draw is reached through the draw
 * manager that the constructor registers with. It walks the slots in order, builds each world
 * matrix from the bone transform, scale, body rotation and translated offset, and then resets its
 * slot counter.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BEPUphysics;
using BEPUphysics.Constraints;
using BEPUphysics.Entities;
using BEPUphysics.EntityStateManagement;
using BEPUphysics.MathExtensions;
using BEPUphysics.PhysicsProperties;
using BEPUphysics.Settings;

namespace ZenreZo.Components
{
    public class Addons : Component, IDraw
    {
        protected PhysicsBody characterPhysicsBody;

        /// <summary>
        /// Parallel arrays indexed by slot. AddModel fills them in order from slot 0, so the first
        /// null model marks the end of the used slots.
        /// </summary>
        private Model[] models = new Model[10];
        private Vector3[] positions = new Vector3[10];
        private Matrix[] scales = new Matrix[10];

        private int modelCount = 0;
        private int positionCount = 0;

        private Dictionary<Model, Matrix[]> transforms;

        private Matrix scale;
        private Vector3 dimens;

        private Model model;
        public Model Model
        {
            get { return model; }
            set { model = value; }
        }

        public Addons(Character owner, Vector3 dimensions)
        {
            // Registration happens before any model is added, so Draw can run with every slot
            // empty and then draws nothing.
            Game1.Instance.DrawManager.Add(this);

            dimens = dimensions;
            characterPhysicsBody = owner.PhysicsBody;
            transforms = new Dictionary<Model, Matrix[]>();
        }

        public virtual void Draw(Camera camera)
        {
            foreach(Model model in models)
            {
                if (model == null)
                    break;

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        // Order matters: bone transform, then scale, then the body's rotation,
                        // then the move to the offset point; positionCount picks the scale and
                        // offset stored in the same slot as this model.
                        effect.World = transforms[model][mesh.ParentBone.Index] * scales[positionCount] * Matrix.CreateFromQuaternion(characterPhysicsBody.Rotation) * Matrix.CreateTranslation(CalculateRelativePosition(positions[positionCount]));
                        effect.View = camera.View;
                        effect.Projection = camera.Projection;
                    }
                    mesh.Draw();
                }
                positionCount++;
            }
            positionCount = 0;
        }

        public void AddModel(string modelLocation, Vector3 offset, float scaling)
        {
            // Only ten slots exist; an eleventh call throws IndexOutOfRangeException.
            models[modelCount] = Game1.Instance.Content.Load<Model>(modelLocation);
            // The same asset loaded twice can return the same Model instance, so this check avoids
            // adding a duplicate key.
            if (!transforms.ContainsKey(models[modelCount]))
            {
                transforms.Add(models[modelCount], new Matrix[models[modelCount].Bones.Count]);
            }
            models[modelCount].CopyAbsoluteBoneTransformsTo(transforms[models[modelCount]]);
            // Scaling is per axis: dimensions (1,2,1) with scaling 0.5 gives (0.5,1,0.5).
            scales[modelCount] = Matrix.CreateScale(dimens * scaling);
            positions[modelCount] = offset;
            modelCount++;
        }

        public Vector3 CalculateRelativePosition(Vector3 Position)
        {
            float relativeX = Position.X;
            float relativeY = Position.Y;
            float relativeZ = Position.Z;
            Vector3 relativePosition = characterPhysicsBody.Position;
            // Each offset component moves along the body's own axes: offset (0,2,-1) yields body
            // position plus 2 times Up plus 1 times Backward.
            relativePosition += relativeX > 0 ? relativeX * characterPhysicsBody.Orientation.Right : -relativeX * characterPhysicsBody.Orientation.Left;
            relativePosition += relativeY > 0 ? relativeY * characterPhysicsBody.Orientation.Up : -relativeY * characterPhysicsBody.Orientation.Down;
            relativePosition += relativeZ > 0 ? relativeZ * characterPhysicsBody.Orientation.Forward : -relativeZ * characterPhysicsBody.Orientation.Backward;
            return relativePosition;
        }

        public bool IsTransparent()
        {
            return false;
        }
    }
}
