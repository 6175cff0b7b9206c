using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Components;
using ZenreZo.Triggers;
using UI;
namespace ZenreZo.Screens
{
    /// <summary>
    /// Generic GameScrren for ZenreZo;
    /// </summary>
        
    public abstract class GameScreen : ScreenWrapper
    {
        /// <summary>
        /// A list of all the components owned by this GameScreen
        /// </summary>
         protected List<GameComponent> Components;
         protected List<Entity> Entities;

        #region Constructors

        protected GameScreen(string name)
            : base(name)
        {
            Components = new List<GameComponent>();
            Entities = new List<Entity>();
        }
        #endregion
    }
}
