/*
 * A PopupScreen that passes its popup type and optional quest description straight to the base.
 */
namespace ZenreZo.Screens
{
    class PauseScreen : PopupScreen
    {
        public PauseScreen(EPopupType type, string QuestDescription = "")
            : base(type, QuestDescription)
        {
        }
    }
}
