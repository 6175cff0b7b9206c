/*
 * Builds a credits screen from a vertical stack of pages, each one screen tall, and moves them
 * either by steady scrolling or by thumbstick flipping. The constructor creates the title page,
 * the person pages and the thanks page in order. Each person page gets a 3D avatar whose world
 * position is recomputed from its page's position every update, so the avatar follows the text. A
 * flip is a two-step handshake: stick input enables _effectTimer, whose Elapsed handler FlipPage
 * moves the pages and then arms _thumbstickWaitTimer, which blocks further stick input until it
 * elapses. The static Page.FirstPage and Page.LastPage markers drive every end-of-list check.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using ZenreZo.Utility;
using System.Collections.Generic; // For list of pages
namespace ZenreZo.Screens
{
    public class CreditsScreen : ScreenWrapper
    {
        const float _THUMBSTICK_INTERVAL = 0.2f;   // Seconds before next page movement can occur after thumbsticking up or down
        const float _EFFECT_INTERVAL = 0.0f;       // Time in seconds that the flipping effect is shown for before returning to idle
        const float _SCROLL_SPEED = 1.0f;          // Pixels that the creditpage can move per update
        TimerByUpdate _thumbstickWaitTimer;        // Timer for thumbstick movement events
        TimerByUpdate _effectTimer;                // Timer for seeing flipping effect of page for short time after thumbstick down or up

        /// <summary>
        /// Creation order is also top-to-bottom order. Scrolling and flipping apply the same call
        /// to every entry, so the stack always moves as one block.
        /// </summary>
        List<Page> _pages;
        /// <summary>
        /// Only pages made by AddPersonPage have an entry here. Each key page's position drives its
        /// avatar's position in OnUpdate.
        /// </summary>
        Dictionary<Page, MenuAvatar> _avatars;
        /// <summary>
        /// OnUpdate lays these avatars out along the last page's row, each one deltaX further left
        /// than the one before.
        /// </summary>
        List<MenuAvatar> _lastPageAvatars;

        bool _isScrolling = true;      // True if page is scrolling, false if flipping
        bool _isFlippingUp = false;    // True if flipping up, false if flipping down

        Vector3 avatarOffset = new Vector3(1.5f, 0, 0);  // Offset to position avatar in oposite of page
        readonly Vector3 pageTopLeft = new Vector3(-8, 4, 0);
        readonly Vector3 pageBotRight = new Vector3(8, -4, 0);

        float xTranslation;
        float xScale;

        float yTranslation;
        float yScale;

        AvatarMenuScreen avatarCamera;

        float _lineHeight;
        float _titleLeftOfCenterOffset;
        float _bodyLeftOfCenterOffset;

        bool playerSignedOut = false;   // If Player signs out during play nextscreen should be the StartScreen

        /// <summary>
        /// Captured once at construction; GetPagePosition compares it with pageSwapDate to decide the
        /// page order.
        /// </summary>
        private System.DateTime openedAt;
        private System.DateTime pageSwapDate = new System.DateTime(2013, 12, 10);

        public CreditsScreen() : base("Credits")
        {
            // The handler only sets playerSignedOut; OnUpdate performs the actual screen change.
            SignedInGamer.SignedOut += new System.EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            _lastPageAvatars = new List<MenuAvatar>();
            _pages = new List<Page>();
            _avatars = new Dictionary<Page, MenuAvatar>();
            avatarCamera = new AvatarMenuScreen(Game1.Instance);

            // Starts disabled. FlipPage enables it and its Elapsed handler disables it again, so
            // Enabled doubles as the "ignore stick" flag that OnProcessInput reads.
            _thumbstickWaitTimer = new TimerByUpdate(_THUMBSTICK_INTERVAL, 0);
            _thumbstickWaitTimer.Elapsed += StartReadingThumbstick;
            _thumbstickWaitTimer.Enabled = false;

            openedAt = System.DateTime.Now;

            // Stick input enables this timer and OnUpdate ticks it; its Elapsed handler, FlipPage,
            // performs the page move.
            _effectTimer = new TimerByUpdate(_EFFECT_INTERVAL, 0);
            _effectTimer.Elapsed += FlipPage;
            _effectTimer.Enabled = false;

            UI.WidgetGraphic titleBackground = new UI.WidgetGraphic()
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0f),
                Size = new Vector3(_UI.SX, _UI.SY, 0),
                Align = UI.E_Align.CENTER,
                ColorBase = new UI.SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown),
            };
            // Only the two known game versions get a background texture; any other Version leaves
            // the widget without one.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                titleBackground.AddTexture("Credits", 0, 0, 1, 1);
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                titleBackground.AddTexture("Credits2", 0, 0, 1, 1);
            }

            Add(titleBackground);
            titleBackground.Position = new Vector3(_UI.SXM, _UI.SYM, 0f);



            _lineHeight = 50f;
            _titleLeftOfCenterOffset = 0f;
            _bodyLeftOfCenterOffset = 350f;

            xTranslation = (pageBotRight.X * _UI.XL - pageTopLeft.X * _UI.XR) / (_UI.XL - _UI.XR);
            // Converts UI units to world units: the numerator is -8 - 8 = -16, divided by the UI
            // width _UI.XR - _UI.XL. The y scale is 4 - (-4) = 8 over the UI height.
            xScale = (pageTopLeft.X - pageBotRight.X) / (_UI.XR - _UI.XL);

            yTranslation = (pageBotRight.Y * _UI.YT - pageTopLeft.Y * _UI.YB) / (_UI.YT - _UI.YB);
            yScale = (pageTopLeft.Y - pageBotRight.Y) / (_UI.YT - _UI.YB);

            // Added first, so this page becomes Page.FirstPage and sits at index 0.
            AddPage("\n\n\nExecutive Producers:", "\nHollis Farnwell\nMarta Quinby", "Title");


            // Each person page's position in the stack follows its call order here, subject to the
            // swap in GetPagePosition.
            AvatarDatabase avatarLoader = new AvatarDatabase();
            AddPersonPage("Ivo Penhale", "Project Lead/Lead Designer\n* Managed SCRUM Agile \ndevelopment process", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Ross));
            AddPersonPage("Corin Ashdale", "Engineering Lead/Project Lead\n* Gameplay Architect", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Blake));
            AddPersonPage("Tobin Rusk", "Art Lead/Technical Artist\n* Modeled 3D props and islands", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Max));
            AddPersonPage("Elwin Sorrell", "Engineering Lead\n* Engineered sound system", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Calnobex));
            AddPersonPage("Pieter Vance", "Programmer/SFX Engineer\n* Designed and implemented particle\nsystems", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Dalmetia));
            AddPersonPage("Lukas Haverty", "Gameplay Programmer/Level Designer\n* Created Levels 1 and 3", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Adam));
            AddPersonPage("Orrin Medley", "UI Programmer\n* Created credits screen interface", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Dratanex));
            AddPersonPage("Felix Tamberlane", "UI Programmer/Designer\n* Directed and developed UI layout", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.James));
            AddPersonPage("Niko Brandvold", "Animator\n* Developed 3D animations", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Paulo));
            AddPersonPage("Simon Galloway", "Level Designer\n* Concepted level layouts", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Dave));
            AddPersonPage("Dario Fenwick", "Tools Engineer\n* Engineered level builder", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Ron));
            AddPersonPage("Conrad Ellery", "Animator\n* Developed 3D animations", avatarLoader.LoadAvatarDescription(AvatarDatabase.GodsAmongMen.Derek));
            // Added last, so this page ends up as Page.LastPage, the page that IsLastPage tests.
            AddThanksPage("Special Thanks:", "Our wives, family, and friends for their support!\n\nOwen Pryce, Lena Vost, Gideon Thale,\nMarcus Delaney, and Yuri Kestrel\nfor box art expertise!\n\nThe game design program at Example University for\nthis incredible experience!");
        }

        /// <summary>
        /// Creates a normal text page and binds an idle avatar to it. The avatar is registered in
        /// _avatars, which OnUpdate uses to keep it aligned with the page, and with avatarCamera,
        /// which is unloaded in OnEnd.
        /// </summary>
        private Page AddPersonPage(string title, string body, AvatarDescription avatarDescription)
        {
            Page page = AddPage(title, body);
            Vector3 worldPosition = TransformToWorld(page.Position);
            MenuAvatar avatar = new MenuAvatar(avatarDescription, worldPosition, AnimationType.Idle);
            avatar.Rotation = new Quaternion(0.0f, -0.3610762f, 0.0f, -0.9313948f);
            _avatars.Add(page, avatar);
            avatarCamera.AddAvatar(avatarDescription, avatar);
            return page;
        }

        private Page AddPage(string title, string body)
        {
            return AddPage(title, body, null);
        }

        /// <summary>
        /// Places the new page at the y offset returned by GetPagePosition, then adds the optional
        /// image, the title and the body. The title uses 1.5 times the body's line spacing.
        /// </summary>
        private Page AddPage(string title, string body, string imageName)
        {
            Page page = new Page(this, GetPagePosition(), new Vector2(_UI.SX, _UI.SY));
            if(!string.IsNullOrEmpty(imageName))
                page.AddGraphic(new Vector2(_UI.SXM, _UI.SYM/2.1f), new Vector2(_UI.SX / 1.7f, _UI.SY / 2.6f), imageName);
            page.AddText(new Vector2(_UI.SXM / 1.5f, _UI.SYM / 3f), new Vector2(0, _lineHeight / screenScale)*1.5f, title, Page.TextAlign.left);
            // Moves the body down by one _lineHeight per title line. For example, "\n\n\nExecutive
            // Producers:" splits into 4 pieces, which puts the body 4*50-50 = 150 pixels below
            // SYM/1.5.
            int titleCount = title.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None).Length;
            page.AddText(new Vector2((_UI.SXM / 1.5f), _UI.SYM / 1.5f + titleCount * _lineHeight - 50), new Vector2(0, (_lineHeight) / screenScale), body, Page.TextAlign.left);

            // FirstPage is set only for the very first page. LastPage is overwritten on every add,
            // so it always ends up as the final page created.
            if (_pages.Count == 0)
                Page.FirstPage = page;
            Page.LastPage = page;

            _pages.Add(page);

            return page;
        }

        /// <summary>
        /// Works like AddPage but takes its y position from the plain page count, so it skips the
        /// swap in GetPagePosition. It puts the title at the top edge and starts the body further
        /// left, at 0.9 times the normal line spacing.
        /// </summary>
        private Page AddThanksPage(string title, string body)
        {
            int numPages = _pages.Count;
            Page page = new Page(this, new Vector2(0, numPages * _UI.SY), new Vector2(_UI.SX, _UI.SY));
            page.AddText(new Vector2(_UI.SXM / 1.5f , _UI.SYT), new Vector2(0, _lineHeight / screenScale)*1.5f, title, Page.TextAlign.left);
            int titleCount = title.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None).Length;
            page.AddText(new Vector2((_UI.SXM / 2), _UI.SYM / 1.5f + titleCount * _lineHeight - 50), new Vector2(0, (_lineHeight) / screenScale)*0.9f, body, Page.TextAlign.left);

            if (_pages.Count == 0)
                Page.FirstPage = page;
            Page.LastPage = page;

            _pages.Add(page);

            return page;
        }

        /// <summary>
        /// OnUpdate keeps scrolling with Move(-_SCROLL_SPEED) until this returns true, which
        /// happens once the last page's Y is at or below 0.
        /// </summary>
        private bool IsLastPage()
        {
            return Page.LastPage.Position.Y <= 0;
        }

        /// <summary>
        /// Returns true while the first page is no more than a fifth of a screen height above 0.
        /// This tolerance lets a slightly scrolled first page still count as the top; with SY =
        /// 720, for example, the threshold is -144.
        /// </summary>
        private bool IsFirstPage()
        {
            return Page.FirstPage.Position.Y >= -_UI.SY/5;
        }

        /// <summary>
        /// Returns index*SY for the next page. When openedAt is later than pageSwapDate, indices 1 and
        /// 2 are exchanged, so the first page added after the title gets 2*SY and the second gets 1*SY.
        /// All other indices are unchanged.
        /// </summary>
        private Vector2 GetPagePosition()
        {
            int i = _pages.Count;
            if (openedAt > pageSwapDate)
            {
                if (i == 1)
                    i = 2;
                else if (i == 2)
                    i = 1;
            }
            return new Vector2(0f, i * _UI.SY);

        }

        // Callback. Resumes scrolling of the pages
        private void StartScrolling(object sender, System.EventArgs e)
        {
            _isScrolling = true;
        }

        // Callback. When interval time since last thumbstick movement has passed the wait timer is stopped so the thumbstick is read again
        private void StartReadingThumbstick(object sender, System.EventArgs e)
        {
            _thumbstickWaitTimer.Enabled = false;
        }

        // Callback. Moves all pages to those following them
        private void FlipPage(object sender, System.EventArgs e)
        {
            {
                _effectTimer.Enabled = false;   // Stop flipping effect

                // When flipping up at the top, the stack wraps to the end: PageUp is applied to
                // every page, over and over, until IsLastPage holds. This needs repeated PageUp
                // calls to eventually bring the last page to y <= 0.
                if (_isFlippingUp)
                {
                    if (IsFirstPage())
                    {
                        while (!IsLastPage())
                        {
                            foreach (Page p in _pages)
                            {
                                p.PageUp();
                            }
                        }
                    }
                    else
                    {
                        foreach (Page p in _pages)
                        {
                            p.PageDown();
                        }
                    }

                }
                else
                {
                    // Flipping down on the last page wraps back to the start by calling
                    // ResetPagePosition on every page.
                    if (IsLastPage())
                    {
                        foreach (Page p in _pages)
                        {
                            p.ResetPagePosition();
                        }
                    }
                    else
                    {
                        foreach (Page p in _pages)
                        {
                            p.PageUp();
                        }
                    }
                }
                // Each flip re-arms the wait timer, so holding the stick produces at most one flip
                // per _THUMBSTICK_INTERVAL (0.2 s).
                _thumbstickWaitTimer.Interval = _THUMBSTICK_INTERVAL;
                _thumbstickWaitTimer.Enabled = true; // Start timer that reads thumbstick movements
            }
        }

        protected override void OnInit()  // Called from base when screen is displayed
        {
            SetScreenTimers(0.25f, 0.25f);

        }

        // Called when a player signs out. Changes the nextscreen to the StartScreen if the player was the reader
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Gamers whose Tag is not a Player are ignored. Only the active player's sign-out sets
            // the flag, and players are compared by gamertag.
            Player player = e.Gamer.Tag as Player;
            if (player == null)
            {
                return;
            }
            if (player.Gamer.Gamertag == Game1.Instance.ActivePlayer.Gamer.Gamertag)
            {
                playerSignedOut = true;
            }
        }

        protected override void OnProcessInput(Input input)
        {
            // B leaves for the main menu, but the rest of this method still runs in the same
            // frame.
            if (input.ButtonJustPressed(Buttons.B))
            {
                AudioController.PlayClip("MenuSwitch2", false);
                _UI.Screen.SetNextScreen(new MainMenuScreen());
            }

            // If pressing A then resume scrolling
            if (input.ButtonDown(Buttons.A))
            {
                _isScrolling = true;
                _isFlippingUp = false;
            }

            // If pressing up then flipping up
            if (input.ButtonDown(Buttons.LeftThumbstickUp))
            {
                _isScrolling = false;               // Stop scrolling
                _isFlippingUp = true;               // Start flipping up
                if (!_thumbstickWaitTimer.Enabled)  // Read thumbstick always except when interval timer is running
                {
                    if (!_effectTimer.Enabled)      // Stop effect timer that would overwrite flipping direction
                    {
                        _effectTimer.Interval = _EFFECT_INTERVAL;
                        _effectTimer.Enabled = true;  // Start flipping effect timer
                    }
                }
            }
            // If pressing down then flipping down
            else if (input.ButtonDown(Buttons.LeftThumbstickDown))
            {
                _isScrolling = false;               // Stop scrolling
                _isFlippingUp = false;              // Start flipping down
                if (!_thumbstickWaitTimer.Enabled)  // Read thumbstick always except when interval timer is running
                {
                    if (!_effectTimer.Enabled)      // Stop effect timer that would overwrite flipping direction
                    {
                        _effectTimer.Interval = _EFFECT_INTERVAL;
                        _effectTimer.Enabled = true;  // Start flipping effect timer
                    }
                }
            }
        }

        /// <summary>
        /// The timers are ticked before the scroll and the avatar placement, so a flip they fire in
        /// this frame is already reflected when the avatars are positioned.
        /// </summary>
        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);
            
            _thumbstickWaitTimer.Update(frameTime);    // Update timer_thumbStickWaitTimer
            _effectTimer.Update(frameTime);            // Update timer _effectTimer

            // If scrolling up, page is not on the last page, and player is not flipping up
            if (_isScrolling && !IsLastPage())
            {
                // Every page moves by the same fixed amount each update, and frameTime is not used
                // here. For example, 60 updates move the stack 60 units whatever the frame length.
                foreach (Page p in _pages)
                    p.Move(-_SCROLL_SPEED);
            }

            // Prevents the 3D avatars from retracting
            foreach (KeyValuePair<Page, MenuAvatar> p in _avatars)
            {
                // Each position is recomputed from its page every frame, so any kind of page move
                // (scroll, flip or reset) carries the avatar along with no extra bookkeeping.
                p.Value.Position = TransformToWorld(p.Key.Position) + avatarOffset;
            }
            //Prevents the 3D avatars from retracting on last page
            Vector2 pos = new Vector2(_UI.SXL, Page.LastPage.Position.Y);
            // Caculates X starting position coordinate
            float deltaX = ((_UI.SXR - _UI.SXL) / (2 * _lastPageAvatars.Count));
            // The spacing is the screen width over twice the avatar count, so 4 avatars are SX/8
            // apart. With an empty list the float division gives infinity rather than throwing,
            // and the loop does nothing.
            foreach (MenuAvatar p in _lastPageAvatars)
            {
                p.Position = TransformToWorld(pos) + avatarOffset;
                pos.X = pos.X - deltaX;
            }
            if (playerSignedOut)
            {
                // The sign-out handler only sets a flag, and the screen change happens here,
                // inside the update.
                _UI.Screen.SetNextScreen(new StartScreen());
            }
        }

        /// <summary>
        /// Maps a page's 2D position into the avatar camera's world space. The position goes
        /// through the inverse camera view, x is scaled by xScale, y by yScale*0.8, z is fixed at
        /// 1, and avatarOffset is added.
        /// </summary>
        private Vector3 TransformToWorld(Vector2 position)
        {
            Matrix cameraViewInverse = Matrix.Invert(avatarCamera.camera.View);
            Vector2 invertView = Vector2.Transform(position, cameraViewInverse);

            float x = xTranslation + xScale * position.X;
            float y = yTranslation + yScale * position.Y;

            Vector3 worldPosition = new Vector3(invertView.X * xScale, invertView.Y * yScale * 0.8f, 1) + avatarOffset;

            return worldPosition;
        }

        protected override void OnEnd() // Called from base when screen is ending
        {
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;

            // avatarCamera becomes null here, so TransformToWorld, and therefore OnUpdate, must
            // not run after OnEnd.
            avatarCamera.Unload();
            avatarCamera = null;

            _avatars.Clear();
            _lastPageAvatars.Clear();
        }
    }
}
