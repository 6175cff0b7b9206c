/*
 * Groups text and graphic widgets into one page on a parent screen, placing each at its
 * page-relative offset plus the page's current position. The offset of each widget and the page's
 * starting position are stored, so ResetPagePosition can restore the layout. Move, PageUp and
 * PageDown shift every widget and the page position by the same vertical amount, so the two always
 * stay in step. Every widget receives the page's two shared fade timelines.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UI;

namespace ZenreZo.Screens
{
    class Page
    {
        /// <summary>
        /// AddText maps these to the TopLeft, TopCenter and TopRight alignments.
        /// </summary>
        public enum TextAlign
        {
            left,
            center,
            right
        }

        //List of all the graphical elements in the page
        private readonly List<WidgetText> _texts = new List<WidgetText>();

        /// <summary>
        /// Each offset list is parallel to its widget list: both are appended together in AddText
        /// or AddGraphic, so index i in one matches index i in the other.
        /// </summary>
        private readonly List<WidgetGraphic> _graphics = new List<WidgetGraphic>();
        //List of the orignal position of all widgetgraphics and widget texts
        //So that we can reset the pageposition (used in the rules screen)
        private readonly List<Vector2> _textOrigPositions = new List<Vector2>();

        private readonly List<Vector2> _graphOrigPositions = new List<Vector2>();

        public Screen ParentScreen;

        private Vector2 _position;
        public Vector2 ScreenSize;

        //The orignal position of the page
        //so we can reset it
        private readonly Vector2 _origPosition;

        //Timelines to do transparent in and out
        private Timeline _fadeInT;

        private Timeline _fadeOutT;

        /// <summary>
        /// These statics are not assigned anywhere in this class.
        /// </summary>
        public static Page LastPage;
        public static Page FirstPage;

        public Vector2 Position
        {
            get { return _position; }
        }

        public Page(Screen parentScreen, Vector2 position, Vector2 screenSize)
        {
            ParentScreen = parentScreen;
            _position = position;
            _origPosition = position;
            ScreenSize = screenSize;

            // The same two Timeline instances are attached to every widget on the page rather than
            // copied per widget.
            _fadeInT = new Timeline("start", false, 0, 0.25f, E_TimerType.Time, E_RestType.RestValue);
            _fadeInT.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Linear));

            _fadeOutT = new Timeline("end", false, 0, 0.25f, E_TimerType.Time, E_RestType.RestValue);
            _fadeOutT.AddEffect(new TimelineEffect_Alpha(0, -1, E_LerpType.Linear));
        }

        //Add a text to the page
        public void AddText(Vector2 position, Vector2 size, string text, TextAlign textAlign = TextAlign.center)
        {
            E_Align align;
            switch (textAlign)
            {
                case TextAlign.left:
                    align = E_Align.TopLeft;
                    break;

                case TextAlign.center:
                    align = E_Align.TopCenter;
                    break;

                case TextAlign.right:
                    align = E_Align.TopRight;
                    break;

                default:
                    align = E_Align.TopCenter;
                    break;
            }

            // For example, an offset of (10, 20) on a page at (0, 720) puts the widget at (10,
            // 740), while only (10, 20) is stored for resets.
            var widgetText = new WidgetText
            {
                Size = new Vector3(size.X, size.Y, 0),
                Align = align,
                FontStyleName = "Default",
                String = text,
                ColorBase = Color.LightGray,
                Position = new Vector3(position.X + _position.X, position.Y + _position.Y, 0)
            };

            //Add fade-in and fade-out
            widgetText.AddTimeline(_fadeInT);
            widgetText.AddTimeline(_fadeOutT);

            _texts.Add(widgetText);
            ParentScreen.Add(widgetText);
            _textOrigPositions.Add(position);
        }

        //Add a graphic to the page
        public void AddGraphic(Vector2 position, Vector2 size, string texturePath)
        {
            var widgetGraph = new WidgetGraphic
            {
                Position = new Vector3(position.X + _position.X, position.Y + _position.Y, 0),
                Size = new Vector3(size.X, size.Y, 0),
                Align = E_Align.MiddleCenter,
                ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown)

            };
            widgetGraph.AddTexture(texturePath, 0, 0, 1, 1);

            //Add fade-in and fade-out
            widgetGraph.AddTimeline(_fadeInT);
            widgetGraph.AddTimeline(_fadeOutT);

            _graphics.Add(widgetGraph);
            ParentScreen.Add(widgetGraph);
            _graphOrigPositions.Add(position);
        }

        //move the page back to the original position
        public void ResetPagePosition()
        {
            var i = 0;
            // Walks the widgets by index into the parallel offset list and rebuilds each position
            // from the stored offset and the page's starting position, keeping Z unchanged.
            foreach (var widgetGraphic in _graphics)
            {
                widgetGraphic.Position = new Vector3(
                    _graphOrigPositions[i].X + _origPosition.X,
                    _graphOrigPositions[i].Y + _origPosition.Y,
                    widgetGraphic.Position.Z);
                i++;
            }
            i = 0;
            foreach (var widgetText in _texts)
            {
                widgetText.Position = new Vector3(
                    _textOrigPositions[i].X + _origPosition.X,
                    _textOrigPositions[i].Y + _origPosition.Y,
                    widgetText.Position.Z);
                i++;
            }
            _position = new Vector2(_origPosition.X, _origPosition.Y);
        }

        //Move the hole page with a scroll speed (used in the rules screen)
        public void Move(float scrollSpeed)
        {
            // The page position is updated along with the widgets so that PageUp and PageDown
            // compute from the scrolled position.
            _position = new Vector2(_position.X, _position.Y + scrollSpeed);

            foreach (var widgetText in _texts)
                widgetText.Position = new Vector3(widgetText.Position.X, widgetText.Position.Y + scrollSpeed,
                    widgetText.Position.Z);
            foreach (var widgetGraphic in _graphics)
                widgetGraphic.Position = new Vector3(widgetGraphic.Position.X, widgetGraphic.Position.Y + scrollSpeed,
                    widgetGraphic.Position.Z);
        }

        //Move the page one ScreenSize up (used in the rules screen)
        public void PageUp()
        {
            // Snaps to the page boundary at or below the current Y, or moves a full page when
            // already on a boundary. With ScreenSize.Y 720 and Y 1000, floor gives 720, so the
            // shift is -280; from 720 the shift is 0, so it becomes -720. The 0.01 tolerance
            // absorbs float drift.
            var onePage = ScreenSize.Y * (float) System.Math.Floor(_position.Y/ScreenSize.Y) - _position.Y;
            if (System.Math.Abs(onePage) <= 0.01) onePage -= ScreenSize.Y;

            foreach (var widgetText in _texts)
                widgetText.Position = new Vector3(widgetText.Position.X, widgetText.Position.Y + onePage,
                    widgetText.Position.Z);
            foreach (var widgetGraphic in _graphics)
                widgetGraphic.Position = new Vector3(widgetGraphic.Position.X, widgetGraphic.Position.Y + onePage,
                    widgetGraphic.Position.Z);

            _position = new Vector2(_position.X, _position.Y + onePage);
        }

        //Move the page one ScreenSize down (used in the rules screen)
        public void PageDown()
        {
            // Mirrors PageUp using ceiling. With ScreenSize.Y 720, Y 1000 moves by +440 to 1440,
            // and Y 1440 moves a full +720.
            var onePage = ScreenSize.Y * (float)System.Math.Ceiling(_position.Y / ScreenSize.Y) - _position.Y;
            if (System.Math.Abs(onePage) <= 0.01) onePage += ScreenSize.Y;
            
            foreach (var widgetText in _texts)
                widgetText.Position = new Vector3(widgetText.Position.X, widgetText.Position.Y + onePage,
                    widgetText.Position.Z);
            foreach (var widgetGraphic in _graphics)
                widgetGraphic.Position = new Vector3(widgetGraphic.Position.X, widgetGraphic.Position.Y + onePage,
                    widgetGraphic.Position.Z);

            _position = new Vector2(_position.X, _position.Y + onePage);
        }
    }
}
