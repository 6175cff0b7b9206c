/*
 * Shows a tutorial message as pulsing green text that fades in, and opens the pause menu on Start
 * unless the scroll is visible.
 */
using System;
using Microsoft.Xna.Framework;
using ZenreZo.UI;

namespace ZenreZo.Screens
{
    public class TutorialScreen : ScreenWrapper
    {
        public TutorialScreen(string inputText)
            : base("Tutorial")
        {
            var text = new WidgetText {
                Position = new Vector3(_UI.XL + _UI.XM / 10f, _UI.SYM + _UI.SYM / 1.25f, 0),
                Size = new Vector3(0f, 40f / screenScale, 0f),
                Align = E_Align.None,
                FontStyle = _UI.Store_FontStyle.Get("Default").Copy()
            };
            text.String = inputText;
            text.ColorBase = Color.LawnGreen;
            // Two sine-wave font effects cycle the colour toward white and pulse the glyph scale
            // between the given bounds.
            text.AddFontEffect(new FontEffect_ColorLerp(0.03125f, 1.5f, 3f, new SpriteColors(Color.White), E_LerpType.SinWave));
            text.AddFontEffect(new FontEffect_Scale(0.03125f, 0.75f, 3f, 1f, 1.5f, 1f, 2f, E_LerpType.SinWave));
            Add(text);

            var textStart = new Timeline("start", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
            // Alpha moves from -1 to 0, fading the text in over 0.25 s.
            textStart.AddEffect(new TimelineEffect_Alpha(-1f, 0f, E_LerpType.Linear));
            text.AddTimeline(textStart);
        }
		
		protected override void OnInit()
        {
			SetScreenTimers(0.25f, 0.25f);
		}

        protected override void OnProcessInput(Input input)
        {
            if (input.ButtonJustPressed(Input.EButton.Start)) {
                // Pausing is refused while the scroll is showing. Otherwise drawing is hidden
                // first, and the pause menu's resume paths show it again.
                if (!Game1.Instance.Scroll.isVisible) {
                    Game1.Instance.DrawManager.Hide();
                    _UI.Screen.AddScreen(new InGameMenuScreen());
                } else {
                    Console.WriteLine("Can't pause game when scroll showing");
                }
            }
        }
    }
}
