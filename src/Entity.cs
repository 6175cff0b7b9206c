/*
 * Stores an entity's components in lists keyed by type and manages their lifetime. AddComponent
 * sets the owner, files the component and registers it with its manager; the getters read the
 * lists; Dispose disposes every component and empties the entity, after which lookups find nothing
 * and additions are ignored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo
{
    public class Entity : IDisposable
    {
        /// <summary>
        /// Keyed by the generic argument given to AddComponent, not the runtime type: a
        /// PhysicsModel added as AddComponent&lt;BaseModel&gt; is found by
        /// GetComponent&lt;BaseModel&gt; only.
        /// </summary>
        private Dictionary<Type, List<Component>> components;

        private object componentLock;

        public Entity()
        {
            components = new Dictionary<Type, List<Component>>();
            componentLock = new object();
        }

        public virtual void Dispose()
        {
            if (components == null)
                return;

            lock (componentLock)
            {
                foreach (var componentList in components.Values)
                {
                    foreach (var component in componentList)
                        component.Dispose();
                    componentList.Clear();
                }
                components.Clear();

                // A null dictionary marks the entity as disposed; every other method checks for
                // it.
                components = null;
            }
        }

        public bool HasComponent<T>() where T : Component
        {
            if (components == null)
                return false;

            var type = typeof(T);
            if (components.ContainsKey(type))
                return components[type].Count > 0;

            return false;
        }

        public T GetComponent<T>() where T : Component
        {
            // Returns the first component added under T, or null if there is none.
            if (HasComponent<T>())
                return components[typeof(T)][0] as T;

            return default(T);
        }

        public List<T> GetComponents<T>() where T : Component
        {
            if (HasComponent<T>())
                return components[typeof(T)].ConvertAll(component => (T)component);

            return new List<T>();
        }

        public T AddComponent<T>(T component) where T : Component
        {
            if (components == null)
                return default(T);

            component.OwnerEntity = this;
            var type = typeof(T);

            lock (componentLock)
            {
                if (!components.ContainsKey(type))
                    components.Add(type, new List<Component>());

                components[type].Add(component);
            }
            component.AddToManager();

            return component;
        }

        public void RemoveComponents<T>() where T : Component
        {
            if (HasComponent<T>())
            {
                lock (componentLock)
                {
                    // The removed components are not disposed.
                    components[typeof(T)].Clear();
                    components.Remove(typeof(T));
                }
            }
        }
    }
}
