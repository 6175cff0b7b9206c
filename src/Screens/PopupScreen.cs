/*
 * A question over the current screen: A confirms, B cancels, and either closes the popup. Confirm
 * quits the game (Quit), switches the level manager's mode (PracticeMode, TrialMode; the pause
 * menu underneath reacts to PracticeModeDirty) or deletes the active player's saved data
 * (ConfirmDelete). The question is the given text, or for an empty text one that names the action.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.Screens
{
    public class PopupScreen : ScreenWrapper
    {
        private readonly EPopupType _type;

        /// <summary>
        /// The type is kept for the Confirm branch. ConfirmDelete has no default question, so it
        /// shows only the text that was passed.
        /// </summary>
        public PopupScreen(EPopupType type, string text = "")
            : base("Popup")
        {
            _type = type;
            if (text == "")
            {
                if (type == EPopupType.Quit)
                    text = "QUIT GAME?";
                else if (type == EPopupType.PracticeMode)
                    text = "SWITCH TO PRACTICE MODE?";
                else if (type == EPopupType.TrialMode)
                    text = "SWITCH TO TRIALS MODE?";
            }

            // A dimmed band at 75% black, spanning the full width and a third of the height,
            // centred on the screen and drawn on layer 10 below the texts.
            var panel = new WidgetGraphic
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0),
                Size = new Vector3(_UI.SX, _UI.SY / 3f, 0),
                Align = E_Align.Center,
                ColorBase = Color.Black,
                Alpha = 0.75f,
                Layer = 10
            };
            panel.AddTexture("null");
            Add(panel);

            // Bottom-aligned to the panel's centre, so the question sits just above the middle
            // line. Heights are divided by screenScale, so 40 becomes 60 on a 1080-line back
            // buffer.
            var question = new WidgetText
            {
                Size = new Vector3(0, 40f / screenScale, 0),
                Align = E_Align.Bottom,
                ParentAttach = E_Align.Center,
                FontStyleName = "Default",
                String = text,
                ColorBase = Color.LightGray,
                Layer = 11
            };
            question.Parent(panel);
            Add(question);

            // Top-aligned 20 scaled units below the panel's centre, which gives the answers their
            // own line with a gap under the question.
            var answers = new WidgetText
            {
                Position = new Vector3(0, 20f / screenScale, 0),
                Size = new Vector3(0, 40f / screenScale, 0),
                Align = E_Align.TopCenter,
                ParentAttach = E_Align.Center,
                FontStyleName = "Default",
                String = "[[A]] YES     [[B]] NO",
                ColorBase = Color.LightGray,
                Layer = 11
            };
            answers.Parent(panel);
            Add(answers);

            // The start and end timelines move the panel's alpha effect from -1 to 0 and back over
            // 0.25 seconds, the same length as the screen timers set in OnInit.
            var start = new Timeline("start", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
            start.AddEffect(new TimelineEffect_Alpha(-1f, 0f, E_LerpType.Linear));
            panel.AddTimeline(start);
            var end = new Timeline("end", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
            end.AddEffect(new TimelineEffect_Alpha(0f, -1f, E_LerpType.Linear));
            panel.AddTimeline(end);
        }

        protected override void OnInit()
        {
            SetScreenTimers(0.25f, 0.25f);
        }

        protected override void OnProcessInput(Input input)
        {
            // Confirm and Cancel are control indices 5 and 6, the same indices as the A and B
            // buttons.
            if (input.ButtonJustPressed(Input.EButton.Confirm))
            {
                if (_type == EPopupType.Quit)
                    Game1.Instance.Exit();
                else if (_type == EPopupType.PracticeMode)
                    LevelManager.Instance.SwitchToPracticeMode();
                else if (_type == EPopupType.TrialMode)
                    LevelManager.Instance.SwitchToTrialsMode();
                else if (_type == EPopupType.ConfirmDelete)
                    Game1.Instance.ActivePlayer.DeletePlayerData();
                _UI.Screen.SetNextScreen(null);
            }
            else if (input.ButtonJustPressed(Input.EButton.Cancel))
            {
                // Cancel leaves the game, the mode and the saved data untouched.
                _UI.Screen.SetNextScreen(null);
            }
        }
    }
}
