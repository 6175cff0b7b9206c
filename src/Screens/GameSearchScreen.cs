/*
 * Lists the available network sessions as a vertical menu, one node per session showing the host's
 * gamer tag. Each node also gets an icon that fades in when selected. The session list is read
 * once in the constructor, so the screen shows a snapshot; X refreshes the sessions and sets a new
 * instance of this screen to show the new list. A joins the selected session and moves to the
 * lobby screen, and B disposes the network controller and returns to the versus menu.
 */
using System;
using Microsoft.Xna.Framework;
using UI;
using Microsoft.Xna.Framework.Net;

namespace ZenreZo.Screens
{
    public class GameSearchScreen : ScreenWrapper
    {
        /// <summary>
        /// Picked by index modulo the array length, so sessions past the fifth reuse entries from
        /// the start.
        /// </summary>
        private static readonly string[] TextureNames = new []
        { "shuriken", "shuriken", "shuriken", "shuriken", "shuriken" };
        
        private static readonly string[] Options = new string[]
        { "CAMPAIGN", "VERSUS", "OPTIONS","CREDITS", "QUIT" };

        private readonly WidgetGraphic _logo;

        private readonly WidgetMenuScroll _menu;
        AvailableNetworkSessionCollection games;
              
        public GameSearchScreen()
            : base("GameSearch")
        {
            // Captured once; later changes to the sessions only appear through the X refresh,
            // which builds a new screen.
            games = Game1.Instance.NetworkController.AvailableNetworkSessions;

            // The menu starts fully transparent and is faded in by the start timeline.
            _menu = new WidgetMenuScroll(E_MenuType.Vertical)
            {
                Position = new Vector3(_UI.SXM, _UI.SYM + 25, 0),
                Padding = 75,
                Alpha = 0,    
            };
            Add(_menu);

            Timeline start = new Timeline("start", false, 0.25f, 0.25f);
            start.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Linear));            
            _menu.AddTimeline(start);

            Timeline end = new Timeline("end", false, 0, 0.25f);
            end.AddEffect(new TimelineEffect_Alpha(0, -1, E_LerpType.Linear));
            _menu.AddTimeline(end);

            for (int i = 0; i < games.Count; i++)
            {
                // Each node carries its session index, so the menu value read on A can index games
                // directly.
                WidgetMenuNode node = new WidgetMenuNode(i);
                node.Parent(_menu);
                Add(node);

                Timeline timer = new Timeline("selected", false, 0, 0.25f, E_TimerType.Stop, E_RestType.Oscillate);
                timer.AddEffect(new TimelineEffect_ScaleX(0, 1/8f, E_LerpType.Linear));
                timer.AddEffect(new TimelineEffect_ScaleY(0, 1/8f, E_LerpType.Linear));
                Timeline flash_timer = new Timeline("selected", false, 0, 0.5f, E_TimerType.Flash, E_RestType.Oscillate);
                flash_timer.AddEffect(new TimelineEffect_Intensity(0, 0.75f, E_LerpType.Linear));
                node.AddTimeline(timer);
                node.AddTimeline(flash_timer);
                WidgetText text = new WidgetText()
                {
                    Size = new Vector3(0,50,0),
                    Align = E_Align.MC,
                    FontStyleName = "Default",
                    String = games[i].HostGamertag,                    
                };
                text.Parent(node);
                text.ParentAttach = E_Align.MC;
                text.ColorBase = SpriteColors.LightGray;                                
                Add(text);

                WidgetGraphic ninja_face = new WidgetGraphic()
                {
                    Layer = 1,
                    Position = new Vector3(-10,0,0),
                    Size = new Vector3(60, 60, 0),
                };
                // With five entries, session 7 uses entry 7 % 5 = 2.
                ninja_face.AddTexture(TextureNames[i % TextureNames.Length], 0, 0, 1, 1);
                ninja_face.Alpha = 0;
                ninja_face.Parent(text);
                ninja_face.ColorBase = SpriteColors.White;
                // Even indexes put the icon left of the text (its right edge on the text's left,
                // offset -10); odd indexes mirror it to the right, and negating the position makes
                // the offset +10.
                if ((i & 1) == 0)
                {        
                    ninja_face.Align = E_Align.MR;                    
                    ninja_face.ParentAttach = E_Align.ML;
                }
                else
                {
                    ninja_face.Align = E_Align.ML;                    
                    ninja_face.ParentAttach = E_Align.MR;
                    ninja_face.Position *= -1;
                }
                
                Add(ninja_face);

                // Fades the icon from invisible to full when the node is selected.
                Timeline face_timeline = new Timeline("selected", false, 0f, 0.25f, E_TimerType.Stop, E_RestType.Oscillate);
                face_timeline.AddEffect(new TimelineEffect_Alpha(0, 1, E_LerpType.Linear));
                ninja_face.AddTimeline(face_timeline);
            }
        }

        protected override void OnInit()
        {
            SetScreenTimers(0.25f, 0.25f);
        }
        protected override void OnProcessInput( Input input )
        {
            if (input.ButtonJustPressed(E_UiButton.A))
            {
                // With no sessions, A does nothing, so games is never indexed while empty.
                if (games.Count == 0)
                    return;
                Game1.Instance.NetworkController.JoinGame(games[_menu.GetByValue()]);
                _UI.Screen.SetNextScreen(new ZenreZo.Screens.LobbyScreen());
            }
            else if (input.ButtonJustPressed(E_UiButton.B))
            {
                // Leaving with B disposes the network controller before going back to the versus
                // menu.
                Game1.Instance.NetworkController.Dispose();
                _UI.Screen.SetNextScreen(new ZenreZo.Screens.VersusMenuScreen());
            }
            else if (input.ButtonJustPressed(E_UiButton.X))
            {
                // Sessions are refreshed before the new screen is built, since that screen reads
                // the list in its constructor.
                Game1.Instance.NetworkController.RefreshSessions();
                _UI.Screen.SetNextScreen(new ZenreZo.Screens.GameSearchScreen());
            }
        }
    }
}
