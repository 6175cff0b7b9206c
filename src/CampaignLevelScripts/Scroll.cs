/*
 * Animates a scroll that unrolls on screen, shows text and rolls back up when a player confirms. A
 * single float counter drives it. Update raises the counter while the scroll is open, picks the
 * matching one of 26 loaded frames, and turns the text on once the counter passes the last frame.
 * After a confirm press, Update runs the counter backwards and hides the scroll when it drops
 * below zero. While open, the level manager's clock is stopped; it is started again on confirm and
 * on close.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.CampaignLevelScripts
{
    public class Scroll
    {
        //Scroll
        private Texture2D[] scrollOpen;
        private Texture2D[] scrollImages;
        int currentTexture;
        SpriteFont font;
        bool showText;
        bool unRolling;
        SpriteBatch spriteBatch;
        private int frames;
        Vector2 location;
        float scale;
        string text;

        //CONTROL
        private KeyboardState pkeyboardState;
        /// <summary>
        /// Input from the previous Update, compared against the current state so that a held key or
        /// button triggers only once.
        /// </summary>
        private GamePadState pgamepadState1, pgamepadState2, pgamepadState3, pgamepadState4; //xbox controller

        private bool _isVisible;
        public bool isVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        /// <summary>
        /// Animation counter: a negative value means waiting (nothing is drawn), 0 to 25 selects a
        /// frame, and above 25 means fully open with text shown.
        /// </summary>
        private float _textureCount;
        public float textureCount
        {
            get { return _textureCount; }
            set { _textureCount = value; }
        }

        public Scroll(string text, int frames, Vector2 location, float scale)
        {
            this.text = text;
            this.frames = frames;
            SetPosition(location);
            SetScale(scale);
            this.isVisible = false;
            showText = false;
            unRolling = false;

            // Each scroll owns its own SpriteBatch and loads scroll0 through scroll25 into
            // scrollOpen, which gives the 26 frames that currentTexture indexes.
            spriteBatch = new SpriteBatch(Game1.Instance.GraphicsDevice);
            font = Game1.Instance.Content.Load<SpriteFont>("Fonts/Centaur38");
            scrollOpen = new Texture2D[26];
            for (int i = 0; i < 26; i ++)
            {
                scrollOpen[i] = Game1.Instance.Content.Load<Texture2D>("Scrolls/scroll" + i);
            }
            textureCount = -60;

        }
        public void Update(GameTime gameTime)
        {
            KeyboardState keyboardState = Keyboard.GetState();
            GamePadState gamepadState1 = GamePad.GetState(PlayerIndex.One);
            GamePadState gamepadState2 = GamePad.GetState(PlayerIndex.Two);
            GamePadState gamepadState3 = GamePad.GetState(PlayerIndex.Three);
            GamePadState gamepadState4 = GamePad.GetState(PlayerIndex.Four);
            // Confirm is a fresh press of A or Enter on the keyboard, or of A on any of four
            // gamepads. It counts only while the scroll is shown and not already closing. It can
            // arrive mid-opening; the counter then jumps to the last frame and closing starts from
            // there.
            if ((((keyboardState.IsKeyDown(Keys.A) && pkeyboardState.IsKeyUp(Keys.A) || keyboardState.IsKeyDown(Keys.Enter) && pkeyboardState.IsKeyUp(Keys.Enter) ||
                gamepadState1.IsButtonDown(Buttons.A) && pgamepadState1.IsButtonUp(Buttons.A)) ||
                (gamepadState2.IsButtonDown(Buttons.A) && pgamepadState2.IsButtonUp(Buttons.A))) ||
                (gamepadState3.IsButtonDown(Buttons.A) && pgamepadState3.IsButtonUp(Buttons.A)) ||
                (gamepadState4.IsButtonDown(Buttons.A) && pgamepadState4.IsButtonUp(Buttons.A))) &&
                isVisible && !unRolling)
            {
                textureCount = 25;
                showText = false;
                unRolling = true;
                if (LevelManager.Instance.Clock != null) LevelManager.Instance.Clock.Start();
            }
            
            

            if (isVisible && !unRolling)
            {
                if (LevelManager.Instance.Clock != null) LevelManager.Instance.Clock.Stop();
                // The scroll opens at 0.09 per millisecond. With 16 ms steps the counter gains
                // 1.44 a step, so from -5 it reaches 25 in about 21 steps. The counter is then
                // capped at 25 + frames.
                textureCount = textureCount + gameTime.ElapsedGameTime.Milliseconds * 0.09f;
                if (textureCount > 25 + frames) { textureCount = 25 + frames; }
                if (textureCount >= 0 && textureCount <= 25)
                {
                    currentTexture = (int)textureCount;
                }
                else if (textureCount >= 0 && textureCount > 25)
                {
                    showText = true;
                }

                 
            }

            if (unRolling)
            {
                // The scroll closes more slowly, at 0.06 per millisecond. From 25 with 16 ms steps
                // it loses 0.96 a step and falls below zero after 27 steps, which hides the
                // scroll.
                textureCount = textureCount - gameTime.ElapsedGameTime.Milliseconds * 0.06f;
                if (textureCount >= 0 && textureCount <= 25)
                {
                    currentTexture = (int)textureCount;
                }
                else
                {
                    unRolling = false;
                    isVisible = false;
                    //Restart the clock if we are in that type of level.
                    if (LevelManager.Instance.Clock != null) LevelManager.Instance.Clock.Start();

                }
            }

            pkeyboardState = Keyboard.GetState();
            pgamepadState1 = GamePad.GetState(PlayerIndex.One);
            pgamepadState2 = GamePad.GetState(PlayerIndex.Two);
            pgamepadState3 = GamePad.GetState(PlayerIndex.Three);
            pgamepadState4 = GamePad.GetState(PlayerIndex.Four);
        }

        public void SetScrollText(string text)
        {
            // Turns the two-character sequence backslash-n into a real line break.
            this.text = text.Replace("\\n", "\n");
        }

        public void ShowScroll()
        {
            isVisible = true;
            showText = false;
            // Starting at -5 rather than 0 makes Draw skip a few updates before the first frame
            // appears.
            textureCount = -5;
        }
        public void SetPosition(Vector2 location)
        {
            if (GraphicsAdapter.DefaultAdapter.IsWideScreen)
            {
                this.location = location;
            }
            else
            {
                // Outside widescreen the position is scaled per axis, so (400, 200) becomes (200,
                // 150); SetScale halves the scale in the same case.
                this.location = location * new Vector2(0.5f, 0.75f);
            }
        }
        public void SetScale(float scale)
        {
            if (GraphicsAdapter.DefaultAdapter.IsWideScreen)
            {
                this.scale = scale;
            }
            else
            {
                this.scale = scale * 0.5f;
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (isVisible && textureCount >= 0)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(scrollOpen[currentTexture], location, null, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                if (showText)
                {
                    // The text is drawn twice: first in black, one pixel down and right, as a
                    // shadow, then in brown on top. Both are offset into the scroll by amounts
                    // that grow with scale.
                    spriteBatch.DrawString(font, text, new Vector2(location.X + (70 * scale) + 1, location.Y + (125 * scale) + 1), Color.Black, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                    spriteBatch.DrawString(font, text, new Vector2(location.X + (70 * scale), location.Y + (125 * scale)), Color.SaddleBrown, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                }
                spriteBatch.End();
            }
        }
    }
}
