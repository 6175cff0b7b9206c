using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenreZo.Tests
{
    /// <summary>
    /// Runs the one Game1 of the test process frame by frame, as Game.Run would (SDL's events are
    /// pumped before each frame, so the keyboard and the virtual controller reach the game, and the
    /// work other threads queue for the game thread runs after it), and
    /// presses keys through SDL, which the controller stand-in maps to the pad.
    /// </summary>
    internal static class GameHarness
    {
        private const string SdlLibrary = "libSDL2-2.0.so.0";

        [DllImport(SdlLibrary)]
        private static extern int SDL_PushEvent(byte[] sdlEvent);

        private static object platform;
        private static MethodInfo pumpEvents;

        // Work other threads hand to the game thread (the level loader's textures), which Game.Run
        // does between frames.
        private static readonly MethodInfo runQueuedWork = typeof(Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);

        public static Game1 Game
        {
            get
            {
                if (platform == null)
                {
                    // Saves go to a folder of this run, not the user's.
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "zenrezo-tests-" + Environment.ProcessId));
                    platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game1.Instance);
                    pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
                    // One Update per frame, however slow the machine: a key held for some frames
                    // reaches the same number of updates.
                    Game1.Instance.MaxElapsedTime = Game1.Instance.TargetElapsedTime;
                    Frames(2);
                }
                return Game1.Instance;
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                pumpEvents.Invoke(platform, null);
                Game1.Instance.RunOneFrame();
                runQueuedWork.Invoke(null, null);
            }
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after maxFrames.
        /// </summary>
        public static void RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            var game = Game;
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return;
                Frames(1);
            }
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames");
        }

        /// <summary>
        /// The screens on the UI library's stack, bottom first.
        /// </summary>
        public static List<ZenreZo.UI.Screen> Screens
        {
            get
            {
                var stack = typeof(ZenreZo.UI.ScreenManager).GetField("_screens", BindingFlags.NonPublic | BindingFlags.Instance);
                return new List<ZenreZo.UI.Screen>((List<ZenreZo.UI.Screen>)stack.GetValue(ZenreZo.UI._UI.Screen));
            }
        }

        public static ZenreZo.UI.Screen TopScreen
        {
            get { var screens = Screens; return screens.Count > 0 ? screens[screens.Count - 1] : null; }
        }

        /// <summary>
        /// Runs frames until a screen of type T is on top and taking input.
        /// </summary>
        public static T WaitForScreen<T>(int maxFrames = 600) where T : ZenreZo.UI.Screen
        {
            RunUntil(() => TopScreen is T && IsLooping(TopScreen), maxFrames);
            return (T)TopScreen;
        }

        public static bool IsLooping(ZenreZo.UI.Screen screen)
        {
            var phase = typeof(ZenreZo.UI.Screen).GetField("Phase", BindingFlags.NonPublic | BindingFlags.Instance);
            return phase.GetValue(screen).ToString() == "Loop";
        }

        /// <summary>
        /// Brings the game, from wherever it is, to the main menu with the first pad's profile
        /// signed in and active: a level is left through the UnloadingScreen as EXIT does.
        /// </summary>
        public static Game1 ToMainMenu()
        {
            var game = Game;
            if (game.ConnectedPlayers[0] == null)
                Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(4, false);
            RunUntil(() => TopScreen != null && IsLooping(TopScreen), 1200);
            if (TopScreen is ZenreZo.Screens.MainMenuScreen) return game;
            if (!(TopScreen is ZenreZo.Screens.SplashScreen || TopScreen is ZenreZo.Screens.StartScreen))
            {
                if (LevelManager.Instance.CurrentLevel != null && LevelManager.Instance.CurrentLevel.IsLoaded)
                    ZenreZo.UI._UI.Screen.UnloadToScreen(new ZenreZo.Screens.UnloadingScreen(typeof(ZenreZo.Screens.MainMenuScreen)));
                else if (game.ActivePlayer == null)
                    ZenreZo.UI._UI.Screen.UnloadToScreen(new ZenreZo.Screens.StartScreen());
                else
                    ZenreZo.UI._UI.Screen.UnloadToScreen(new ZenreZo.Screens.MainMenuScreen());
            }
            if (TopScreen is ZenreZo.Screens.SplashScreen || TopScreen is ZenreZo.Screens.StartScreen)
            {
                WaitForScreen<ZenreZo.Screens.StartScreen>(400);
                Press(Keys.Enter);
            }
            WaitForScreen<ZenreZo.Screens.MainMenuScreen>(1200);
            return game;
        }

        /// <summary>
        /// Gives the player the save data and writes it to the player's save file.
        /// </summary>
        public static void Restore(Player player, SaveManager.SaveGameData data)
        {
            typeof(Player).GetField("_savedData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(player, data);
            SaveManager.Save(player);
        }

        public static void KeyDown(Keys key) { PushKey(key, true); }

        public static void KeyUp(Keys key) { PushKey(key, false); }

        /// <summary>
        /// Holds the key for a few frames (the pad state follows one or two updates later), then
        /// lets it go.
        /// </summary>
        public static void Press(Keys key, int holdFrames = 4)
        {
            KeyDown(key);
            Frames(holdFrames);
            KeyUp(key);
            Frames(holdFrames);
        }

        private static void PushKey(Keys key, bool down)
        {
            var game = Game;
            int symbol;
            switch (key)
            {
                case Keys.Right: symbol = 0x4000004F; break;
                case Keys.Left: symbol = 0x40000050; break;
                case Keys.Down: symbol = 0x40000051; break;
                case Keys.Up: symbol = 0x40000052; break;
                case Keys.Enter: symbol = 13; break;
                case Keys.Back: symbol = 8; break;
                case Keys.Tab: symbol = 9; break;
                default: symbol = char.ToLowerInvariant((char)key); break;
            }
            // SDL_KeyboardEvent: type, timestamp, windowID, state, repeat, padding, keysym (scancode, sym).
            var sdlEvent = new byte[56];
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(sdlEvent, 0);
            sdlEvent[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(symbol).CopyTo(sdlEvent, 20);
            SDL_PushEvent(sdlEvent);
        }
    }
}
