/*
 * Game input: each Update reads the four gamepads into one Input per pad. Controls are logical
 * indices bound by _UI.SetupControls; every button enum of the library numbers its values by
 * those indices.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.UI
{
    /// <summary>
    /// Several enums share indices: A, Select, Confirm and Input.Button.A are all 5, and B, Cancel
    /// and Input.Button.B are all 6, so each of those groups tests one control.
    /// </summary>
    public enum E_UiButton { Enter = 4, A = 5, B = 6, X = 7, Start = 9, Back = 10 }

    public enum E_Input { LEFT = 2, RIGHT = 3, Select = 5, Cancel = 6 }

    public class GameInput
    {
        /// <summary>
        /// Indexed by control. Each entry lists the pad buttons bound to that control, and any one
        /// of them makes it down; a null entry leaves the control never down.
        /// </summary>
        internal readonly Microsoft.Xna.Framework.Input.Buttons[][] Buttons;
        private readonly Input[] _inputs;

        public GameInput(int controls, int pads)
        {
            Buttons = new Microsoft.Xna.Framework.Input.Buttons[controls][];
            _inputs = new Input[pads];
            for (int i = 0; i < pads; i++)
                _inputs[i] = new Input(i, controls);
        }

        public void Update(float frameTime)
        {
            for (int pad = 0; pad < _inputs.Length; pad++)
            {
                // The pad number is cast straight to PlayerIndex, so pad 0 reads the first
                // player's gamepad, and so on.
                GamePadState state = GamePad.GetState((PlayerIndex)pad);
                // A new array is made each frame, so Input.Update can keep the old one as the
                // previous state without copying it.
                bool[] down = new bool[Buttons.Length];
                for (int c = 0; c < down.Length; c++)
                {
                    if (Buttons[c] != null)
                        foreach (var button in Buttons[c])
                            down[c] |= state.IsButtonDown(button);
                }
                _inputs[pad].Update(down, frameTime);
            }
        }

        public Input GetInput(int pad)
        {
            return _inputs[pad];
        }
    }

    public class Controller
    {
        public int PadIndex { get; private set; }

        internal Controller(int padIndex)
        {
            PadIndex = padIndex;
        }
    }

    /// <summary>
    /// One pad's controls this frame: pressed, just pressed, and auto-repeat while held.
    /// </summary>
    public class Input
    {
        public enum EButton { Confirm = 5, Cancel = 6, Start = 9 }

        public enum Button { Up = 0, Down = 1, Left = 2, Right = 3, A = 5, B = 6 }

        public Controller Controller { get; private set; }

        /// <summary>
        /// _held counts the seconds a control has stayed down since its press frame. _previousHeld
        /// keeps last frame's value for the auto-repeat crossing test.
        /// </summary>
        private bool[] _down, _previous;
        private readonly float[] _held, _previousHeld;

        internal Input(int pad, int controls)
        {
            Controller = new Controller(pad);
            _down = new bool[controls];
            _previous = new bool[controls];
            _held = new float[controls];
            _previousHeld = new float[controls];
        }

        internal void Update(bool[] down, float frameTime)
        {
            _previous = _down;
            _down = down;
            for (int c = 0; c < down.Length; c++)
            {
                _previousHeld[c] = _held[c];
                // Held time grows only while the control was also down last frame. With frames of
                // 0.016 s it reads 0 on the press frame, then 0.016, then 0.032; a release resets
                // it to 0.
                _held[c] = down[c] && _previous[c] ? _held[c] + frameTime : 0f;
            }
        }

        public bool ButtonDown(int control)
        {
            return _down[control];
        }

        public bool ButtonJustPressed(int control)
        {
            return _down[control] && !_previous[control];
        }

        /// <summary>
        /// True on the press, then once the button has been held for delay, then every repeat
        /// seconds while it stays held.
        /// </summary>
        public bool ButtonAutoRepeat(int control, float delay, float repeat)
        {
            if (ButtonJustPressed(control))
                return true;
            if (!_down[control] || _held[control] < delay)
                return false;
            // Fires on the frame the held time first reaches delay, then each time it passes a new
            // multiple of repeat beyond delay. For example, with delay 0.5 and repeat 0.1, held
            // 0.61 after 0.59 gives floors 1 and 0, so it returns true.
            return _previousHeld[control] < delay
                || Math.Floor((_held[control] - delay) / repeat) != Math.Floor((_previousHeld[control] - delay) / repeat);
        }

        /// <summary>
        /// The Enum overloads turn a value from any of the button enums into its int index and call
        /// the int versions.
        /// </summary>
        public bool ButtonDown(Enum control)
        {
            return ButtonDown(Convert.ToInt32(control));
        }

        public bool ButtonJustPressed(Enum control)
        {
            return ButtonJustPressed(Convert.ToInt32(control));
        }

        public bool ButtonAutoRepeat(Enum control, float delay, float repeat)
        {
            return ButtonAutoRepeat(Convert.ToInt32(control), delay, repeat);
        }
    }
}
