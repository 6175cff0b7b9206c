/*
 * Runs the game's components each frame from a single XNA game component. New components wait in a
 * pending list until the next unpaused Update. That Update initializes them, stores them by Id,
 * updates every managed component and then raises the late-update callback. One lock guards both
 * collections, so adds and removals from other threads cannot interleave with the update pass.
 * Pausing is static and skips the whole pass.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo
{
    class ComponentManager : GameComponent
    {
        public delegate void LateUpdate( GameTime gameTime );

        private static ComponentManager _instance;
        public LateUpdate OnLateUpdate;

        public static ComponentManager Instance
        {
            get
            {
                // The first read creates the manager, which also registers it in Game1's component
                // list, so Game1.Instance must already exist.
                if ( _instance == null ) _instance = new ComponentManager();
                return _instance;
            }
        }

        private Dictionary<uint, Component> components;

        private uint nextId;
        private static bool _isPaused = false;

        private List<Component> newComponents;
        private object componentLock;

        public static bool IsPaused
        {
            get { return _isPaused; }
            private set { _isPaused = value; }
        }

        private ComponentManager() : base( Game1.Instance )
        {
            nextId = 0;

            components = new Dictionary<uint, Component>();
            newComponents = new List<Component>();
            componentLock = new object();

            Game1.Instance.Components.Add( this );
        }

        public override void Update( GameTime gameTime )
        {
            // While paused, pending components are neither initialized nor stored, and
            // OnLateUpdate is not raised.
            if ( IsPaused ) return;

            lock ( componentLock )
            {
                if ( newComponents.Count > 0 )
                {
                    Component[] newCs = newComponents.ToArray();
                    newComponents.Clear();

                    foreach ( Component c in newCs )
                    {
                        c.Initialize();
                        // The key is the component's own Id, and Dictionary.Add throws if that key
                        // is already present.
                        components.Add( c.Id, c );
                    }
                }


                // ToList copies the values, so a component can call Remove during its own Update
                // without breaking this loop; the lock is reentrant on the same thread.
                foreach ( Component component in components.Values.ToList() )
                {
                    if ( component.IsBeingManaged ) component.Update( gameTime );
                }

                if ( OnLateUpdate != null ) OnLateUpdate( gameTime );
            }

            base.Update( gameTime );
        }

        public static void Pause()
        {
            SetPauseState( true );
        }
        public static void UnPause()
        {
            SetPauseState( false );
        }
        public static void SetPauseState( bool isPaused )
        {
            IsPaused = isPaused;
        }

        public uint Add( Component component )
        {
            uint tempId;

            lock ( componentLock )
            {
                tempId = GetNextId();
                newComponents.Add( component );
            }

            return tempId;
        }

        public void Remove( uint id )
        {
            bool result = false;
            lock ( componentLock )
            {
                // Only stored components can be removed; a component that is still pending is not
                // found, and the result is false.
                result = components.Remove( id );
            }

            System.Console.WriteLine( result.ToString() );
        }

        private uint GetNextId()
        {
            while ( components.ContainsKey( nextId ) ) nextId++;

            return nextId++;
        }

        public static void Cleanup()
        {
            // Clears both collections without taking the lock and without disposing anything.
            Instance.components.Clear();
            Instance.newComponents.Clear();
        }

        public static uint AddComponent( Component component )
        {
            return Instance.Add( component );
        }

        public static void RemoveComponent( uint id )
        {
            Instance.Remove( id );
        }

    }
}
