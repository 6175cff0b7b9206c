using System;
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.Triggers
{
    /// <summary>
    ///This class represents anything that can happen when a
    ///play or enemy triggers a script.
    /// </summary>
    public abstract class Triggerable : Component
    {
        /// <summary>
        /// Called when the character collides with the trigger (also called the owner entity)
        /// </summary>
        /// <param name="character">The character that collided with the entity.</param>
        protected abstract void OnCollide(Character character);

        /// <summary>
        /// An instance of the trigger. This lets the children of this class access the properties and the content
        /// of the trigger.
        /// </summary>
          protected Trigger Trigger;

        /// <summary>
        /// Gets the position of the trigger.
        /// </summary>
         public Vector3 Position
        {
            get { return Trigger == null ? Vector3.Zero : Trigger.Position; }
        }

        /// <summary>
        /// Gets rotation of the trigger.
        /// </summary> 
         public Quaternion Rotation
        {
            get { return Trigger == null ? Quaternion.Identity : Trigger.Rotation; }
        }

        /// <summary>
        /// Called when the resources for this object should be initialized after construction.
        /// </summary>
        public override void Initialize()
        {
            // Make sure that the owner actually has a trigger component and obtain it
            this.Trigger = OwnerEntity.GetComponent<Trigger>();
            if (Trigger == null) throw new NullReferenceException("Trigger component did not exist on owner entity");

            // Set up collision handling
            this.Trigger.OnTriggerEnter += OnCollide;
        }
    }
}
