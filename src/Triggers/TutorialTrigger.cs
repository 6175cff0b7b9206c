/*
 * Shows a button prompt with its message when a character touches the trigger, then disposes the
 * owning entity.
 */
using Microsoft.Xna.Framework;
using ZenreZo.UI;
namespace ZenreZo.Triggers
{
    public class TutorialTrigger : Triggerable
    {
        private string actionButton;
        private string message;

        public TutorialTrigger(string ActionButton, string Message)
        {
            actionButton = ActionButton;
            message = Message;
        }

        protected override void OnCollide(Character character)
        {
            PopupButton.DisplayButton(actionButton, message);
            OwnerEntity.Dispose();
        }
    }
}
