/*
 * Shows a full-screen logo that depends on the game version, then moves to the start screen after
 * a fixed time or when Start or A is pressed. The countdown subtracts each frame's time from
 * length, so the logo stays until the frame times add up to 3.5.
 */
using System;
using UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace ZenreZo.Screens
{
    class SplashScreen : ScreenWrapper
    {
        private float length = 3.5f;
        public SplashScreen()
            : base("SplashScreen")
        {
            WidgetGraphic graphic = new WidgetGraphic()
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0),
                Size = new Vector3(_UI.SX, _UI.SY, 0),
                Align = E_Align.CenterAll,
                ColorBase = new SpriteColors(Color.White, Color.White, Color.White, Color.White),
                Scale = new Vector2(.8f, .8f)
            };
            // A version other than these two gets no texture, so the screen shows nothing until it
            // moves on.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                graphic.AddTexture("ObveRen", 0, 0, 1, 1);
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                graphic.AddTexture("ObveRen2", 0, 0, 1, 1);
            }

            Add(graphic);
        }
        protected override void OnUpdate(float frameTime)
        {
            length -= frameTime;
            // If each frame time were 1/60, the countdown would end after 210 frames.
            if (length <= 0)
                _UI.Screen.SetNextScreen(new StartScreen());
        }
        protected override void OnProcessInput(Input input)
        {
            if (input.ButtonJustPressed(Buttons.Start) || input.ButtonJustPressed(Buttons.A))
            {
                _UI.Screen.SetNextScreen(new StartScreen());
            }
        }
    }
}
