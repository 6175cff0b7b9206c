/*
 * Versus menu offering four network session choices: host or join, over LAN or Live. The
 * constructor builds a logo and a vertical scrolling menu with a node, text and marker per option,
 * the same way the pause menu does. Confirm chooses a path by the selected node's value, stores
 * the NetworkController returned by a static factory on Game1.Instance, and moves to LobbyScreen
 * when hosting or GameSearchScreen when joining. Cancel slides the logo out and returns to
 * MainMenuScreen.
 */
using Microsoft.Xna.Framework;
using ZenreZo.UI;

namespace ZenreZo.Screens
{
    public class VersusMenuScreen : ScreenWrapper
    {
        /// <summary>
        /// Has five entries, but the loop runs over the four Options, so only the first four are
        /// read.
        /// </summary>
        static readonly string[] TextureNames =
            {
                "shuriken",
                "shuriken",
                "shuriken",
                "shuriken",
                "shuriken"
            };

        /// <summary>
        /// The index order matches the Confirm branches: 0 and 1 are LAN, 2 and 3 are Live, even
        /// indices host and odd indices join.
        /// </summary>
        static readonly string[] Options =
            {
                "HOST LAN",
                "JOIN LAN",
                "HOST LIVE",
                "JOIN LIVE",
            };

        readonly WidgetGraphic _logo;
        readonly WidgetMenuScroll _menu;

        public VersusMenuScreen()
            : base("VersusMenu")
        {
            // The initializer's Y of SYM - 65 is replaced by SYM below. The start timeline's -65
            // then brings the logo back to that same height.
            _logo = new WidgetGraphic
            {
                Position = new Vector3(_UI.SXM, (_UI.SYM - (160f - 95f)), 0f),
                Size = new Vector3(_UI.SY / 3f, _UI.SY / 3f, 0f),
                Align = E_Align.Bottom,
                ColorBase = new SpriteColors(Color.White, Color.White, Color.SandyBrown, Color.SandyBrown),
            };
            _logo.AddTexture("avatarNinja", 0f, 0f, 1f, 1f);
            Add(_logo);
            var logoEndFade = new Timeline("end_fade", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
            logoEndFade.AddEffect(new TimelineEffect_Alpha(0f, -1f, E_LerpType.Linear));
            _logo.AddTimeline(logoEndFade);
            var logoEndMove = new Timeline("end_move", false, 0.25f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            logoEndMove.AddEffect(new TimelineEffect_PositionY(0f, 65f, E_LerpType.Linear));
            _logo.AddTimeline(logoEndMove);
            _logo.Position = new Vector3(_UI.SXM, _UI.SYM, 0f);
            var logoStart = new Timeline("start", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            logoStart.AddEffect(new TimelineEffect_PositionY(0f, -65f, E_LerpType.Linear));
            _logo.AddTimeline(logoStart);

            // The menu starts at Alpha 0 and fades in after a 0.25 s delay, once the logo's start
            // motion finishes.
            _menu = new WidgetMenuScroll(E_MenuType.Vertical)
            {
                Position = new Vector3(_UI.SXM, _UI.SYM + 25f, 0f),
                Padding = 75f,
                Alpha = 0f
            };
            Add(_menu);
            var menuStart = new Timeline("start", false, 0.25f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            menuStart.AddEffect(new TimelineEffect_Alpha(0f, 1f, E_LerpType.Linear));
            _menu.AddTimeline(menuStart);
            var menuEndFade = new Timeline("end", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Default);
            menuEndFade.AddEffect(new TimelineEffect_Alpha(0f, -1f, E_LerpType.Linear));
            _menu.AddTimeline(menuEndFade);

            int i;
            for (i = 0; i < Options.Length; i++) {
                var node = new WidgetMenuNode(i);
                node.Parent(_menu);
                Add(node);
                // Both selected timelines raise scale by 0.125 over 0.25 s and intensity to 0.75
                // over 0.5 s.
                var nodeSelectedScale = new Timeline("selected", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
                nodeSelectedScale.AddEffect(new TimelineEffect_ScaleX(0f, 0.125f, E_LerpType.Linear));
                nodeSelectedScale.AddEffect(new TimelineEffect_ScaleY(0f, 0.125f, E_LerpType.Linear));
                var nodeSelectedIntensity = new Timeline("selected", false, 0f, 0.5f, E_TimerType.Intensity, E_RestType.Stay);
                nodeSelectedIntensity.AddEffect(new TimelineEffect_Intensity(0f, 0.75f, E_LerpType.Linear));
                node.AddTimeline(nodeSelectedScale);
                node.AddTimeline(nodeSelectedIntensity);

                var text = new WidgetText {
                    Size = new Vector3(0f, 50f, 0f),
                    Align = E_Align.Center,
                    FontStyleName = "Default",
                    String = Options[i]
                };
                text.Parent(node);
                text.ParentAttach = E_Align.Center;
                text.ColorBase = Color.LightGray;
                Add(text);

                // A -10 x offset keeps the marker clear of the text. On even entries it sits left
                // of the text and moves 10 further left; odd entries negate it to +10, pushing the
                // right-side marker 10 further right.
                var selectionMarker = new WidgetGraphic
                {
                    Layer = 1,
                    Position = new Vector3(-10f, 0f, 0f),
                    Size = new Vector3(60f, 60f, 0f),
                };
                selectionMarker.AddTexture(TextureNames[i], 0f, 0f, 1f, 1f);
                // The marker stays hidden until its selected timeline fades it to full alpha.
                selectionMarker.Alpha = 0f;
                selectionMarker.Parent(text);
                selectionMarker.ColorBase = Color.White;
                if ((i % 2) == 0) {
                    selectionMarker.Align = E_Align.Right;
                    selectionMarker.ParentAttach = E_Align.Left;
                } else {
                    selectionMarker.Align = E_Align.Left;
                    selectionMarker.ParentAttach = E_Align.Right;
                    selectionMarker.Position *= -1f;
                }
                Add(selectionMarker);
                var selectionMarkerSelected = new Timeline("selected", false, 0f, 0.25f, E_TimerType.Normal, E_RestType.Stay);
                selectionMarkerSelected.AddEffect(new TimelineEffect_Alpha(0f, 1f, E_LerpType.Linear));
                selectionMarker.AddTimeline(selectionMarkerSelected);
            }
        }

        protected override void OnInit()
        {
            SetScreenTimers(0.25f, 0.25f);
        }

        protected override void OnProcessInput(Input input)
        {
            if (input.ButtonJustPressed(Input.EButton.Confirm)) {
                // Only values 0 to 3 do anything, since no other node values exist.
                if (_menu.GetByValue() == 0) {
                    CreateLocalSession();
                } else if (_menu.GetByValue() == 1) {
                    SearchForLocalSessions();
                } else if (_menu.GetByValue() == 2) {
                    CreateLiveSession();
                } else if (_menu.GetByValue() == 3) {
                    SearchForLiveSessions();
                }
            } else if (input.ButtonJustPressed(Input.EButton.Cancel)) {
                // The exit uses a 0 s and a 0.5 s screen timer plus the logo's delayed end_move
                // slide before MainMenuScreen takes over.
                SetScreenTimers(0f, 0.5f);
                _logo.TimelineActive("end_move", true, false);
                _UI.Screen.SetNextScreen(new MainMenuScreen());
            }
        }

        /// <summary>
        /// Each helper replaces whatever controller Game1.Instance held, then picks the next
        /// screen: hosting goes to the lobby, searching goes to the search list.
        /// </summary>
        private void CreateLocalSession()
        {
            Game1.Instance.NetworkController = NetworkController.HostLocalNetworkSession();
            _UI.Screen.SetNextScreen(new LobbyScreen());
        }

        private void SearchForLocalSessions()
        {
            Game1.Instance.NetworkController = NetworkController.FindLocalNetworkSessions();
            _UI.Screen.SetNextScreen(new GameSearchScreen());
        }

        private void CreateLiveSession()
        {
            Game1.Instance.NetworkController = NetworkController.HostLiveNetworkSession();
            _UI.Screen.SetNextScreen(new LobbyScreen());
        }

        private void SearchForLiveSessions()
        {
            Game1.Instance.NetworkController = NetworkController.FindLiveNetworkSessions();
            _UI.Screen.SetNextScreen(new GameSearchScreen());
        }
    }
}
