/*
 * Base of the game's screens: a UI library screen that also knows the screen scale, the back
 * buffer's height against the 720 lines the UI is laid out for.
 */
namespace ZenreZo.Screens
{
    public class ScreenWrapper : Screen
    {
        public ScreenWrapper(string name)
            : base(name)
        {
        }

        protected float screenScale
        {
            get { return 720f / ZenreZo.UI._UI.Device.PresentationParameters.BackBufferHeight; }
        }
    }
}
