/*
 * Stands in for a physical gamepad: a virtual SDL game controller, driven from the keyboard, that
 * GamerServicesComponent adds when no gamepad is connected at start. MonoGame's GamePad reads it
 * like a real pad. Arrow keys = left stick, I/J/K/L = right stick up/left/down/right, A/B/X/Y = the
 * A/B/X/Y buttons, Enter = Start, Backspace = Back, Q/E = left/right shoulder, Z/C = left/right
 * trigger.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    internal class VirtualController : GameComponent
    {
        private const string SdlLibrary = "libSDL2-2.0.so.0";
        private const int GameControllerType = 1;

        /// <summary>
        /// The key for each SDL game controller button, in SDL's button order: A, B, X, Y, Back,
        /// Guide, Start, LeftStick, RightStick, LeftShoulder, RightShoulder (the rest are unused).
        /// </summary>
        private static readonly Keys[] buttonKeys =
        {
            Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Back, Keys.None, Keys.Enter, Keys.None, Keys.None, Keys.Q, Keys.E
        };

        private IntPtr joystick;

        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);

        [DllImport(SdlLibrary)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        public VirtualController(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(GameControllerType, 6, 15, 0));
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();

            for (int i = 0; i < buttonKeys.Length; i++)
            {
                if (buttonKeys[i] != Keys.None)
                    SDL_JoystickSetVirtualButton(joystick, i, (byte)(keyboard.IsKeyDown(buttonKeys[i]) ? 1 : 0));
            }

            // Axes in SDL's order: LeftX, LeftY, RightX, RightY (Y points down), TriggerLeft,
            // TriggerRight (from -32768 released to 32767 pressed).
            SetAxis(0, keyboard, Keys.Left, Keys.Right);
            SetAxis(1, keyboard, Keys.Up, Keys.Down);
            SetAxis(2, keyboard, Keys.J, Keys.L);
            SetAxis(3, keyboard, Keys.I, Keys.K);
            SDL_JoystickSetVirtualAxis(joystick, 4, keyboard.IsKeyDown(Keys.Z) ? short.MaxValue : short.MinValue);
            SDL_JoystickSetVirtualAxis(joystick, 5, keyboard.IsKeyDown(Keys.C) ? short.MaxValue : short.MinValue);

            base.Update(gameTime);
        }

        private void SetAxis(int axis, KeyboardState keyboard, Keys negative, Keys positive)
        {
            int value = (keyboard.IsKeyDown(positive) ? short.MaxValue : 0) - (keyboard.IsKeyDown(negative) ? short.MaxValue : 0);
            SDL_JoystickSetVirtualAxis(joystick, axis, (short)value);
        }
    }
}
