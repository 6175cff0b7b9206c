/*
 * Draws a sliding parchment panel with a dragon head and a line of text. A Show method snaps an
 * already visible scroll back, sets or picks the text and starts it moving right. Update slides it
 * in until X reaches zero, then reveals the text and counts down a millisecond timeout. HideScroll
 * then slides it back to its start and hides it. Update and Draw must both run each frame, and the
 * class loads its own font and textures into its own SpriteBatch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using BEPUphysics;

//gives us dragon scrolls!!!
namespace ZenreZo.CampaignLevelScripts
{
    public class DragonScroll
    {
        Texture2D burntPaper;
        Texture2D dragonHead;
        SpriteFont font;

        bool showText;
        bool isMoving;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Pixels added to X on each Update while moving, not scaled by elapsed time.
        /// </summary>
        float speed;
        float scale;
        /// <summary>
        /// Default display time in milliseconds, used by the random show methods; for example, 5
        /// seconds becomes 5000.
        /// </summary>
        float timeoutSecs;
        /// <summary>
        /// Remaining display time in milliseconds, counted down only after the scroll stops while
        /// visible.
        /// </summary>
        float timeout;
        string text;

        /// <summary>
        /// Each entry stores a backslash and an n as two characters; SetScrollText turns them into
        /// real line breaks.
        /// </summary>
        string[] sarcasticText = new string[]
        {
            "Pathtetic\\nYou are no avatar\\nninja.",
            "I'm not watching\\nthis filth.",
            "You are a waste\\nof my time.",
            "You smell worse\\nthan burnt rabbit\\nhair.",
            "Sometimes I need\\nwhat only you can\\nprovide: your\\nabsence.",
            "It's always darkest\\nbefore it turns\\nabsolutely pitch\\nblack.",
            "You are a\\ncatastrophic\\nsuccess.",
            "A five year old\\ncould understand\\nthis. Fetch me a\\nfive year old.",
            "If you find it hard\\nto laugh at yourself\\nI would be happy to\\ndo it for you.",
            "If you were on\\nfire and I had\\nwater, I'd drink\\nthe water.",
            "You stare at\\nfrozen OJ cans\\nbecause they say\\n'concentrate'",
            "Shock me,\\ndo something\\nintelligent.",
            "You are proof\\nthat evolution\\nCAN go in\\nreverse.",
            "Ordinary people\\nlive and learn.\\nYou just live,\\nand die.",
            "Don't you need\\na license to\\nplay this bad?",
            "You bring out\\nthe best\\ninsults in me",
            "Don't blame the\\ncamera that was all\\nyou.",
            "You look like\\nyou ran a 100\\nmeter dash in a\\n90 meter room",
            "Step your\\ngame up",
            "Your family\\ntree doesn't\\nbranch much,\\ndoes it?",
            "I'd play with\\nyou, but then\\nwe'd both be bad",
            "Dragons are\\ncooler than you\\nand they don't\\neven exist.",
            "You're not even\\na good\\n'pretend' ninja",
        };

        string[] practiceText = new string[]
        {
            "Couldn't quite\\nmake it all the\\nway, eh Junior?",
            "Practice mode?\\nI'm embarrassed\\nfor you.",
            "There are\\ninfants capable\\nof beating\\npractice mode!",
            "How does it\\nfeel to know\\nyou peaked\\nearly?",
            "You're not even\\na good\\n'practice' ninja",
            "Practice? Practice?\\nHow about you do\\nthat in Trials\\nMode?"
        };

        /// <summary>
        /// Holds 1 while sliding in to the right and -1 while sliding out to the left.
        /// </summary>
        int direction;

        bool visible;
        public bool isVisible
        {
            get { return visible; }
            set { visible = value; }
        }
        Vector2 location;
        Vector2 locationOriginal;

        public DragonScroll(string text, int speed, int locationY, float scale, int timeoutSecs)
        {
            this.text = text;
            this.speed = speed;
            this.timeoutSecs = timeoutSecs * 1000;
            SetScale(scale);
            isVisible = false;
            showText = false;
            isMoving = false;

            direction = 1;

            spriteBatch = new SpriteBatch(Game1.Instance.GraphicsDevice);
            font = Game1.Instance.Content.Load<SpriteFont>(@"Fonts/Centaur38");
            burntPaper = Game1.Instance.Content.Load<Texture2D>(@"Scrolls/burntPaper");
            dragonHead = Game1.Instance.Content.Load<Texture2D>(@"Scrolls/dragonHead");

            // Starts one scaled paper width left of the screen edge, so the scroll is fully
            // hidden. A 1000-pixel paper at scale 0.8 starts at -800. Off widescreen, SetPosition
            // halves this to -400, matching the halved scale of 0.4.
            SetPosition(new Vector2(-(burntPaper.Width * scale), locationY));
        }

        public void Update(GameTime gameTime)
        {
            // Time passes only once the slide has finished, so the slide-in doesn't use up the
            // timeout.
            if (isVisible && !isMoving)
            {
                timeout = timeout - gameTime.ElapsedGameTime.Milliseconds;
                if (timeout < 0f)
                {
                    HideScroll();
                }
            }

            if (isMoving)
            {
                // With && binding tighter than ||, the scroll slides in while X is below zero and
                // slides out until X equals its start. For example, speed 100 from -800 reaches 0
                // after eight updates.
                if (direction == 1 && location.X < 0f || location.X != locationOriginal.X && direction == -1)
                {
                    location += new Vector2(speed * direction, 0f);
                }
                else
                {
                    // Arriving on screen reveals the text; arriving back at the start makes the
                    // scroll invisible.
                    isMoving = false;
                    if (direction == -1)
                    {
                        isVisible = false;
                    }
                    else
                    {
                        showText = true;
                    }
                }
            }
        }

        public void SetScrollText(string text)
        {
            // Turns the two-character backslash-n sequence into a real line break, so DrawString
            // spreads the text over several lines.
            this.text = text.Replace(@"\n", "\n");
        }

        public void ShowRandomScroll()
        {
            // If a scroll is already showing, it jumps back off-screen so the new one slides in
            // from the start.
            if (isVisible)
            {
                location = locationOriginal;
            }
            direction = 1;
            isVisible = true;
            showText = false;
            isMoving = true;
            timeout = timeoutSecs;
            GetRandomText();
        }

        public void ShowRandomPracticeScroll()
        {
            if (isVisible)
            {
                location = locationOriginal;
            }
            direction = 1;
            isVisible = true;
            showText = false;
            isMoving = true;
            timeout = timeoutSecs;
            GetRandomPracticeText();
        }

        public void ShowScroll(string text, int timeoutSeconds)
        {
            if (isVisible)
            {
                location = locationOriginal;
            }
            direction = 1;
            isVisible = true;
            showText = false;
            isMoving = true;
            // Uses the given seconds instead of the constructor's default; for example, 3 gives
            // 3000 ms.
            timeout = timeoutSeconds * 1000;
            SetScrollText(text);
        }

        public void HideScroll()
        {
            // This only starts the slide-out; Update clears visibility once the scroll is back at
            // its start.
            direction = -1;
            showText = false;
            isMoving = true;
        }

        public void GetRandomText()
        {
            Random random = new Random();
            string tempText = this.text;
            // Keeps picking until the text differs from the current one, so the same line never
            // shows twice in a row.
            while (tempText == this.text)
            {
                SetScrollText(sarcasticText[random.Next(0, sarcasticText.Length)]);
            }
        }

        public void GetRandomPracticeText()
        {
            Random random = new Random();
            string tempText = this.text;
            while (tempText == this.text)
            {
                SetScrollText(practiceText[random.Next(0, practiceText.Length)]);
            }
        }

        public void SetPosition(Vector2 location)
        {
            // Off widescreen, both coordinates shrink, so (-800, 200) becomes (-400, 150); the
            // original is kept as the slide-out target.
            if (GraphicsAdapter.DefaultAdapter.IsWideScreen)
            {
                this.location = location;
                locationOriginal = location;
            }
            else
            {
                this.location = location * new Vector2(0.5f, 0.75f);
                locationOriginal = location * new Vector2(0.5f, 0.75f);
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
                // Non-widescreen adapters draw the scroll at half size.
                this.scale = scale * 0.5f;
            }
        }

        public void Draw(GameTime gameTime)
        {
            Color letterColor = new Color(49, 46, 18);
            if (isVisible)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(burntPaper, location, null, Color.White, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
                // Offsets are in unscaled paper pixels times scale, so the head and the text keep
                // their place on the paper at any size.
                spriteBatch.Draw(dragonHead, new Vector2(location.X + 65f * scale, location.Y + 70f * scale), null, Color.White, 0f, new Vector2(0f, 0f), (float)(scale * 1.5), SpriteEffects.None, 0f);
                if (showText)
                {
                    spriteBatch.DrawString(font, text, new Vector2(location.X + 470f * scale, location.Y + 125f * scale), letterColor, 0f, new Vector2(0f, 0f), (float)(scale * 1.2), SpriteEffects.None, 0f);
                }

                spriteBatch.End();
            }
        }
    }
}
