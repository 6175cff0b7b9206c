/*
 * Watches one player's gamepad for button sequences. When a sequence is entered in full, it
 * switches that player's avatar or clears the pending matches. Update reads the pad and advances
 * every in-progress CheatCode against the current and previous states, dropping those that fail.
 * SpawnNewCheatCodes then starts a tracker for each sequence whose first button is down. A
 * completed tracker calls OnCheatAccepted, which records the code on Game1.Instance and then
 * either loads an avatar description and raises OnAvatarChanged or empties the tracker list.
 * prevController is refreshed only in Update, so the hold-and-release logic compares consecutive
 * Update calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo
{
    public class CheatCodeController
    {
        /// <summary>
        /// Values 0 to 6 double as row indexes into cheatCodeBlueprints; None has no row and is
        /// skipped when spawning.
        /// </summary>
        public enum CheatCodeLookup
        {
            Blake = 0,
            Thaddeus = 1,
            James = 2,
            Max = 3,
            Ross = 4,
            Derek = 5,
            Renrono = 6,
            None = 7
        }

        /// <summary>
        /// Tracks progress through one sequence; index is the position of the next button to match,
        /// starting at 0.
        /// </summary>
        private class CheatCode
        {
            public delegate void CodeAccepted(CheatCodeLookup code);

            private CodeAccepted onCodeAccepted;
            private CheatCodeLookup lookup;
            private Buttons[]  code;
            private int index;

            public CheatCode(Buttons[] code, CheatCodeLookup lookup, CodeAccepted onCodeAccepted)
            {
                this.code = code;
                this.lookup = lookup;
                this.onCodeAccepted = onCodeAccepted;
            }

            /// <summary>
            /// Returns true to keep the tracker and false to have Update remove it. index is
            /// advanced before the press is tested, so a miss also moves it, but the tracker is
            /// dropped then anyway. On completion the callback fires and false is returned so the
            /// finished tracker is removed. Update only calls this on frames with a button down, so
            /// frames with nothing pressed neither advance nor break a sequence.
            /// </summary>
            public bool UpdateCode(GamePadState controller, GamePadState prevController)
            {
                //if the previous button of the code is still held down, wait for it to be released
                if (index > 0 && IsButtonDown(code[index - 1], prevController))
                {
                    // Holding the last matched button over several frames keeps the tracker alive
                    // without advancing, so one long press counts once; the check reads the
                    // previous state, not the current one.
                    return true;
                }
                //if the button is being pressed, advance through the code and check to see if it has been fulfilled
                if (IsButtonDown(code[index++], controller))
                {
                    if (index >= code.Length && onCodeAccepted != null)
                    {
                        onCodeAccepted(lookup);
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public event EventHandler OnAvatarChanged;

        /// <summary>
        /// Row n is the sequence for CheatCodeLookup value n. All seven rows share the same first
        /// eight inputs and differ only in the last two, so one DPadUp press spawns a tracker for
        /// every row.
        /// </summary>
        private Buttons[][] cheatCodeBlueprints = new Buttons[][]
        {
            new Buttons[] {Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.B, Buttons.A},
            new Buttons[] {Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.A, Buttons.B},
            new Buttons[] {Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.A, Buttons.A},
            new Buttons[] {Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.B, Buttons.B},
            new Buttons[] {Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.X, Buttons.A},
            new Buttons[] {Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.Y, Buttons.A},
            new Buttons[] {Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.Y, Buttons.B}
        };

        private List<CheatCode> codes;
        private Player player;
        private GamePadState prevController;
        private object codesLock;

        public CheatCodeController(Player player)
        {
            codes = new List<CheatCode>();
            // Seeded with the current state so the first Update has a previous frame to compare
            // against.
            prevController = GamePad.GetState(player.Index);
            codesLock = new object();
            this.player = player;
        }

        public void Update()
        {
            GamePadState controller = GamePad.GetState(player.Index);
            //if any button on the controller has been pressed
            if (HasAnyButtonDown(controller))
            {
                //try to update the existing cheat codes (advance beyond the current index if the next index is fulfilled)
                lock (codesLock)
                {
                    // Iterates backwards so RemoveAt(i) does not shift entries not yet visited.
                    for (int i = codes.Count - 1; i >= 0; i--)
                    {
                        if (!codes[i].UpdateCode(controller, prevController))
                        {
                            codes.RemoveAt(i);
                        }
                    }
                }

                //try to spawn new cheat codes
                SpawnNewCheatCodes(controller);
            }

            // Refreshed on every call, including frames with no button down, so the release
            // between two presses of the same button is seen.
            prevController = controller;
        }

        /// <summary>
        /// Runs after existing trackers are updated, so a new tracker does not advance on the frame
        /// it is created; its first button is matched on the next Update with any button down. Each
        /// frame the first button is down adds another tracker for that sequence, duplicates
        /// included.
        /// </summary>
        public void SpawnNewCheatCodes(GamePadState controller)
        {
            //loop through each type of cheat code invidually (e.g. 0, 1, 2, 3, 4)
            foreach (CheatCodeLookup code in Extensions.GetEnumValues(typeof(CheatCodeLookup)))
            {
                if (code == CheatCodeLookup.None)
                {
                    continue;
                }

                // a cheat code will not spawn if its first button hasn't been pressed
                if (IsButtonDown(cheatCodeBlueprints[(int)code][0], controller))
                {
                    lock (codesLock)
                    {
                        codes.Add(new CheatCode(cheatCodeBlueprints[(int)code], code, OnCheatAccepted));
                    }
                }
            }
        }

        // callback for when a code has been accepted, we then pass the "code" one of the CheatCodeLookup enumerations
        private void OnCheatAccepted(CheatCodeLookup code)
        {
            // Recorded for every accepted code, including the one that falls to the default
            // branch.
            Game1.Instance.CurrentCheatCode = code;

            switch (code)
            {
                case CheatCodeLookup.Blake:
                    ChangeAvatar(AvatarDatabase.GodsAmongMen.Blake);
                    break;
                case CheatCodeLookup.Thaddeus:
                    ChangeAvatar(AvatarDatabase.GodsAmongMen.Thaddeus);
                    break;
                case CheatCodeLookup.James:
                    ChangeAvatar(AvatarDatabase.GodsAmongMen.James);
                    break;
                case CheatCodeLookup.Max:
                    ChangeAvatar(AvatarDatabase.GodsAmongMen.Max);
                    break;
                case CheatCodeLookup.Ross:
                    ChangeAvatar(AvatarDatabase.GodsAmongMen.Ross);
                    break;
                case CheatCodeLookup.Derek:
                    ChangeAvatar(AvatarDatabase.GodsAmongMen.Derek);
                    break;
                // Reached for Renrono. This runs inside Update's lock through UpdateCode, and a C#
                // lock re-enters on the same thread, so the nested lock does not block.
                default:
                    lock (codesLock)
                    {
                        codes.Clear();
                    }
                    break;
            }
        }

        private void ChangeAvatar(AvatarDatabase.GodsAmongMen avatarKey)
        {
            // A new AvatarDatabase is built on every change; the loaded description replaces the
            // player's, then listeners are notified with null event args.
            AvatarDatabase database = new AvatarDatabase();
            player.Description = database.LoadAvatarDescription(avatarKey);
            if (OnAvatarChanged != null)
            {
                OnAvatarChanged(this, null);
            }
        }

        private bool HasAnyButtonDown(GamePadState controller)
        {
            // Buttons.None is skipped; any other value the pad reports down counts.
            foreach (Buttons button in Extensions.GetEnumValues(typeof(Buttons)))
            {
                if(button != Buttons.None && controller.IsButtonDown(button))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// D-pad directions also accept the matching left thumbstick direction, so sequences can be
        /// entered with either; other buttons must match exactly.
        /// </summary>
        private static bool IsButtonDown(Buttons button, GamePadState controller)
        {
            if(controller.IsButtonDown(button))
            {
                return true;
            }
            switch(button)
            {
                case Buttons.DPadDown:
                    return controller.IsButtonDown(Buttons.LeftThumbstickDown);
                case Buttons.DPadRight:
                    return controller.IsButtonDown(Buttons.LeftThumbstickRight);
                case Buttons.DPadUp:
                    return controller.IsButtonDown(Buttons.LeftThumbstickUp);
                case Buttons.DPadLeft:
                    return controller.IsButtonDown(Buttons.LeftThumbstickLeft);
            }
            return false;
        }
    }
}
