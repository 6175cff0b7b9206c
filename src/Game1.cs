/*
 * Game1 is the single game object: it registers levels, tracks signed-in local players, builds
 * physics, input and UI, and runs each frame. A private constructor and the lazy Instance accessor
 * make sure only one exists. The frame loop calls its overrides in a fixed order: the constructor,
 * then Initialize, which ends by calling base.Initialize and so LoadContent, then Update and Draw
 * once per frame. Sign-in events fill ConnectedPlayers by controller index, and
 * SetActivePlayerFromControllerIndex picks one of those players to become ActivePlayer.
 */
using System;
using ZenreZo.StateMachine;
using NRDataLibrary;
using ZenreZo.Components;
using BEPUphysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Components.InputControllers;
using ZenreZo.Screens;
using UI;
using Microsoft.Xna.Framework.Input;
using ZenreZo.CampaignLevelScripts;


namespace ZenreZo
{
    /// <summary>
    /// The base game class responsible for all game state data processing and
    /// rendering of the game state.
    /// </summary>
    class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Singleton data

        /// <summary>
        /// Sizes both ConnectedPlayers and the GameInput player count. Each slot is indexed by a
        /// gamer's PlayerIndex cast to int, so four slots cover PlayerIndex.One to Four.
        /// </summary>
        private const int MaxNumPlayers = 4;

        // Singleton instance variable. See: http://msdn.microsoft.com/en-us/library/ff650316.aspx
        private static Game1 _instance;

        // Singleton accessor. Instantiates an instance of this class if one doesn't already exist
        public static Game1 Instance
        {
            get
            {
                // The first read of Instance runs the private constructor and stores the result,
                // and every later read returns that same object.
                return _instance ?? (_instance = new Game1());
            }
        }

        #endregion

        #region Member data

        // Manages the graphics device
        private readonly GraphicsDeviceManager graphics;

        /// <summary>
        /// Starts as None, set in the constructor.
        /// </summary>
        public CheatCodeController.CheatCodeLookup CurrentCheatCode { get; internal set; }

        // Represents connected players
        public Player[] ConnectedPlayers { get; internal set; }

        // The game fisiks system
        public Space PhysicsSystem { get; private set; }

        // The main viewport 
        public Viewport MainViewport { get; private set; }

        // Number of local players connected with controllers.
        public int NumOfConnectedPlayers { get; internal set; }
        /// <summary>
        /// Both scrolls are null until Initialize creates them, and Update and Draw use them every
        /// frame after that.
        /// </summary>
        public CampaignLevelScripts.Scroll Scroll;
        public CampaignLevelScripts.DragonScroll DragonScroll;

        #endregion

        /// <summary>
        /// Assigned in the constructor just before it is read there to pick which set of level
        /// paths gets registered.
        /// </summary>
        public GameId Version;

        # region Managers

        // Random number generator
        private Random _random;

        // Game content input
        private GameInput _gameInput;

        // Controller for drawing objects to the screen
        public DrawManager DrawManager { get; private set; }

        /// <summary>
        /// Holds SaveManager.Instance. Update calls UpdateSaving on it once per frame.
        /// </summary>
        private SaveManager saveManager;

        #endregion

        /// <summary>
        /// While true, SignedInGamer_SignedIn returns at once, so those gamers get no Player, no
        /// slot and no count.
        /// </summary>
        public bool IsHacked = false;

        public int LayoutChoice = 0;

        /// <summary>
        /// Volume settings start at 4 for music and 9 for effects.
        /// </summary>
        public int MusicVolume = 4;
        public int SfxVolume = 9;

        private bool useProfiler = true;

        #region Constructor

        /// <summary>
        /// The GraphicsDeviceManager is made here rather than in Initialize, because the game has
        /// to have its device manager before the graphics device is created.
        /// </summary>
        private Game1()
        {
            CurrentCheatCode = CheatCodeController.CheatCodeLookup.None;
            NumOfConnectedPlayers = 0;

            this.graphics = new GraphicsDeviceManager(this);
            graphics.PreferMultiSampling = true;
            // XNA took the most samples the adapter offers; MonoGame asks for 32 and fails where fewer are offered.
            graphics.PreparingDeviceSettings += (sender, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
            Content.RootDirectory = "Content";

            // Create the array of players
            this.ConnectedPlayers = new Player[MaxNumPlayers];

            // The gamer services component is updated through base.Update. The two handlers below
            // are the only code shown that adds players to or removes them from ConnectedPlayers.
            Components.Add(new GamerServicesComponent(this));
            SignedInGamer.SignedIn += SignedInGamer_SignedIn;
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;

            saveManager = SaveManager.Instance;

            Version = GameId.AvatarTrialsTwo;

            // Each branch registers its own list of level asset paths under numeric slots starting
            // at 0. The trials-one list has three levels and the trials-two list has five.
            if (Version == GameId.AvatarTrialsOne)
            {
                LevelManager.Instance.AddLevel(0, "Levels/Level1_old");
                LevelManager.Instance.AddLevel(1, "Levels/maxLevel2");
                LevelManager.Instance.AddLevel(2, "Levels/EvtenoLevel2b");
            }
            else if (Version == GameId.AvatarTrialsTwo)
            {
                LevelManager.Instance.AddLevel(0, "Levels/Level1_new");
                LevelManager.Instance.AddLevel(1, "Levels/LevelD");
                LevelManager.Instance.AddLevel(2, "Levels/EvtenoLevel2_1_maxedit");
                LevelManager.Instance.AddLevel(3, "Levels/Level5");
                LevelManager.Instance.AddLevel(4, "Levels/EvtenoLevel2_2_maxedit");
            }
        }

        public enum GameId
        {
            AvatarTrialsOne,
            AvatarTrialsTwo
        }

        private static bool GuidePrompted = false;

        /// <summary>
        /// Builds a local Player for the gamer and stores it in Gamer.Tag. The sign-out handler and
        /// the avatar callback use that tag to get the same Player back. The avatar loads
        /// asynchronously, but the gamer picture is read at once and its stream is disposed by the
        /// using block.
        /// </summary>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            if (IsHacked) return;

            var player = new Player { IsLocal = true };
            e.Gamer.Tag = player;

            player.Index = e.Gamer.PlayerIndex;

            LoadSignedInPlayerAvatar(e.Gamer);

            GamerProfile profile = e.Gamer.GetProfile();
            using (var picture = profile.GetGamerPicture())
                player.Picture = Texture2D.FromStream(Game1.Instance.GraphicsDevice, picture);

            // For example, a gamer on PlayerIndex.Three goes into slot 2.
            ConnectedPlayers[(int)player.Index] = player;
            NumOfConnectedPlayers++;
        }

        /// <summary>
        /// A gamer whose Tag holds no Player is ignored, so gamers skipped on sign-in because of
        /// IsHacked do not lower the count.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            var player = e.Gamer.Tag as Player;
            if (player == null) return;

            ConnectedPlayers[(int)player.Index] = null;
            player.Dispose();
            NumOfConnectedPlayers--;
        }


        public void LoadSignedInPlayerAvatar(Gamer gamer)
        { 
            // The gamer is passed as the async state, and OnAvatarLoaded reads it back from
            // result.AsyncState.
            AvatarDescription.BeginGetFromGamer(gamer, OnAvatarLoaded, gamer);
        }

        /// <summary>
        /// Finishes the avatar request. An invalid avatar description is replaced with a random
        /// one. Player.Gamer is set only here, so SetActivePlayerFromControllerIndex refuses a
        /// player until this callback has run.
        /// </summary>
        public void OnAvatarLoaded(IAsyncResult result)
        {
            Gamer gamer = (Gamer)result.AsyncState;
            var player = (Player)gamer.Tag;

            AvatarDescription description = AvatarDescription.EndGetFromGamer(result);
            if (!description.IsValid)
            {
                description = AvatarDescription.CreateRandom();

            }
            player.Description = description;
            player.Gamer = gamer;
        }
#endregion
        #region Override functions

        /// <summary>
        /// Called when the game should initialize variables and perform other
        /// setup logic not related to loading content.
        /// </summary>
        protected override void Initialize()
        {
            Content.RootDirectory = "Content";

            // Create the space class for managing entitys and other physics data in the game
            PhysicsSystem = new Space();

            // A widescreen adapter gets a 1280x720 back buffer and any other adapter gets 640x480.
            if (GraphicsAdapter.DefaultAdapter.IsWideScreen)
            {
                graphics.PreferredBackBufferWidth = 1280;
                graphics.PreferredBackBufferHeight = 720;
            }
            else
            {
                graphics.PreferredBackBufferWidth = 640;
                graphics.PreferredBackBufferHeight = 480;
            }

            // Changes are applied before the viewport is read, so MainViewport holds the new
            // back-buffer size and not the default one.
            graphics.ApplyChanges();
            this.MainViewport = GraphicsDevice.Viewport;

            // Create The Various Managers
            DrawManager = new DrawManager();
            Scroll = new CampaignLevelScripts.Scroll("", 10, new Vector2(100, 45), .65f);
            DragonScroll = new CampaignLevelScripts.DragonScroll("This is a test", 10,505, .4f, 5);

            _random = new Random();
            // base.Initialize calls LoadContent, which needs PhysicsSystem and DrawManager to
            // exist already, so those are created above.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            CustomAnimations.LoadAnimations(Content);

            // Sets gravity to 10 units per second squared pointing down the Y axis, and a fixed
            // physics step of 1/30 second.
            PhysicsSystem.ForceUpdater.Gravity = new Vector3(0, -10, 0);
            PhysicsSystem.TimeStepSettings.TimeStepDuration = ((1.0f/30.0f));

            _gameInput = new GameInput(21, MaxNumPlayers);

            // _UI.Startup must run before any bundle, font or store call below. The texture keys
            // added here, such as btn_A, are looked up again by name when the font icons are
            // built, so a renamed key has to be changed in both places. Several keys point at the
            // same asset path.
            _UI.Startup(this, _gameInput);
            int bundle = UI._UI.Texture.CreateBundle();
            UI._UI.Texture.Add(bundle, "Textures/Buttons/A", "btn_A");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/B", "btn_B");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/X", "btn_X");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/Y", "btn_Y");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/T", "btn_T");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/LeftTrigger", "btn_LT");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/RightTrigger", "btn_RT");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/LeftBumper", "btn_LB");
            UI._UI.Texture.Add(bundle, "Textures/Buttons/RightBumper", "btn_RB");
            UI._UI.Texture.Add(bundle, "Textures/shuriken", "shuriken");
            UI._UI.Texture.Add(bundle, "Textures/stamina", "Energy");
            UI._UI.Texture.Add(bundle, "Textures/life", "Life");
            UI._UI.Texture.Add(bundle, "Textures/1", "MainMenu");
            UI._UI.Texture.Add(bundle, "Textures/Level5", "MainMenu2");
            UI._UI.Texture.Add(bundle, "Textures/4", "OptionsBackground");
            UI._UI.Texture.Add(bundle, "Textures/4", "OptionsBackground2");
            UI._UI.Texture.Add(bundle, "Textures/3", "SplashScreen");
            UI._UI.Texture.Add(bundle, "Textures/10", "Credits");
            UI._UI.Texture.Add(bundle, "Textures/10", "Credits2");
            UI._UI.Texture.Add(bundle, "Textures/CreditsTitleOnly", "CreditsTitle");
            UI._UI.Texture.Add(bundle, "Textures/Blank", "Blank");
            UI._UI.Texture.Add(bundle, "Textures/controllerLayout1", "Controller");
            UI._UI.Texture.Add(bundle, "Textures/controllerLayout2", "Controller2");
            UI._UI.Texture.Add(bundle, "Textures/controllerLayout3", "Controller3");
            UI._UI.Texture.Add(bundle, "Textures/title", "Title");
            UI._UI.Texture.Add(bundle, "Textures/title2", "Title2");
            UI._UI.Texture.Add(bundle, "Textures/obveren", "ObveRen");
            UI._UI.Texture.Add(bundle, "Textures/obveren2", "ObveRen2");
            UI._UI.Texture.Add(bundle, "Textures/1", "Lvl1Thumb");
            UI._UI.Texture.Add(bundle, "Textures/2", "Lvl3Thumb");
            UI._UI.Texture.Add(bundle, "Textures/3", "Lvl2Thumb");
            UI._UI.Texture.Add(bundle, "Textures/Level1_new", "Level1_new");
            UI._UI.Texture.Add(bundle, "Textures/LevelD", "LevelD");
            UI._UI.Texture.Add(bundle, "Textures/AvatarTrials2_EvtenoLevel1", "AvatarTrials2_EvtenoLevel1");
            UI._UI.Texture.Add(bundle, "Textures/AvatarTrials2_EvtenoLevel2", "AvatarTrials2_EvtenoLevel2");
            UI._UI.Texture.Add(bundle, "Textures/Level5", "Level5");

            // The Centaur font is registered before either FontStyle names it.
            UI._UI.Font.Add("Fonts\\", "Centaur");

            UI.FontStyle normalStyleDefault = new UI.FontStyle("Centaur");
            normalStyleDefault.AddRenderPass(new UI.FontStyleRenderPass());
            UI._UI.Store_FontStyle.Add("Default", normalStyleDefault);

            // The shadow pass is black at half alpha, offset by 0.05 right and 0.05 down in
            // proportion to the glyph size. It is added before a plain pass that has no overrides.
            UI.FontStyle normalStyleDefault3DDropShadow = new UI.FontStyle("Centaur");
            UI.FontStyleRenderPass dropShadowStylePass = new UI.FontStyleRenderPass();
            dropShadowStylePass.ColorOverride = Microsoft.Xna.Framework.Color.Black;
            dropShadowStylePass.AlphaMult = 0.5f;
            dropShadowStylePass.Offset = new Microsoft.Xna.Framework.Vector3(0.05f, -0.05f, 0);
            dropShadowStylePass.OffsetProportional = true;
            normalStyleDefault3DDropShadow.AddRenderPass(dropShadowStylePass);
            normalStyleDefault3DDropShadow.AddRenderPass(new UI.FontStyleRenderPass());
            UI._UI.Store_FontStyle.Add("Default3dDS", normalStyleDefault3DDropShadow);
            // Controls are set up after the fonts and styles and before the button icons are
            // stored.
            UI._UI.SetupControls(_gameInput);
            UI._UI.Store_FontIcon.Add("A", new UI.FontIcon(UI._UI.Texture.Get("btn_A"), 0, 0, 1, 1));
            UI._UI.Store_FontIcon.Add("B", new UI.FontIcon(UI._UI.Texture.Get("btn_B"), 0, 0, 1, 1));
            UI._UI.Store_FontIcon.Add("X", new UI.FontIcon(UI._UI.Texture.Get("btn_X"), 0, 0, 1, 1));
            UI._UI.Store_FontIcon.Add("Y", new UI.FontIcon(UI._UI.Texture.Get("btn_Y"), 0, 0, 1, 1));
            UI._UI.Store_FontIcon.Add("T", new UI.FontIcon(UI._UI.Texture.Get("btn_T"), 0, 0, 1, 1));

            UI._UI.Store_FontIcon.Add("LT", new UI.FontIcon(UI._UI.Texture.Get("btn_LT"), 0, 0, 1, 1));
            UI._UI.Store_FontIcon.Add("RT", new UI.FontIcon(UI._UI.Texture.Get("btn_RT"), 0, 0, 1, 1));
            UI._UI.Store_FontIcon.Add("LB", new UI.FontIcon(UI._UI.Texture.Get("btn_LB"), 0, 0, 1, 1));
            UI._UI.Store_FontIcon.Add("RB", new UI.FontIcon(UI._UI.Texture.Get("btn_RB"), 0, 0, 1, 1));

            // The splash screen is the first screen pushed, and the menu song starts at the same
            // time.
            UI._UI.Screen.AddScreen(new ZenreZo.Screens.SplashScreen());

            // Play the menu song.
            AudioController.PlaySongs(new string[] { "Ninja Theme V.2" });

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            // Shuts down the UI system that LoadContent started.
            _UI.Shutdown();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Snapshot of game timing state</param>
        protected override void Update(GameTime gameTime)
        {
            // Networking and input update before the debug-menu check, so input keeps flowing
            // while the debug menu is open. Everything after that check, including base.Update and
            // therefore all game components, is skipped on those frames.
            if (this.NetworkController != null) this.NetworkController.Update();

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            _gameInput.Update(elapsedTime);

            if (_UI.DebugMenuActive)
                return;

            _UI.Camera2D.DebugUpdate(elapsedTime, _UI.GameInput.GetInput(0));
            _UI.Camera3D.DebugUpdate(elapsedTime, _UI.GameInput.GetInput(0));

            // Render passes 0 and 2 use the 2D camera and pass 1 uses the 3D camera. Draw renders
            // these passes by index.
            _UI.Sprite.RenderPassTransformMatrix[0] = _UI.Camera2D.TransformMatrix;
            _UI.Sprite.RenderPassTransformMatrix[1] = _UI.Camera3D.TransformMatrix;
            _UI.Sprite.RenderPassTransformMatrix[2] = _UI.Camera2D.TransformMatrix;

            _UI.Sprite.BeginUpdate();

            _UI.Screen.Update(elapsedTime);

            saveManager.UpdateSaving();

            DragonScroll.Update(gameTime);
            
            DrawManager.Update(gameTime);

            // This section of code is for guide prompts - don't touch
            if (Guide.IsVisible != GuidePrompted)
            {
                GuidePrompted = Guide.IsVisible;
                if (GuidePrompted)
                {
                    ComponentManager.Pause();
                    // here you can also pause something else that doesn't have the Enabled property
                }
                else
                {
                    ComponentManager.UnPause();
                    // unpause the stuff 
                }
            }

            base.Update(gameTime);
            // The plain scroll updates after the game components, while the dragon scroll updates
            // before them.
            Scroll.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Snapshot of game timing state</param>
        protected override void Draw(GameTime gameTime)
        {
            //
            // Raw rendering by us to a specific viewport goes here.
            //

            GraphicsDevice.Clear(Color.Black);

            // Sets the device to opaque blending, default depth testing and linear wrap sampling
            // before DrawManager draws the scene. This frame's sprite passes and scrolls are drawn
            // after this point.
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            DrawManager.Draw(gameTime);
            if (LevelManager.Instance.CurrentLevel != null)
            {
                if (LevelManager.Instance.CurrentLevel.IsLoaded)
                {
                }
            }

            // Passes are drawn in the order 2, 1, 0, so pass 0 is drawn last. The scrolls follow
            // the passes.
            _UI.Sprite.Render(2);
            _UI.Sprite.Render(1);
            _UI.Sprite.Render(0);

            DragonScroll.Draw(gameTime);
            Scroll.Draw(gameTime);

            base.Draw(gameTime);
        }

        public bool ShowPurchase()
        {
            // Returns true only when the active player's gamer is a SignedInGamer, the game is in
            // trial mode, and that gamer may purchase content. Any other kind of gamer gives
            // false.
            return (ActivePlayer.Gamer is SignedInGamer ? Guide.IsTrialMode && ((SignedInGamer)ActivePlayer.Gamer).Privileges.AllowPurchaseContent : false);
        }
        #endregion

        #region Public utility functions

        /// <summary>
        /// Sets the active player from the controller index.
        /// </summary>
        /// <param name="index">Controller index to set the active player to.</param>
        /// <returns>If the controller index is valid and the active player is set successfully.</returns>
        public bool SetActivePlayerFromControllerIndex(int index)
        {
            // Finds the connected player on the given controller index. The result is false if no
            // one is on that index or if their avatar callback has not yet set Gamer. Player data
            // is loaded only when switching to a different player, so picking the current player
            // again does not reload it.
            foreach (var player in ConnectedPlayers)
            {
                if (player != null && (int)player.Index == index)
                {
                    if (player.Gamer == null)
                        return false;

                    if (ActivePlayer != player)
                        player.LoadPlayerData();

                    ActivePlayer = player;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null until SetActivePlayerFromControllerIndex succeeds.
        /// </summary>
        public Player ActivePlayer { get; private set; }

        #endregion

        public bool EnableDirectionalLights { get; set; }

        public bool EnableAbilitySmoke { get; set; }

        public bool EnableObjectiveSmoke { get; set; }

        public MiniMap MiniMap { get; private set; }

        /// <summary>
        /// Update calls this controller each frame only when it is non-null.
        /// </summary>
        public NetworkController NetworkController { get; set; }
    }
}
