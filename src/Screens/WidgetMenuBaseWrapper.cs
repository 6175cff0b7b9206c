/*
 * Menu base that plays a click sound when a left or right input moves the selection, and an error
 * sound when the selection stays put.
 */
using ZenreZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using ZenreZo.UI;
using XUI;

namespace ZenreZo.Screens
{
    public class WidgetMenuBaseWrapper : WidgetMenuBase
    {
        private int myCurrentNode;

        public WidgetMenuBaseWrapper() : this(UI.E_MenuType.VERTICAL) { }

        public WidgetMenuBaseWrapper(UI.E_MenuType type)
            : base(type)
        {
            // Remembers the starting selection so the first input can tell whether it moved.
            myCurrentNode = CurrentNode;
        }

        protected override void OnChange(int oldNode, int newNode)
        {
            base.OnChange(oldNode, newNode);
        }

        protected override void OnProcessInput(Input input)
        {
            // Base processing runs first, so CurrentNode already shows any move this input caused;
            // comparing it with the node saved on the last pass picks the sound.
            base.OnProcessInput(input);
            float AutoRepeatDelay = _UI.AutoRepeatDelay;
            float AutoRepeatRepeat = _UI.AutoRepeatRepeat;
            if (input.ButtonAutoRepeat(E_Input.LEFT, AutoRepeatDelay, AutoRepeatRepeat)
                || input.ButtonAutoRepeat(E_Input.RIGHT, AutoRepeatDelay, AutoRepeatRepeat))
            {
                if (CurrentNode != myCurrentNode)
                {
                    AudioController.PlayClip("MenuClick");
                }
                else
                {
                    AudioController.PlayClip("MenuError");
                }

            }
            // Recorded after the comparison on every pass, so the next pass compares against this
            // pass's node.
            myCurrentNode = CurrentNode;
        }
    }




    }
