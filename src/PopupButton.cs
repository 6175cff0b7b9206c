/*
 * Keeps a stack of tutorial prompt strings and shows the newest one as a TutorialScreen.
 * DisplayButton turns a button name into a prompt such as "[[A]] text" using the active player's
 * controller layout. It then either pushes that prompt or, for names ending in "_end", removes the
 * identical prompt. Pushing replaces any tutorial screen with one for the new text, while removing
 * the top entry unloads its screen and re-shows the entry below. All access goes through a lazily
 * created singleton that adds itself to the game's components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions; 
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Components;
using ZenreZo.Screens;
using ZenreZo.Components.InputControllers;
using _UI;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo
{
    class PopupButton  : DrawableGameComponent
    {
        static PopupButton _instance;
        SpriteBatch spriteBatch;
        Vector2 position;
        Texture2D buttonTexture;
        private InputController controller;
        private List<string> buttons = new List<string>();
        private string currentButton;
        private string currentText;
        private int switchTime = 0;
        private TutorialScreen tutorialScreen = null;

        static public PopupButton Instance
        {
            get
            {
                // First access builds the component, so Game1.Instance and its graphics device
                // must already exist, because the constructor creates a SpriteBatch on that
                // device.
                if (_instance == null)
                    _instance = new PopupButton(Game1.Instance);
                return _instance;
            }
        }

        private PopupButton(Game game)
            : base(game)
        {
            game.Components.Add(this);
            spriteBatch = new SpriteBatch(Game1.Instance.GraphicsDevice);
            // find user's width
            if (Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.IsWideScreen)
            {
                // The prompt anchor sits near the bottom-left of the viewport: 30 px in and 75 px
                // up on widescreen adapters, 15 px in and 50 px up otherwise.
                position = new Vector2(Game1.Instance.GraphicsDevice.Viewport.Bounds.Left + 30, Game1.Instance.GraphicsDevice.Viewport.Bounds.Height - 75);
            }
            else
            {
                position = new Vector2(Game1.Instance.GraphicsDevice.Viewport.Bounds.Left + 15, Game1.Instance.GraphicsDevice.Viewport.Bounds.Height - 50 );
            }
        }

        private bool isDisplaying
        {
            // Prompts count as displayed whenever the list is non-empty; IsTutorialActive reports
            // exactly this.
            get { return buttons.Count > 0; }
        }

        public static void DisplayText(string text)
        {
            Instance.buttons.Add(text);
            AddScreen(text);
        }

        public static void Clear()
        {
            Instance.buttons.Clear();
        }

        public static void Show()
        {
            
        }

        public static void Hide()
        {
        }

        public static void DisplayButton(string button, string text)
        {
             string buttonName;
             bool bEnd = false;
             // The "_end" suffix is stripped before lookup so the rebuilt prompt can match the one
             // added earlier. Removal finds it only if the layout still maps the action to the
             // same button.
             if (button.Contains("_end"))
             {
                 button = button.Replace("_end", "");
                 bEnd = true;
             }
             GetButtonTexture(button, out buttonName);
            string t = "[[" + buttonName + "]] " + text;
             if (bEnd)
             {
                 RemoveButton(t);
             }
             else
                 DisplayText(t);
        }

        public static Texture2D GetButtonTexture(string button, out string buttonName)
        {
            // "Blank" bypasses the controller and yields the label "T". Every path returns a null
            // texture, and DisplayButton uses only the out name.
            if (button == "Blank")
            {
                buttonName = "T";
                return null;
            }
            Player player = Game1.Instance.ActivePlayer;
            if (player != null && player.Character != null)
            {
                // The controller is refreshed from the active player's character when one exists;
                // otherwise the previously cached controller is reused.
                Instance.controller = player.Character.GetComponent<InputController>();
            }

            ControllerLayouts.ActionButtons actionButton = Instance.GetActionButton(button); 
            Buttons xboxButton =  Instance.controller.Layout.GetButton(actionButton);

            buttonName = Instance.GetButton(xboxButton);

            return null;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        private ControllerLayouts.ActionButtons GetActionButton(string button)
        {
            switch(button)
            {
                case "Jump":
                    return ControllerLayouts.ActionButtons.jump;
                case "Climb":
                    return ControllerLayouts.ActionButtons.climb;
                case "Glide":
                    return ControllerLayouts.ActionButtons.glide;
                case "Drop":
                    return ControllerLayouts.ActionButtons.drop;
                case "Wallrun":
                    return ControllerLayouts.ActionButtons.wallRun; 
            }

            // Unrecognised names fall back to the jump action, so such a name shows the jump
            // button.
            return ControllerLayouts.ActionButtons.jump;
        }

        private string GetButton(Buttons button)
        {
            switch(button)
            {
                case Buttons.A:
                    return "A";
                case Buttons.B:
                    return "B";
                case Buttons.X:
                    return "X";
                case Buttons.Y:
                    return "Y"; 
                case Buttons.LeftTrigger:
                    return "LT";
                case Buttons.RightTrigger:
                    return "RT";
                case Buttons.LeftShoulder:
                    return "LB";
                case Buttons.RightShoulder:
                    return "RB"; 
                 
            }

            // Buttons without a label here, such as d-pad directions or sticks, give an empty
            // name, which produces a prompt like "[[]] text".
            return "";
        }

        private string SwitchButton(string button)
        {
            // Toggles a "_Pressed" suffix, so "A" becomes "A_Pressed" and "A_Pressed" becomes "A".
            // When the regex finds no match, group 0 is empty, which selects the append branch.
            Regex r = new Regex("Pressed");
            string label = r.Match(button).Groups[0].Value;
            if (label == "")
                return button = button + "_Pressed"; 
            else
                return button.Replace("_Pressed", "");
        }

        public static void RemoveButton(string text)
        {
            if (Instance.buttonTexture != null)
            {
                Instance.buttonTexture = null;
            }
            if (Instance.buttons.Contains(text))
            {
                // Only the top prompt owns the visible screen, so only its removal unloads the
                // screen and re-shows the next entry down. Removing a lower entry just drops it
                // from the list. With duplicate texts, List.Remove deletes the earliest copy.
                if (Instance.buttons[Instance.buttons.Count - 1] == text)
                {
                    Screen.UnloadToScreen(null);
                    Instance.tutorialScreen = null;
                    if (Instance.buttons.Count > 1)
                        AddScreen(Instance.buttons[Instance.buttons.Count - 2]);
                }
                Instance.buttons.Remove(text);
            }
        }

        private static void AddScreen(string text)
        {
            // Any TutorialScreen is unloaded by type first, and a tracked one also triggers
            // UnloadToScreen(null). Exactly one new screen is then added, with AllowInput switched
            // off.
            Screen.UnloadScreensByType(typeof(TutorialScreen));
            if ( Instance.tutorialScreen != null)
            {
                Screen.UnloadToScreen(null);
                Instance.tutorialScreen = null;
            }
            Instance.tutorialScreen = new TutorialScreen(text);
            Instance.tutorialScreen.AllowInput = false;
            Screen.AddScreen(Instance.tutorialScreen);
        }

        public static bool CheckButtonExist()
        {
            if (Instance.buttonTexture == null)
            {
                return false;
            }
            return true;
        }

        public static List<string> GetButtonInfo()
        {
            List<string> l = new List<string>();
            // Returns a two-element list with the current button first and the current text
            // second.
            l.Add(Instance.currentButton);
            l.Add(Instance.currentText);                        
            return l;
        }
        public static bool IsTutorialActive()
        {
            return Instance.isDisplaying;
        }
    }
}
