/*
 * Widgets. A widget sits at Position from its parent's ParentAttach point (or from the origin),
 * with its own Align point there; children take their parent's position, rotation, scale, and,
 * unless a Draw/Render flag is cleared, its alpha and intensity. Units are UI units with Y down in
 * passes 0 and 2, world units with Y up in pass 1. Menus are widgets whose WidgetMenuNode children
 * are the items; focus moves by input and plays the "selected" timelines of the focused item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.UI
{
    /// <summary>
    /// Each value's position encodes a point of the box: AlignFraction reads value % 3 as the
    /// column and value / 3 as the row, in halves. The aliases share the value of the name they
    /// equal, so they pick the same point.
    /// </summary>
    public enum E_Align
    {
        TopLeft, TOP_LEFT = TopLeft, None = TopLeft,
        TopCenter, TopCentre = TopCenter, Top = TopCenter, TOP = TopCenter, Top_Mid = TopCenter,
        TopRight,
        Left, CentreLeft = Left, CenterLeft = Left, ML = Left,
        Center, Centre = Center, CENTER = Center, CenterAll = Center, CENTER_MIDDLE = Center, Mid_Mid = Center, MiddleCenter = Center, MC = Center,
        Right, CentreRight = Right, MR = Right,
        /// <summary>
        /// Right is 5, so Bottom is 7: column 1 and row 2, giving the fraction (0.5, 1), the middle
        /// of the bottom edge.
        /// </summary>
        Bottom = Right + 2
    }

    /// <summary>
    /// Only Draw and Render are tested, in InheritsAlpha. Clearing either one stops the widget
    /// multiplying its alpha and intensity by its parent's. The two colour names share the value 1.
    /// </summary>
    public enum E_WidgetFlag { INHERITS_COLOR = 1, INHERIT_COLORBASE = 1, Draw = 2, Render = 4 }

    /// <summary>
    /// Vertical and VERTICAL are the same value. OnProcessInput treats every type other than
    /// Horizontal as vertical.
    /// </summary>
    public enum E_MenuType { Vertical, VERTICAL = Vertical, Horizontal }

    public class WidgetBase
    {
        /// <summary>
        /// Added to AnimPosition, LayoutOffset and the parent attach offset to make the translation
        /// in World.
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// In degrees. World turns about X, then Y (plus AnimRotationY), then Z.
        /// </summary>
        public Vector3 Rotation;
        public Vector2 Scale = Vector2.One;
        /// <summary>
        /// Width and height in the pass's units. Text uses Size.Y as its line height and measures
        /// its own width.
        /// </summary>
        public Vector3 Size;
        /// <summary>
        /// Of this state only Effect is read here: Grayscale swaps a graphic's texture for its grey
        /// version.
        /// </summary>
        public RenderState RenderState = new RenderState();
        public E_Align Align;
        public E_Align ParentAttach;
        public SpriteColors ColorBase = SpriteColors.White;
        public float Alpha = 1f;
        public float Intensity = 1f;
        public int Layer;
        /// <summary>
        /// Pass 1 flips every Y offset through YSign. Any other pass keeps Y pointing down.
        /// </summary>
        public int RenderPass;
        /// <summary>
        /// Matched by FindChild with ordinary string equality.
        /// </summary>
        public string Name;

        // What the timelines add this frame.
        internal Vector3 AnimPosition;
        /// <summary>
        /// Added to Scale rather than multiplied, so zero leaves Scale as it is. Update sets it
        /// back to zero each frame.
        /// </summary>
        internal Vector2 AnimScale;
        internal float AnimRotationY, AnimAlpha, AnimIntensity;
        // Where a menu places this item.
        internal Vector3 LayoutOffset;

        /// <summary>
        /// Set by Parent and by CopyAndAdd. World, DrawAlpha, DrawIntensity, Visible and IsActive
        /// all walk up this chain.
        /// </summary>
        internal WidgetBase ParentWidget;
        /// <summary>
        /// This order is the menu order: a menu's Nodes are its WidgetMenuNode children in this
        /// list.
        /// </summary>
        internal List<WidgetBase> Children = new List<WidgetBase>();
        private List<Timeline> _timelines = new List<Timeline>();
        /// <summary>
        /// Bits only accumulate; nothing in this class sets a flag back.
        /// </summary>
        private E_WidgetFlag _clearedFlags;

        /// <summary>
        /// The widget is removed from its old parent's list first, so it sits in one list only.
        /// Parenting again to the same parent moves it to the end, which changes its place in a
        /// menu. The parent must not be null.
        /// </summary>
        public void Parent(WidgetBase parent)
        {
            if (ParentWidget != null)
                ParentWidget.Children.Remove(this);
            ParentWidget = parent;
            parent.Children.Add(this);
        }

        public void AddTimeline(Timeline timeline)
        {
            // The widget keeps the returned copy, so the caller's own instance is not the one that
            // Update and SetActive later act on.
            _timelines.Add(timeline.Copy());
        }

        /// <summary>
        /// Every timeline with exactly this name is switched, not just the first. With recursive
        /// set, all descendants follow, including every node of any nested menu.
        /// </summary>
        public void TimelineActive(string name, bool active, bool recursive)
        {
            foreach (var timeline in _timelines)
                if (timeline.Name == name)
                    timeline.SetActive(active);
            if (recursive)
                foreach (var child in Children)
                    child.TimelineActive(name, active, true);
        }

        public void FlagClear(E_WidgetFlag flag)
        {
            _clearedFlags |= flag;
        }

        public virtual void Selected(bool selected)
        {
            // Recursive, so a node's whole subtree starts or stops its "selected" timelines.
            TimelineActive("selected", selected, true);
        }

        /// <summary>
        /// This overload is not virtual. On a menu it acts on the menu's own timelines and does not
        /// record the selection for IsActive, as the override does.
        /// </summary>
        public void Selected(bool selected, bool recursive, bool immediate)
        {
            TimelineActive("selected", selected, recursive);
        }

        /// <summary>
        /// Copies this widget alone (not its children), with its own timelines; the copy keeps the
        /// parent it is drawn from until it is given one, and is not on any screen.
        /// </summary>
        public virtual WidgetBase Copy()
        {
            // A shallow copy. Value-type fields are duplicated, but ParentWidget still points at
            // the original's parent, whose Children list does not include the copy.
            WidgetBase copy = (WidgetBase)MemberwiseClone();
            copy.Children = new List<WidgetBase>();
            copy._timelines = _timelines.ConvertAll(t => t.Copy());
            // Only Effect is carried over. Every other member of the new state has the value its
            // constructor gives.
            copy.RenderState = new RenderState { Effect = RenderState.Effect };
            return copy;
        }

        /// <summary>
        /// Copies this widget and all its descendants and adds every copy to the screen.
        /// </summary>
        public WidgetBase CopyAndAdd(Screen screen)
        {
            // The copy goes onto the screen before its children. Children are copied in list
            // order, so a copied menu keeps its node order.
            WidgetBase copy = Copy();
            screen.Add(copy);
            foreach (var child in Children)
            {
                WidgetBase childCopy = child.CopyAndAdd(screen);
                // Linked by hand. Until here the child's copy still points at the original widget,
                // which is the parent it was copied from.
                childCopy.ParentWidget = copy;
                copy.Children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>
        /// Searches depth first and never tests this widget itself. A child is tested before its
        /// descendants, so a match deep under an earlier child wins over a later direct child.
        /// </summary>
        public WidgetBase FindChild(string name)
        {
            foreach (var child in Children)
            {
                WidgetBase found = child.Name == name ? child : child.FindChild(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        #region Update and drawing

        /// <summary>
        /// The box children attach to. Text overrides it with its measured layout.
        /// </summary>
        internal virtual Vector3 RenderSize { get { return Size; } }

        internal virtual void Update(float frameTime)
        {
            // Zeroed before the timelines run, so each frame's animation values come only from
            // this frame's timeline updates and never pile up.
            AnimPosition = Vector3.Zero;
            AnimScale = Vector2.Zero;
            AnimRotationY = AnimAlpha = AnimIntensity = 0;
            foreach (var timeline in _timelines)
                timeline.Update(frameTime, this);
        }

        /// <summary>
        /// Plain widgets draw nothing; order is passed through to the sprite queue.
        /// </summary>
        internal virtual void Draw(int order)
        {
        }

        /// <summary>
        /// +1 where Y points down (passes 0 and 2), -1 where it points up (pass 1).
        /// </summary>
        protected float YSign { get { return RenderPass == 1 ? -1f : 1f; } }

        protected static Vector2 AlignFraction(E_Align align)
        {
            // For example, Right (5) gives (2 × 0.5, 1 × 0.5) = (1, 0.5), and Center (4) gives
            // (0.5, 0.5).
            return new Vector2((int)align % 3 * 0.5f, (int)align / 3 * 0.5f);
        }

        /// <summary>
        /// From this widget's frame (origin at its Align point) to the pass's units.
        /// </summary>
        internal Matrix World()
        {
            Vector3 attach = Vector3.Zero;
            Matrix parentWorld = Matrix.Identity;
            if (ParentWidget != null)
            {
                // The parent's origin is its own Align point, so the attach point is measured from
                // there. Example: a 200×100 parent aligned Center, with a child attached TopLeft,
                // gives (−0.5, −0.5) × size = (−100, −50) in pass 0. In pass 1 it gives (−100,
                // +50), which is still up.
                Vector2 offset = AlignFraction(ParentAttach) - AlignFraction(ParentWidget.Align);
                Vector3 parentSize = ParentWidget.RenderSize;
                attach = new Vector3(offset.X * parentSize.X, offset.Y * parentSize.Y * YSign, 0);
                // Recursive, so each call rebuilds the whole chain up to the root.
                parentWorld = ParentWidget.World();
            }
            // XNA uses row vectors, so the leftmost factor acts first: scale, then rotate X, Y, Z,
            // then translate, then the parent's world.
            return Matrix.CreateScale(Scale.X + AnimScale.X, Scale.Y + AnimScale.Y, 1)
                * Matrix.CreateRotationX(MathHelper.ToRadians(Rotation.X))
                * Matrix.CreateRotationY(MathHelper.ToRadians(Rotation.Y + AnimRotationY))
                * Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation.Z))
                * Matrix.CreateTranslation(Position + AnimPosition + LayoutOffset + attach)
                * parentWorld;
        }

        private bool InheritsAlpha { get { return (_clearedFlags & (E_WidgetFlag.Draw | E_WidgetFlag.Render)) == 0; } }

        internal float DrawAlpha()
        {
            // The widget's own sum is clamped to 0..1 before the parent product. Example: Alpha 1
            // and AnimAlpha −0.25 give 0.75; under a parent drawing at 0.5 the result is 0.375.
            float alpha = MathHelper.Clamp(Alpha + AnimAlpha, 0, 1);
            return ParentWidget != null && InheritsAlpha ? alpha * ParentWidget.DrawAlpha() : alpha;
        }

        internal float DrawIntensity()
        {
            // Only floored at zero, so it can exceed 1, which Shade turns into a lift toward
            // white.
            float intensity = Math.Max(0, Intensity + AnimIntensity);
            return ParentWidget != null && InheritsAlpha ? intensity * ParentWidget.DrawIntensity() : intensity;
        }

        /// <summary>
        /// Hidden when it is, or lies under, a switch value that is not the current one.
        /// </summary>
        internal bool Visible()
        {
            // A node whose parent is a switch, and that is not the switch's current node, hides
            // itself and everything under it. Nodes under a scroll menu stay visible. When a
            // switch has no current node, all of its nodes are hidden.
            for (WidgetBase w = this; w.ParentWidget != null; w = w.ParentWidget)
            {
                WidgetMenuSwitch menuSwitch = w.ParentWidget as WidgetMenuSwitch;
                if (w is WidgetMenuNode && menuSwitch != null && menuSwitch.CurrentWidget != w)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Queues one quad given by its left, top, right and bottom in this widget's frame.
        /// </summary>
        protected void DrawQuad(int order, Matrix world, Texture2D texture, Vector4 uv, float left, float top, float right, float bottom,
            SpriteColors colors, float alpha, float intensity)
        {
            // Corners run top-left, top-right, bottom-left, bottom-right, and the shades below
            // follow the same order.
            Vector3[] corners =
            {
                Vector3.Transform(new Vector3(left, top, 0), world), Vector3.Transform(new Vector3(right, top, 0), world),
                Vector3.Transform(new Vector3(left, bottom, 0), world), Vector3.Transform(new Vector3(right, bottom, 0), world)
            };
            Color[] shades =
            {
                Shade(colors.TopLeft, alpha, intensity), Shade(colors.TopRight, alpha, intensity),
                Shade(colors.BottomLeft, alpha, intensity), Shade(colors.BottomRight, alpha, intensity)
            };
            ZenreZo.UI._UI.Sprite.Add(RenderPass, order, Layer, texture, corners, shades, uv);
        }

        /// <summary>
        /// Intensity scales the colour up to 1 and lerps it toward white above 1; the result is
        /// premultiplied by alpha.
        /// </summary>
        private static Color Shade(Color color, float alpha, float intensity)
        {
            Vector4 c = color.ToVector4();
            // Example: colour (1, 0.5, 0) at intensity 0.5 gives (0.5, 0.25, 0). At 1.5 it is
            // halfway to white, (1, 0.75, 0.5). From 2 up it is white.
            Vector3 rgb = intensity <= 1 ? new Vector3(c.X, c.Y, c.Z) * intensity
                : Vector3.Lerp(new Vector3(c.X, c.Y, c.Z), Vector3.One, Math.Min(intensity - 1, 1));
            // The colour's own alpha times the widget's. The RGB is multiplied by it
            // (premultiplied), and the byte conversion truncates, so 0.5 becomes 127.
            float a = c.W * alpha;
            return new Color(rgb * a) { A = (byte)(a * 255) };
        }

        #endregion
    }

    public class WidgetGraphic : WidgetBase
    {
        /// <summary>
        /// Pairs of texture name and UV rectangle (u, v, width, height). Draw uses only the first
        /// entry.
        /// </summary>
        private List<KeyValuePair<string, Vector4>> _textures = new List<KeyValuePair<string, Vector4>>();

        public void AddTexture(string name)
        {
            // The whole texture: offset 0,0 and extent 1,1.
            AddTexture(name, 0, 0, 1, 1);
        }

        public void AddTexture(string name, float u, float v, float su, float sv)
        {
            _textures.Add(new KeyValuePair<string, Vector4>(name, new Vector4(u, v, su, sv)));
        }

        public void ChangeTexture(int index, string name, float u, float v, float su, float sv)
        {
            // The index must already exist; otherwise the List indexer throws
            // ArgumentOutOfRangeException.
            _textures[index] = new KeyValuePair<string, Vector4>(name, new Vector4(u, v, su, sv));
        }

        public override WidgetBase Copy()
        {
            WidgetGraphic copy = (WidgetGraphic)base.Copy();
            copy._textures = new List<KeyValuePair<string, Vector4>>(_textures);
            return copy;
        }

        internal override void Draw(int order)
        {
            // Returns before any texture lookup when there is nothing to draw or a switch hides
            // the widget.
            if (_textures.Count == 0 || !Visible())
                return;
            Texture2D texture = ZenreZo.UI._UI.Texture.Get(_textures[0].Key);
            float alpha = DrawAlpha();
            if (texture == null || alpha <= 0)
                return;
            if (RenderState.Effect == RenderState.EffectParameters.Grayscale)
                texture = ZenreZo.UI._UI.Texture.Grayscale(texture);
            Vector2 align = AlignFraction(Align);
            // Puts the Align point at the origin. Example: Size 100×40 aligned Center gives left
            // −50, top −20, right 50, bottom 20 in pass 0. Pass 1 gets top +20 and bottom −20, so
            // the top edge still lies above.
            float left = -align.X * Size.X, top = -align.Y * Size.Y * YSign;
            DrawQuad(order, World(), texture, _textures[0].Value, left, top, left + Size.X, top + Size.Y * YSign,
                ColorBase, alpha, DrawIntensity());
        }
    }

    public class WidgetText : WidgetBase
    {
        /// <summary>
        /// Rect is (x, y, width, height) in layout space, with Y down from the first line's top.
        /// Letter counts only the items actually produced, in order, and is what font effects see.
        /// </summary>
        private struct Item
        {
            public Texture2D Texture;
            public Vector4 Uv;
            public Vector4 Rect;
            public int Letter, Line;
        }

        /// <summary>
        /// A glyph table for each font, filled on first use and shared by every text widget.
        /// </summary>
        private static readonly Dictionary<SpriteFont, Dictionary<char, SpriteFont.Glyph>> Glyphs = new Dictionary<SpriteFont, Dictionary<char, SpriteFont.Glyph>>();

        public string String = "";
        public FontStyle FontStyle;
        private List<FontEffect> _fontEffects = new List<FontEffect>();
        /// <summary>
        /// Elapsed time since creation, passed to the font effects.
        /// </summary>
        private float _time;

        public string FontStyleName
        {
            // A name the store does not resolve leaves FontStyle null, so Layout and Draw fall
            // back to "Default".
            set { FontStyle = ZenreZo.UI._UI.Store_FontStyle.Get(value); }
        }

        /// <summary>
        /// Runs a full layout on each read.
        /// </summary>
        public float RenderSizeY { get { return RenderSize.Y; } }

        public void AddFontEffect(FontEffect effect)
        {
            _fontEffects.Add(effect);
        }

        /// <summary>
        /// The text is laid out whenever it is measured or drawn, so nothing is left to do here.
        /// </summary>
        public void Render()
        {
        }

        public override WidgetBase Copy()
        {
            WidgetText copy = (WidgetText)base.Copy();
            copy._fontEffects = new List<FontEffect>(_fontEffects);
            return copy;
        }

        internal override Vector3 RenderSize
        {
            get
            {
                // Measures only: with no item list, no items are built, just the line widths.
                Vector2 size = Layout(null);
                return new Vector3(size, 0);
            }
        }

        internal override void Update(float frameTime)
        {
            base.Update(frameTime);
            _time += frameTime;
        }

        /// <summary>
        /// Places the letters and [[Name]] icons line by line, Size.Y high, each line justified
        /// by Align; returns the size of the block.
        /// </summary>
        private Vector2 Layout(List<Item> items)
        {
            // If neither the style nor its font can be found, the size is zero and Draw finds no
            // items.
            FontStyle style = FontStyle ?? ZenreZo.UI._UI.Store_FontStyle.Get("Default");
            SpriteFont font = style == null ? null : ZenreZo.UI._UI.Font.Get(style.FontName);
            if (font == null || String == null)
                return Vector2.Zero;
            Dictionary<char, SpriteFont.Glyph> glyphs;
            if (!Glyphs.TryGetValue(font, out glyphs))
                Glyphs[font] = glyphs = font.GetGlyphs();

            // Size.Y is both the line height and the glyph scale. Example: LineSpacing 32 and
            // Size.Y 16 give a scale of 0.5. Tracking 0.1 gives a gap of 1.6 after each glyph and
            // icon.
            float height = Size.Y, scale = height / font.LineSpacing, tracking = style.TrackingPercentage * height;
            // Lines break on '\n' only. An empty string still gives one line, so the block is 0
            // wide and Size.Y high.
            string[] lines = String.Split('\n');
            float[] widths = new float[lines.Length];
            int letter = 0;
            for (int line = 0; line < lines.Length; line++)
            {
                string text = lines[line];
                float x = 0;
                bool first = true;
                for (int i = 0; i < text.Length; i++)
                {
                    // An icon needs "[[" here and a later "]]". Without the closing pair, the
                    // brackets are drawn as ordinary characters.
                    int close = string.CompareOrdinal(text, i, "[[", 0, 2) == 0 ? text.IndexOf("]]", i, StringComparison.Ordinal) : -1;
                    if (close > 0)
                    {
                        FontIcon icon = ZenreZo.UI._UI.Store_FontIcon.Get(text.Substring(i + 2, close - i - 2));
                        if (items != null && icon != null && icon.Texture != null)
                            items.Add(new Item { Texture = icon.Texture, Uv = icon.Uv, Rect = new Vector4(x, line * height, height, height), Letter = letter++, Line = line });
                        // Advances one square even when the icon is unknown or has no texture, so
                        // a missing icon leaves a gap.
                        x += height + tracking;
                        first = false;
                        // The loop's i++ then steps past the second ']'.
                        i = close + 1;
                        continue;
                    }
                    SpriteFont.Glyph glyph;
                    // Characters with no glyph fall back to DefaultCharacter. If there is none,
                    // the character is skipped with no advance.
                    if (!glyphs.TryGetValue(text[i], out glyph) && (font.DefaultCharacter == null || !glyphs.TryGetValue(font.DefaultCharacter.Value, out glyph)))
                        continue;
                    // The first glyph on a line starts at its left bearing, with negative bearings
                    // ignored. Later glyphs add the font's spacing and their bearing. An icon
                    // counts as a first item.
                    x = first ? Math.Max(glyph.LeftSideBearing, 0) * scale : x + (font.Spacing + glyph.LeftSideBearing) * scale;
                    Rectangle bounds = glyph.BoundsInTexture;
                    if (items != null)
                        items.Add(new Item
                        {
                            Texture = font.Texture,
                            Uv = new Vector4((float)bounds.X / font.Texture.Width, (float)bounds.Y / font.Texture.Height,
                                (float)bounds.Width / font.Texture.Width, (float)bounds.Height / font.Texture.Height),
                            Rect = new Vector4(x + glyph.Cropping.X * scale, line * height + glyph.Cropping.Y * scale, bounds.Width * scale, bounds.Height * scale),
                            Letter = letter++,
                            Line = line
                        });
                    // Tracking is added after the last glyph too, so each line's width includes a
                    // trailing gap.
                    x += (glyph.Width + glyph.RightSideBearing) * scale + tracking;
                    first = false;
                }
                widths[line] = x;
            }

            // The block is as wide as its widest line and one Size.Y per line high.
            Vector2 size = new Vector2(widths.Max(), lines.Length * height);
            if (items != null)
            {
                float justify = AlignFraction(Align).X;
                for (int i = 0; i < items.Count; i++)
                {
                    Item item = items[i];
                    // Shifts each line by the Align column fraction of its shortfall. Example:
                    // widths 100 and 60 with Center move the short line by 20.
                    item.Rect.X += justify * (size.X - widths[item.Line]);
                    // Item is a struct, so the changed copy must be written back.
                    items[i] = item;
                }
            }
            return size;
        }

        internal override void Draw(int order)
        {
            float alpha = DrawAlpha();
            // The alpha test comes before layout, so fully transparent text skips the layout work.
            if (alpha <= 0 || !Visible())
                return;
            FontStyle style = FontStyle ?? ZenreZo.UI._UI.Store_FontStyle.Get("Default");
            List<Item> items = new List<Item>();
            Vector2 size = Layout(items);
            // This also covers a missing style, because a null style leaves no font and so no
            // items; after this point style is never null.
            if (items.Count == 0)
                return;

            Matrix world = World();
            float intensity = DrawIntensity(), ys = YSign;
            Vector2 align = AlignFraction(Align);
            // In Y-down layout units; the Y sign is applied when the quad is emitted.
            Vector2 origin = new Vector2(-align.X * size.X, -align.Y * size.Y);
            foreach (var pass in style.Passes)
            {
                // With OffsetProportional the offset is in line heights. It is added after the Y
                // flip, so its Y is not reversed in pass 1.
                Vector3 offset = pass.Offset * (pass.OffsetProportional ? Size.Y : 1f);
                foreach (var item in items)
                {
                    // An override colours all four corners alike and skips the font effects for
                    // that pass.
                    SpriteColors colors = pass.ColorOverride.HasValue ? new SpriteColors(pass.ColorOverride.Value) : ColorBase;
                    Vector2 scale = Vector2.One;
                    if (!pass.ColorOverride.HasValue)
                        foreach (var effect in _fontEffects)
                            effect.Apply(item.Letter, _time, ref colors, ref scale);
                    // Effects scale each item about its centre: the half extent is multiplied by
                    // the effect's scale.
                    Vector2 centre = origin + new Vector2(item.Rect.X + item.Rect.Z / 2, item.Rect.Y + item.Rect.W / 2);
                    Vector2 half = new Vector2(item.Rect.Z, item.Rect.W) * scale / 2;
                    DrawQuad(order, world, item.Texture, item.Uv, centre.X - half.X + offset.X, (centre.Y - half.Y) * ys + offset.Y,
                        centre.X + half.X + offset.X, (centre.Y + half.Y) * ys + offset.Y, colors, alpha * pass.AlphaMult, intensity);
                }
            }
        }
    }

    #region Menus

    public class WidgetMenuNode : WidgetBase
    {
        /// <summary>
        /// An arbitrary number carried by the item for GetByValue and SetByValue. The parameterless
        /// constructor leaves it at 0.
        /// </summary>
        public int Value;

        public WidgetMenuNode()
        {
        }

        public WidgetMenuNode(int value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// A menu of the WidgetMenuNodes parented to it, in that order; Up/Down (Left/Right when
    /// horizontal) move the focus, without wrapping, while the menu is selected and, when it
    /// lies under another menu's item, that item has the focus.
    /// </summary>
    public class WidgetMenuBase : WidgetBase
    {
        private readonly E_MenuType _type;
        /// <summary>
        /// An index into Nodes, not a reference. Reordering or reparenting children changes which
        /// node it names.
        /// </summary>
        private int _current;
        /// <summary>
        /// Starts true, so a new menu takes input whenever its ancestors allow.
        /// </summary>
        private bool _selected = true;
        public float Padding;

        public WidgetMenuBase(E_MenuType type)
        {
            _type = type;
        }

        public int CurrentNode { get { return _current; } }

        /// <summary>
        /// Rebuilt on every read; children that are not nodes do not count toward indexes.
        /// </summary>
        internal List<WidgetMenuNode> Nodes { get { return Children.OfType<WidgetMenuNode>().ToList(); } }

        internal WidgetMenuNode CurrentWidget
        {
            get
            {
                List<WidgetMenuNode> nodes = Nodes;
                // Null when the index is past the end, for example when the menu has no nodes.
                return _current < nodes.Count ? nodes[_current] : null;
            }
        }

        protected E_MenuType MenuType { get { return _type; } }

        public int GetByValue()
        {
            WidgetMenuNode node = CurrentWidget;
            return node == null ? -1 : node.Value;
        }

        public void SetByValue(int value)
        {
            // The first node with that value wins. An unknown value changes nothing. OnChange is
            // not called here, so a switch's arrows do not nudge.
            int index = Nodes.FindIndex(n => n.Value == value);
            if (index >= 0)
                Focus(index);
        }

        /// <summary>
        /// Does not call the base, so the menu's own "selected" timelines are untouched. Only the
        /// current node is switched, along with its subtree.
        /// </summary>
        public override void Selected(bool selected)
        {
            _selected = selected;
            if (CurrentWidget != null)
                CurrentWidget.Selected(selected);
        }

        internal void Init()
        {
            // Focus runs only on a change, so without this call the first node's "selected"
            // timelines stay off until the focus moves.
            if (CurrentWidget != null)
                CurrentWidget.Selected(true);
        }

        /// <summary>
        /// The index must be valid, because the new CurrentWidget is used without a null check.
        /// Both callers check it first.
        /// </summary>
        private void Focus(int index)
        {
            if (CurrentWidget != null)
                CurrentWidget.Selected(false);
            _current = index;
            CurrentWidget.Selected(true);
        }

        internal bool IsActive()
        {
            if (!_selected)
                return false;
            WidgetBase w = this;
            // Climbs to the nearest ancestor that is a node sitting directly in a menu. This
            // widget is a menu, not a node, so the climb starts above it.
            while (w.ParentWidget != null && !(w is WidgetMenuNode && w.ParentWidget is WidgetMenuBase))
                w = w.ParentWidget;
            WidgetMenuBase menu = w.ParentWidget as WidgetMenuBase;
            // Active only if the enclosing item is that menu's current one and that menu is itself
            // active, all the way up. Example: a switch inside item 2 ignores input while the
            // outer menu focuses item 0.
            return menu == null || (menu.CurrentWidget == w && menu.IsActive());
        }

        internal void ProcessInput(Input input)
        {
            if (IsActive())
                OnProcessInput(input);
        }

        protected virtual void OnProcessInput(Input input)
        {
            // The forward button is taken as the Input.Button value one above back, so the order
            // of these buttons in that enum matters.
            int back = _type == E_MenuType.Horizontal ? (int)Input.Button.Left : (int)Input.Button.Up;
            int next = _current;
            // Back wins when both are held; each direction repeats after the UI's delay and at its
            // rate.
            if (input.ButtonAutoRepeat(back, ZenreZo.UI._UI.AutoRepeatDelay, ZenreZo.UI._UI.AutoRepeatRepeat))
                next--;
            else if (input.ButtonAutoRepeat(back + 1, ZenreZo.UI._UI.AutoRepeatDelay, ZenreZo.UI._UI.AutoRepeatRepeat))
                next++;
            // No wrapping. With 3 nodes and the focus on 2, pressing forward gives 3, which is
            // rejected.
            if (next != _current && next >= 0 && next < Nodes.Count)
            {
                int old = _current;
                Focus(next);
                // Runs after Focus, so the new node is already current when the hook sees it.
                OnChange(old, next);
            }
        }

        protected virtual void OnChange(int oldNode, int newNode)
        {
        }
    }

    /// <summary>
    /// A menu whose items are laid out Padding apart from its position.
    /// </summary>
    public class WidgetMenuScroll : WidgetMenuBase
    {
        public float Speed;

        /// <summary>
        /// Vertical by default.
        /// </summary>
        public WidgetMenuScroll() : this(E_MenuType.Vertical) { }

        public WidgetMenuScroll(E_MenuType type) : base(type) { }

        internal override void Update(float frameTime)
        {
            base.Update(frameTime);
            List<WidgetMenuNode> nodes = Nodes;
            for (int i = 0; i < nodes.Count; i++)
                nodes[i].LayoutOffset = MenuType == E_MenuType.Horizontal ? new Vector3(i * Padding, 0, 0) : new Vector3(0, i * Padding * YSign, 0);
        }
    }

    /// <summary>
    /// A menu that shows only its current value, all values at its position; a change nudges the
    /// arrow on that side.
    /// </summary>
    public class WidgetMenuSwitch : WidgetMenuBase
    {
        public bool DeactivateArrows;
        public WidgetBase ArrowDecrease;
        public WidgetBase ArrowIncrease;

        public WidgetMenuSwitch(E_MenuType type) : base(type) { }

        protected override void OnChange(int oldNode, int newNode)
        {
            // A smaller index counts as a decrease. The arrow may be null, in which case nothing
            // happens.
            WidgetBase arrow = newNode < oldNode ? ArrowDecrease : ArrowIncrease;
            if (arrow != null)
                arrow.TimelineActive("nudge", true, false);
        }
    }

    #endregion
}
