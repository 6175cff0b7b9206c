/*
 * The UI library's facade: startup and shutdown, the stores (textures, fonts, font styles, font
 * icons), the screen manager, the sprite collector, the two cameras, the game input and the UI
 * screen measures (1280x720 units, Y pointing down). The whole game imports ZenreZo.UI.
 */
global using ZenreZo.UI;

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo
{
    /// <summary>
    /// Lets the game write _UI.X inside namespace ZenreZo for the library's facade.
    /// </summary>
    public class _UI : ZenreZo.UI._UI
    {
    }
}

// Namespaces the game imports; each only needs to exist.
namespace UI { internal class UiNamespaceAnchor { } }
namespace UI.UI { internal class UiUiNamespaceAnchor { } }
namespace UI.Widgets { internal class UiWidgetsNamespaceAnchor { } }
namespace UI.Editor { internal class UiEditorNamespaceAnchor { } }
namespace XUI { internal class XuiNamespaceAnchor { } }
namespace _UI { internal class UnderscoreUiNamespaceAnchor { } }

namespace ZenreZo.UI
{
    /// <summary>
    /// Every member is static, and nothing here works until Startup has run: the manager and camera
    /// properties stay null before then.
    /// </summary>
    public class _UI
    {
        #region Screen measures

        /// <summary>
        /// Layout is done in these fixed units, not pixels; Camera2D is built from SX and SY alone,
        /// so 0..1280 by 0..720 always fills the view.
        /// </summary>
        public static float SX { get { return 1280f; } }
        public static float SY { get { return 720f; } }
        /// <summary>
        /// The screen centre in UI units: SXM is 1280 / 2 = 640 and SYM is 720 / 2 = 360.
        /// </summary>
        public static float SXM { get { return SX / 2; } }
        public static float SYM { get { return SY / 2; } }
        public static float SXL { get { return 0f; } }
        public static float SXR { get { return SX; } }
        public static float SYT { get { return 0f; } }
        public static float SSX { get { return SX; } }
        public static float SSY { get { return SY; } }
        /// <summary>
        /// These repeat the screen edges under other names: XL 0, XR 1280, XM 640, YT 0 and YB 720;
        /// since Y grows downward, YB is the bottom edge.
        /// </summary>
        public static float XL { get { return 0f; } }
        public static float XR { get { return SX; } }
        public static float XM { get { return SXM; } }
        public static float YT { get { return 0f; } }
        public static float YB { get { return SY; } }

        #endregion

        #region Properties

        public static bool DebugMenuActive { get { return false; } }
        public static int PrimaryPad = -1;
        /// <summary>
        /// Fixed timings: a 0.4 wait before the first repeat, then 0.1 between repeats.
        /// </summary>
        public static float AutoRepeatDelay { get { return 0.4f; } }
        public static float AutoRepeatRepeat { get { return 0.1f; } }

        /// <summary>
        /// Only Startup assigns these; the private setters keep callers from replacing a manager.
        /// </summary>
        public static GameInput GameInput { get; private set; }
        public static ScreenManager Screen { get; private set; }
        public static SpriteManager Sprite { get; private set; }
        public static TextureManager Texture { get; private set; }
        public static FontManager Font { get; private set; }
        public static Store<FontStyle> Store_FontStyle { get; private set; }
        public static Store<FontIcon> Store_FontIcon { get; private set; }
        public static UiCamera Camera2D { get; private set; }
        public static UiCamera Camera3D { get; private set; }

        /// <summary>
        /// Kept internal so that TextureManager can create its white texture on Device and the
        /// texture and font managers can load through Content.
        /// </summary>
        internal static GraphicsDevice Device;
        internal static ContentManager Content;

        #endregion

        /// <summary>
        /// Device and Content must be set before the managers are built, because TextureManager's
        /// constructor at once creates a texture on Device.
        /// </summary>
        public static void Startup(Game game, GameInput gameInput)
        {
            Device = game.GraphicsDevice;
            Content = game.Content;
            GameInput = gameInput;
            Screen = new ScreenManager();
            Sprite = new SpriteManager(Device);
            Texture = new TextureManager();
            Font = new FontManager();
            Store_FontStyle = new Store<FontStyle>();
            Store_FontIcon = new Store<FontIcon>();
            // Passing bottom = SY and top = 0 flips the axis, so y = 0 lands at the top of the
            // screen and y = 720 at the bottom; depth runs from -1000 to 1000.
            Camera2D = new UiCamera(Matrix.CreateOrthographicOffCenter(0, SX, SY, 0, -1000, 1000));
            // The eye sits 45 units along +Z looking at the origin with +Y up, and the projection
            // uses a 45-degree field of view, aspect 1280 / 720 ≈ 1.78, near 0.1 and far 1000.
            Camera3D = new UiCamera(Matrix.CreateLookAt(new Vector3(0, 0, 45), Vector3.Zero, Vector3.Up)
                * Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, SX / SY, 0.1f, 1000f));
        }

        /// <summary>
        /// Only the sprite and texture managers are disposed, and TextureManager.Dispose releases
        /// only its white texture.
        /// </summary>
        public static void Shutdown()
        {
            Sprite.Dispose();
            Texture.Dispose();
        }

        /// <summary>
        /// Binds the logical controls: 0-3 up/down/left/right (D-pad and left stick),
        /// 4 Enter (unbound), 5 A, 6 B, 7 X, 8 Y, 9 Start, 10 Back, 11-12 shoulders, 13-14
        /// triggers, 15-16 stick clicks, 17-20 right stick up/down/left/right.
        /// </summary>
        public static void SetupControls(GameInput gameInput)
        {
            // The outer index is the logical control number; entry 4 is an empty array, so Enter
            // has no pad button.
            Microsoft.Xna.Framework.Input.Buttons[][] buttons =
            {
                new[] { Microsoft.Xna.Framework.Input.Buttons.DPadUp, Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickUp },
                new[] { Microsoft.Xna.Framework.Input.Buttons.DPadDown, Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickDown },
                new[] { Microsoft.Xna.Framework.Input.Buttons.DPadLeft, Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickLeft },
                new[] { Microsoft.Xna.Framework.Input.Buttons.DPadRight, Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickRight },
                new Microsoft.Xna.Framework.Input.Buttons[0],
                new[] { Microsoft.Xna.Framework.Input.Buttons.A },
                new[] { Microsoft.Xna.Framework.Input.Buttons.B },
                new[] { Microsoft.Xna.Framework.Input.Buttons.X },
                new[] { Microsoft.Xna.Framework.Input.Buttons.Y },
                new[] { Microsoft.Xna.Framework.Input.Buttons.Start },
                new[] { Microsoft.Xna.Framework.Input.Buttons.Back },
                new[] { Microsoft.Xna.Framework.Input.Buttons.LeftShoulder },
                new[] { Microsoft.Xna.Framework.Input.Buttons.RightShoulder },
                new[] { Microsoft.Xna.Framework.Input.Buttons.LeftTrigger },
                new[] { Microsoft.Xna.Framework.Input.Buttons.RightTrigger },
                new[] { Microsoft.Xna.Framework.Input.Buttons.LeftStick },
                new[] { Microsoft.Xna.Framework.Input.Buttons.RightStick },
                new[] { Microsoft.Xna.Framework.Input.Buttons.RightThumbstickUp },
                new[] { Microsoft.Xna.Framework.Input.Buttons.RightThumbstickDown },
                new[] { Microsoft.Xna.Framework.Input.Buttons.RightThumbstickLeft },
                new[] { Microsoft.Xna.Framework.Input.Buttons.RightThumbstickRight },
            };
            // Copies min(gameInput.Buttons.Length, 21) entries. A 10-slot array gets controls 0-9
            // only, and slots past 20 keep what they held. The inner arrays are assigned by
            // reference.
            for (int i = 0; i < gameInput.Buttons.Length && i < buttons.Length; i++)
                gameInput.Buttons[i] = buttons[i];
        }
    }

    /// <summary>
    /// Named objects, looked up by name; a name it doesn't hold gives null.
    /// </summary>
    public class Store<T> where T : class
    {
        /// <summary>
        /// Keys use the default string comparer, so lookups are ordinal and case-sensitive.
        /// </summary>
        private readonly Dictionary<string, T> _items = new Dictionary<string, T>();

        public void Add(string name, T item)
        {
            // The indexer assigns rather than adds, so storing a name twice replaces the earlier
            // item instead of throwing.
            _items[name] = item;
        }

        public T Get(string name)
        {
            T item;
            // A null name is checked first because TryGetValue would throw on a null key; here it
            // simply gives null.
            return name != null && _items.TryGetValue(name, out item) ? item : null;
        }
    }

    /// <summary>
    /// Textures by name. "null" is a plain white texture; a name never registered, or whose asset
    /// is missing, gives null and draws nothing.
    /// </summary>
    public class TextureManager : Store<Texture2D>, IDisposable
    {
        /// <summary>
        /// Counts the bundles handed out by CreateBundle.
        /// </summary>
        private int _bundles;
        private readonly Texture2D _white;
        /// <summary>
        /// Maps each source texture to its grey copy, or to the source itself when it could not be
        /// converted.
        /// </summary>
        private readonly Dictionary<Texture2D, Texture2D> _grayscale = new Dictionary<Texture2D, Texture2D>();

        public TextureManager()
        {
            // A 1x1 white pixel stored as "null". A later Add with that name would replace it in
            // the store, but Dispose still releases this instance.
            _white = new Texture2D(ZenreZo.UI._UI.Device, 1, 1);
            _white.SetData(new[] { Color.White });
            base.Add("null", _white);
        }

        public int CreateBundle()
        {
            // Post-increment, so the calls return 0, 1, 2 and so on.
            return _bundles++;
        }

        public void Add(int bundle, string assetPath, string name)
        {
            try
            {
                // A ContentLoadException is swallowed, so the name stays unregistered, or keeps
                // its earlier item, and Get gives null for a new name. Other exceptions still
                // propagate.
                base.Add(name, ZenreZo.UI._UI.Content.Load<Texture2D>(assetPath));
            }
            catch (ContentLoadException)
            {
            }
        }

        /// <summary>
        /// A grey copy of a texture, made once; textures not stored as plain colours stay as they
        /// are.
        /// </summary>
        internal Texture2D Grayscale(Texture2D texture)
        {
            Texture2D gray;
            if (!_grayscale.TryGetValue(texture, out gray))
            {
                gray = texture;
                // Only SurfaceFormat.Color textures can be read straight into a Color array; other
                // formats are cached as they are.
                if (texture.Format == SurfaceFormat.Color)
                {
                    Color[] pixels = new Color[texture.Width * texture.Height];
                    texture.GetData(pixels);
                    for (int i = 0; i < pixels.Length; i++)
                    {
                        // The weights 30, 59 and 11 sum to 100, and the division is integer. Pure
                        // red (255,0,0) gives 7650 / 100 = 76, and alpha is kept.
                        int level = (pixels[i].R * 30 + pixels[i].G * 59 + pixels[i].B * 11) / 100;
                        pixels[i] = new Color(level, level, level, pixels[i].A);
                    }
                    // The copy is created on the source texture's own device, not on _UI.Device.
                    gray = new Texture2D(texture.GraphicsDevice, texture.Width, texture.Height);
                    gray.SetData(pixels);
                }
                // The unchanged case is cached too, so the format check and any pixel read happen
                // once per texture.
                _grayscale[texture] = gray;
            }
            return gray;
        }

        public void Dispose()
        {
            _white.Dispose();
        }
    }

    /// <summary>
    /// SpriteFonts by name, loaded from a content folder.
    /// </summary>
    public class FontManager : Store<SpriteFont>
    {
        /// <summary>
        /// Backslashes in the folder become forward slashes, and the name is appended with no
        /// separator, so the folder must end in one: "Fonts\\" + "Big" gives "Fonts/Big". A failed
        /// load is swallowed, as in TextureManager.
        /// </summary>
        public void Add(string folder, string name)
        {
            try
            {
                // The argument is a SpriteFont, so this binds to Store.Add(string, T) rather than
                // recursing into this overload.
                Add(name, ZenreZo.UI._UI.Content.Load<SpriteFont>(folder.Replace('\\', '/') + name));
            }
            catch (ContentLoadException)
            {
            }
        }
    }

    /// <summary>
    /// A fixed camera: its matrix maps UI or world units to clip space.
    /// </summary>
    public class UiCamera
    {
        /// <summary>
        /// Set only by the constructor; nothing shown here changes it afterwards.
        /// </summary>
        public Matrix TransformMatrix { get; private set; }

        public UiCamera(Matrix transform)
        {
            TransformMatrix = transform;
        }

        public void DebugUpdate(float frameTime, Input input)
        {
        }
    }
}
