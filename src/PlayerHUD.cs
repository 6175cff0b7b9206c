/*
 * A HUD screen holding three widget graphics, for scroll, energy and health, and two public
 * maximum sizes. Its constructor and Update do nothing, so other code assigns and drives these
 * widgets.
 */
using UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using UIWidgets = UI.Widgets;


namespace ZenreZo
{
    public class PlayerHUD : Screen
    {
        
      WidgetGraphic _scroll;
      WidgetGraphic _energy;
      WidgetGraphic _health;

        public float maxhealthsize;
        public float maxenergysize;

    public WidgetGraphic Scroll { get { return _scroll; } set { _scroll = value; } }
    public WidgetGraphic Energy { get { return _energy; } set { _energy = value; } }
    public WidgetGraphic Health { get { return _health; } set { _health = value; } }

    public PlayerHUD()
      {
      }

        public void Update()
        {
           
        }
    }
}
