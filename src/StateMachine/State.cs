/*
 * Base for every state. A state holds its StateManager, and Update runs OnUpdate only while
 * IsEnabled is true. Disabled states stay in place but do nothing until re-enabled.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.StateMachine
{
    /// <summary>
    /// Class contains basic functionality for every state object
    /// including the default update/render functions
    /// </summary>
    public abstract class State
    {
        protected StateManager StateManager;
        public abstract void OnUpdate(GameTime gameTime);

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        /// <summary>
        /// States start enabled.
        /// </summary>
        private bool _isEnabled = true;

        protected State(StateManager stateManager)
        {
            this.StateManager = stateManager;
        }

        public void Update(GameTime gameTime)
        {
            if (IsEnabled)
            {
                OnUpdate(gameTime);
            }
        }
    }
}
