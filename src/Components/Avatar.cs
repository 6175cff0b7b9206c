/*
 * Wraps an avatar renderer and a blended animation and keeps them tied to an owning character's
 * physics body. Update advances the blend and then rebuilds world-space bone matrices from it.
 * Draw and DrawShadow place the renderer at the body's position lowered by its half height, and
 * only Draw raises AfterDraw. PlayAnimation will not switch clips until at least 300 ms have
 * passed since the last switch, which PlayAnimationWithoutBlend gets round by setting the timer to
 * that minimum after it plays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using System.Threading;
using ZenreZo.Components;

namespace ZenreZo.Components
{
    public class Avatar : Component, IDrawShadow, IDraw
    {
        /// <summary>
        /// Minimum milliseconds a clip runs before PlayAnimation will switch away from it;
        /// GetAnimationLength also returns it when no animations are loaded.
        /// </summary>
        private const int minAnimationPlayMiliseconds = 300;

        public delegate void AfterDrawEvent();

        private AfterDrawEvent _afterDraw;

        protected PhysicsBody characterPhysicsBody;

        /// <summary>
        /// Milliseconds since the last accepted switch. It starts at 0, so switches requested
        /// during the first 300 ms of updates are ignored.
        /// </summary>
        private float timeSinceAnimationStarted;
        private bool loopAnimation;

        public AvatarRenderer Renderer { get; set; }
        public AnimationType CurrentAnimation { get; set; }
        public AvatarDescription Description { get; set; }
        public IAvatarAnimation[] Animations { get; private set; }
        public AvatarBlendedAnimation blendedAnimation { get; private set; }

        private List<Matrix> bones;
        public List<Matrix> Bones
        {
            get 
            {
                // Filled on first read with BoneCount identity matrices, so BonesToWorldSpace can
                // index every bone before any world transforms exist.
                if (bones == null)
                    bones = GetInitialBones();
                return bones; 
            }
        }


        public event AfterDrawEvent AfterDraw
        {
            add
            {
                AfterDrawEvent before;
                AfterDrawEvent after;
                // Snapshots the field, builds the combined delegate and publishes it only if the
                // field still holds the snapshot; otherwise it re-reads and retries, so concurrent
                // subscriptions are not lost.
                do
                {
                    before = _afterDraw;
                    after = (AfterDrawEvent) Delegate.Combine(before, value);
                } while (Interlocked.CompareExchange(
                            ref _afterDraw, after, before)
                         != before);
            }
            remove
            {
                AfterDrawEvent before;
                AfterDrawEvent after;
                do
                {
                    before = _afterDraw;
                    after = (AfterDrawEvent) Delegate.Remove(before, value);
                } while (Interlocked.CompareExchange(
                            ref _afterDraw, after, before)
                         != before);
            }
        }

        public Avatar(AvatarDescription description, Character owner)
            : this(description)
        {
            characterPhysicsBody = owner.PhysicsBody;
            Game1.Instance.DrawManager.Add(this);
        }

        public Avatar(AvatarDescription description)
        {
            // Animations is indexed by the AnimationType value cast to int, so every value used
            // with it must be a valid index into this array.
            Animations = CustomAnimations.GetAnimations();

            CurrentAnimation = AnimationType.Idle;
            blendedAnimation = new AvatarBlendedAnimation(Animations[(int)CurrentAnimation]);

            // Must run before the next line, because UpdateDescription is what creates Renderer.
            UpdateDescription(description);
            Renderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(180f));
        }

        /// <summary>
        /// For each connected player whose Description equals this avatar's, starts an async fetch
        /// of that gamer's description. The callback stores the result on the player and rebuilds
        /// this avatar's renderer from it.
        /// </summary>
        private void OnDescriptionChanged(object sender, EventArgs e)
        {
            //If more players connect with the same description, this event will
            //be trigged over and over. In that case we must get the description
            //new from the player it belongs
            foreach (Player connectedPlayer in Game1.Instance.ConnectedPlayers)
            {
                if (connectedPlayer == null) continue;
                if (connectedPlayer.Description == Description)
                {
                    Gamer g = connectedPlayer.Gamer;
                    //Get the new description from the gamer
                    AvatarDescription.BeginGetFromGamer(g, delegate(IAsyncResult result)
                    {
                        // The player was passed as the async state, which tells the callback which
                        // player to update.
                        Player n = (Player)result.AsyncState;
                        n.Description = AvatarDescription.EndGetFromGamer(result);

                        UpdateDescription(n.Description);
                    }, connectedPlayer);
                }
            }
        }

        /// <summary>
        /// The previous renderer is disposed before it is replaced. The new one is skipped by the
        /// draw methods until its State becomes Available.
        /// </summary>
        public void UpdateDescription(AvatarDescription description)
        {
            Description = description;
            if (Renderer != null) Renderer.Dispose();
            Renderer = new AvatarRenderer(description);
        }

        protected void RaiseAfterDraw()
        {
            if (_afterDraw != null)
                _afterDraw();
        }

        public override void Dispose()
        {
            Renderer.Dispose();
            Renderer = null;
            Description = null;
            base.Dispose();
        }

        public virtual void Draw(Camera camera)
        {
            // The renderer loads asynchronously, so drawing is skipped until it reports Available.
            if (Renderer == null || Animations == null || Renderer.State != AvatarRendererState.Available)
                return;

            Renderer.World = GetWorldMatrix(characterPhysicsBody.Position);
            Renderer.View = camera.View;
            Renderer.Projection = camera.Projection;

            Renderer.Draw(blendedAnimation);

            // Subscribers run after the main draw only, not after the shadow pass or
            // DrawAtPosition.
            RaiseAfterDraw();
        }

        public virtual void DrawShadow(Matrix view, Matrix projection)
        {
            if (Renderer == null || Animations == null || Renderer.State != AvatarRendererState.Available)
                return;

            Renderer.World = GetWorldMatrix(characterPhysicsBody.Position);
            Renderer.View = view;
            Renderer.Projection = projection;

            Renderer.Draw(blendedAnimation);
        }

        public virtual void DrawAtPosition(Vector3 position, Quaternion rotation, Matrix view, Matrix projection)
        {
            // Uses the given transform directly, with no half-height offset and no check of the
            // renderer's state.
            Renderer.World = Matrix.CreateFromQuaternion(rotation) * Matrix.CreateTranslation(position);
            Renderer.View = view;
            Renderer.Projection = projection;

            Renderer.Draw(blendedAnimation);
        }

        protected virtual Matrix GetWorldMatrix(Vector3 position)
        {
            // Lowers the body position by half its height, so a body at Y 5 with HalfHeight 1
            // places the avatar at Y 4.
            position.Y -= characterPhysicsBody.HalfHeight;
            return Matrix.CreateFromQuaternion(characterPhysicsBody.Rotation) * Matrix.CreateTranslation(position);
        }

        public override void Update(GameTime gameTime)
        {
            if (Animations == null) return;

            // Adds only the Milliseconds component of the frame time, so a 16.7 ms frame adds 16.
            timeSinceAnimationStarted += gameTime.ElapsedGameTime.Milliseconds;

            blendedAnimation.Update(gameTime.ElapsedGameTime, loopAnimation);
            // Bones are rebuilt after the blend advances. Root bones use the Renderer.World left
            // by the most recent draw call.
            BonesToWorldSpace();
        }

        public int GetAnimationLength(AnimationType animation)
        {
            if (Animations == null || Animations.Length == 0)
                return minAnimationPlayMiliseconds;

            return (int) Animations[(int) animation].Length.TotalMilliseconds;
        }

        //Changed the animation but dont do the blend
        public void PlayAnimationWithoutBlend(AnimationType animation, bool loopAnimation, bool resetAnimationIfAlreadyPlaying = false)
        {
            // The 300 ms gate still applies here. Afterwards the timer is set to the minimum, so
            // the next PlayAnimation call is not blocked.
            PlayAnimation(animation, loopAnimation, resetAnimationIfAlreadyPlaying, true);
            timeSinceAnimationStarted = minAnimationPlayMiliseconds;
        }
        
        public virtual void PlayAnimation(AnimationType animation, bool loopAnimation,
            bool resetAnimationIfAlreadyPlaying = false, bool playWithoutBlending = false)
        {
            // The loop flag is stored even when the switch is rejected below, so it also changes
            // how the clip already playing loops.
            this.loopAnimation = loopAnimation;

            if (!resetAnimationIfAlreadyPlaying && animation == CurrentAnimation)
                return;

            // Requests are dropped rather than queued, so a caller has to ask again once the
            // minimum has passed.
            if (timeSinceAnimationStarted < minAnimationPlayMiliseconds)
                return;

            timeSinceAnimationStarted = 0;

            CurrentAnimation = animation;
            if (playWithoutBlending)
                blendedAnimation.PlayWithoutBlending(Animations[(int)animation]);
            else
                blendedAnimation.Play(Animations[(int)animation]);
        }

        protected virtual void BonesToWorldSpace()
        {
            if (Bones == null || Renderer == null || Renderer.State != AvatarRendererState.Available)
                return;

            var bindPose = Renderer.BindPose;
            var absoluteBoneTransforms = blendedAnimation.BoneTransforms;
            var parentBones = Renderer.ParentBones;
            // Each bone's world matrix is its blended transform times its bind pose times its
            // parent's world matrix, with bones whose parent is -1 using Renderer.World.
            // Bones[parent] only holds this frame's value if the parent's index is lower than the
            // child's.
            for (int i = 0; i < AvatarRenderer.BoneCount; ++i)
            {
                Matrix parent = (parentBones[i] == -1) ? Renderer.World : Bones[parentBones[i]];
                Bones[i] = Matrix.Multiply(Matrix.Multiply(absoluteBoneTransforms[i], bindPose[i]), parent);
            }
        }

        protected static List<Matrix> GetInitialBones()
        {
            var bones = new List<Matrix>(AvatarRenderer.BoneCount);

            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bones.Add(Matrix.Identity);

            return bones;
        }

        /// <summary>
        /// Avatars always report themselves as opaque.
        /// </summary>
        public bool IsTransparent()
        {
            return false;
        }
    }
}
