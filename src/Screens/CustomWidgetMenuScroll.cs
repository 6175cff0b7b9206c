/*
 * The game's vertical menus: a WidgetMenuScroll that, as WidgetMenuBaseWrapper does for left and
 * right, plays "MenuClick" when up or down moves the focus and "MenuError" when the focus is
 * already at that end.
 */
namespace ZenreZo.Screens
{
    public class CustomWidgetMenuScroll : WidgetMenuScroll
    {
        private int myCurrentNode;

        public CustomWidgetMenuScroll(E_MenuType type)
            : base(type)
        {
            myCurrentNode = CurrentNode;
        }

        protected override void OnProcessInput(Input input)
        {
            base.OnProcessInput(input);
            float AutoRepeatDelay = _UI.AutoRepeatDelay;
            float AutoRepeatRepeat = _UI.AutoRepeatRepeat;
            if (input.ButtonAutoRepeat(Input.Button.Up, AutoRepeatDelay, AutoRepeatRepeat)
                || input.ButtonAutoRepeat(Input.Button.Down, AutoRepeatDelay, AutoRepeatRepeat))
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
            myCurrentNode = CurrentNode;
        }
    }
}
