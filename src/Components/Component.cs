using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ZenreZo.Components
{
    public abstract class Component : IDisposable
    {
        /// <summary>
        /// Gets or sets this component's ID.
        /// </summary>
        [ContentSerializerIgnore] public uint Id { get; set; }

        /// <summary>
        /// Gets or sets this component's owner entity, a reference to the entity that "owns" this component. If the
        /// component is not attached to an entity, its value is null.
        /// </summary>
        [ContentSerializerIgnore] public Entity OwnerEntity { get; set; }

        /// <summary>
        /// Gets whether or not this component is managed by the component manager. If the component's managed flag is
        /// set to false, no update, initialize, or other events will be raised for the component.
        /// </summary>
        [ContentSerializerIgnore]
        public bool IsBeingManaged { get; private set; }

        /// <summary>
        /// Creates a new component object.
        /// </summary>
        protected Component()
        {
            IsBeingManaged = false;
        }

        /// <summary>
        /// Adds this component object to the c omponent manager.
        /// </summary>
        public void AddToManager()
        {
            if (this.IsBeingManaged) { return; }
            this.Id = ComponentManager.AddComponent(this);
            this.IsBeingManaged = true;
        }

        /// <summary>
        /// Called when the resources for this component should be initialized after construction.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Called every frame to update any state in this component.
        /// </summary>
        /// <param name="gameTime">Snapshot of the game timing values.</param>
        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Called when the ability before its removed from its owner entity and the component manager. The default
        /// implementation of this also removes it from the manager and flags it as not being managed.
        /// </summary>
        public virtual void Dispose()
        {
            this.IsBeingManaged = false;
            ComponentManager.RemoveComponent(this.Id);
        }
    }
}
