/*
 * Transition screen that tears down the current game and then switches to a screen whose type is
 * given at construction. The constructor builds a backdrop picked by game version, a spinner made
 * of ten blocks in a ring, and a pulsing UNLOADING label. OnInit stops songs, unloads each
 * connected player, removes smoke plume components and clears the draw manager. OnUpdate then
 * calls Unload on the current level each frame until it reports not loaded, then restarts the
 * theme song and creates the target screen by reflection.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using ZenreZo.Components;
using ZenreZo.UI;

namespace ZenreZo.Screens
{
    class UnloadingScreen : ScreenWrapper
    {
        /// <summary>
        /// Must be a UI.Screen subtype with a public parameterless constructor, because OnUpdate
        /// creates it with Activator.CreateInstance and casts the result.
        /// </summary>
        readonly Type _gameScreen;

        public UnloadingScreen(Type gameScreen)
            : base("Unloading")
        {
			_gameScreen = gameScreen;

            var spinBack = new WidgetGraphic {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0f),
                Size = new Vector3(_UI.SX, _UI.SY, 0f),
                Align = E_Align.Center,
                ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown)
            };

            // If the version matches neither case, the backdrop gets no texture.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                spinBack.AddTexture("SplashScreen", 0f, 0f, 1f, 1f);    
            }
            else if(Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                spinBack.AddTexture("LoadingScreen2", 0f, 0f, 1f, 1f); 
            }
            
            
            Add(spinBack);
            
            // Each block's angle is 2π/10 × i; for i = 3 that is 0.6π, or 108°. The offset (0,
            // -40) is rotated by it and then moved to the ring centre at (SXM, SYM - 50).
            var count = 10;
            int i;
            for (i = 0; i < count; i++) {
                var angle = ((float)Math.PI * 2f / count) * i;
                var angleRotationMatrix = Matrix.CreateRotationZ(angle);
                
                var block = new WidgetGraphic {
                    Position = new Vector3(0f, -40f, 0f)
                };
                Vector3.Transform(ref block.Position, ref angleRotationMatrix, out block.Position);
                block.Position += new Vector3(_UI.SXM, _UI.SYM - 50f, 0f);
                block.Size = new Vector3(12f, 12f, 0f);
                block.Align = E_Align.Center;
                block.ColorBase = Color.LightGray;
                block.AddTexture("null", 0f, 0f, 1f, 1f);
                // The Rotation field takes degrees, so the radian angle is converted.
                block.Rotation.Z = MathHelper.ToDegrees(angle);
                Add(block);
                // This is a looping timeline, and each block starts 0.1 s after the previous one,
                // so block 9 lags by 0.9 s. That makes the fade and shrink sweep around the ring.
                var blockFade = new Timeline("", true, 0.1f * i, 0.5f, E_TimerType.Intensity, E_RestType.Default);
                blockFade.AddEffect(new TimelineEffect_Alpha(0f, -1f, E_LerpType.Linear));
                blockFade.AddEffect(new TimelineEffect_ScaleX(0f, 0.5f, E_LerpType.Linear));
                blockFade.AddEffect(new TimelineEffect_ScaleY(0f, 0.5f, E_LerpType.Linear));
                block.AddTimeline(blockFade);

                var spinStart = new Timeline("start", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
                spinStart.AddEffect(new TimelineEffect_Alpha(-1f, 0f, E_LerpType.Linear));
                block.AddTimeline(spinStart);
            }

            var text = new WidgetText {
                Position = new Vector3(_UI.SXM, _UI.SYM + 25f, 0f),
                Size = new Vector3(0f, 60f, 0f),
                Align = E_Align.Top,
                FontStyle = _UI.Store_FontStyle.Get("Default").Copy(),
            };
            text.FontStyle.TrackingPercentage = 0.1875f;
            text.String = "UNLOADING";
            text.ColorBase = Color.LightGray;
            text.AddFontEffect(new FontEffect_ColorLerp(0.03125f, 1.5f, 3f, new SpriteColors(Color.White), E_LerpType.SinWave));
            text.AddFontEffect(new FontEffect_Scale(0.03125f, 0.75f, 3f, 1.0f, 1.5f, 1.0f, 2.0f, E_LerpType.SinWave));
            Add(text);
            
            var textStart = new Timeline("start", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
            textStart.AddEffect(new TimelineEffect_Alpha(-1f, 0f, E_LerpType.Linear));
            text.AddTimeline(textStart);
        }

        protected override void OnInit()
        {
            SetScreenTimers(0f, 0f);

            AudioController.StopAllSongs();

            // Null slots in ConnectedPlayers are skipped.
            foreach (var player in Game1.Instance.ConnectedPlayers) {
                if (player == null) continue;
                player.Unload();
            }

            // Remove smoke
            var smoke = new GameComponentCollection();
            foreach (var item in Game1.Instance.Components) {
                if (item.GetType() == typeof(Effects.EffectSmokePlume)) {
                    smoke.Add(item);
                }
            }
            foreach (var item in smoke) {
                Game1.Instance.Components.Remove(item);
            }

            Game1.Instance.DrawManager.Clear();
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);
            // Unload is called on every update until IsLoaded turns false; only then does the next
            // screen get built.
            if (!LevelManager.Instance.CurrentLevel.IsLoaded) {
                Game1.Instance.ResetElapsedTime();
                AudioController.PlaySongs(new string[] {"Ninja Theme V.2"}); 
                _UI.Screen.SetNextScreen((UI.Screen)Activator.CreateInstance(_gameScreen));
            } else {
                LevelManager.Instance.CurrentLevel.Unload();
            }
        }
    }
}
