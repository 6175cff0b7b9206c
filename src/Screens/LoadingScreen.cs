/*
 * Shows a loading screen while a queued level loads on a background thread. The constructor builds
 * a full-screen level picture, an empty progress bar and a pulsing LOADING label. OnInit starts
 * the worker, which writes progressbar.Scale.X and isLoaded while the UI thread reads them. Once
 * OnUpdate sees the worker done and the level loaded, it finishes the player, resets elapsed time,
 * picks music and switches to the campaign play screen.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UI;
using _UI = UI.UI;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace ZenreZo.Screens
{
    public class LoadingScreen : ScreenWrapper
    {
        /// <summary>
        /// Level pictures for every version except AvatarTrialsTwo, indexed by level id 0 to 2.
        /// </summary>
        private static string[] TextureNames1 = new string[]
        {
            "Lvl1Thumb",
            "Lvl2Thumb",
            "Lvl3Thumb"
        };

        /// <summary>
        /// Level pictures for AvatarTrialsTwo, indexed by level id 0 to 5.
        /// </summary>
        private static string[] TextureNames2 = new string[]
        {
            "Level1_new",
            "LevelD",
            "AvatarTrials2_GuestLevel1",
            "Level5",
            "AvatarTrials2_GuestLevel2",
            "Lvl3Thumb"
        };


        private WidgetGraphic progressbar;
        private bool isLoaded = false;

        public LoadingScreen(int levelId)
            : this(GetLevelTextureName(levelId))
        {
        }

      private float durationTime = 7.0f;
        public LoadingScreen(string levelName ) : base("Loading")
        {
            // The bar is a third of SSX wide and sits at SXM × 2/3 horizontally, 50 units above
            // SYM.
            float fScaleDenominator = 3.0f;

            WidgetGraphic background = new WidgetGraphic
            {
                Position = new Vector3(_UI.SXM, _UI.SYM, 0),
                Size = new Vector3(_UI.SX, _UI.SY, 0),
                Align = E_Align.TOP_LEFT,
                ColorBase = new SpriteColors(
                    Color.White,
                    Color.White,
                    Color.SandyBrown,
                    Color.SandyBrown
                    )
            };

            background.AddTexture(levelName, 0, 0, 1, 1);
            this.Add(background);


            this.progressbar = new WidgetGraphic
            {
                Size = new Vector3(_UI.SSX/fScaleDenominator, 20, 0),
                Align = E_Align.TOP,
                Position = new Vector3(_UI.SXM * (fScaleDenominator - 1) / fScaleDenominator, _UI.SYM - 50, 0),
                ColorBase = new SpriteColors(
                    Color.White,
                    Color.White,
                    Color.SandyBrown,
                    Color.SandyBrown
                    )
            };

            this.progressbar.AddTexture("Life", 0, 0, 1, 1);
            this.Add(this.progressbar);

            // A horizontal scale of 0 keeps the bar empty until the worker reports progress.
            this.progressbar.Scale.X = 0;
            
            WidgetText text = new WidgetText
            {
                Position = new Vector3(_UI.SXM, _UI.SYM + 25, 0),
                Size = new Vector3(0, 60, 0),
                Align = E_Align.CENTER_MIDDLE,
                FontStyle = _UI.Store_FontStyle.Get("Default").Copy()
            };
            text.FontStyle.TrackingPercentage = 0.1875f;
            text.String = "LOADING";
            text.ColorBase = Color.LightGray;
            text.AddFontEffect(new FontEffect_ColorLerp(0.03125f, 1.5f, 3, Color.White, E_LerpType.SQUARE ) );
            text.AddFontEffect(new FontEffect_Scale(0.03125f, 0.75f, 3.0f, 1f, 1.5f, 1f, 2f, E_LerpType.SQUARE));
            this.Add(text);

            Timeline timeline = new Timeline("start", false, 0, 0.25f, E_TimerType.LOOP_UP_DOWN, E_RestType.SNAP_TOGETHER_END );

            timeline.AddEffect(new TimelineEffect_Alpha(-1, 0f, E_LerpType.EXPONENTIAL));

            text.AddTimeline(timeline);


        }

        /// <summary>
        /// The array is picked by Game1.Instance.Version, and an id outside it throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string GetLevelTextureName(int levelId)
        {
            switch (Game1.Instance.Version)
            {
                case Game1.GameId.AvatarTrialsTwo:
                    return TextureNames2[levelId];
                default:
                    return TextureNames1[levelId];
            }
        }

        protected override void OnInit()
        {
            Thread thread = new Thread(new ThreadStart(UpdateProgressBar));
            // A background thread does not keep the process alive once the foreground threads end.
            thread.IsBackground = true;
            thread.Start();
        }

        private void UpdateProgressBar()
        {
            LevelManager.Instance.LoadQueueLevel(null);
            this.isLoaded = false;
            // Each value is clamped to 1, so the bar never grows past its full width.
            foreach (float progress in LevelManager.Instance.FinishLoadQueuedLevel())
            {
                if (progressbar.Scale.X < progress)//makes sure progress doesn't go backwards
                    progressbar.Scale.X = MathHelper.Min(progress, 1);
            }
            // Set only after the whole sequence has been enumerated, so OnUpdate cannot move on
            // while progress is still being reported.
            this.isLoaded = true;
        }

        protected override void OnUpdate(float frameTime)
        {
            base.OnUpdate(frameTime);
            // Both flags are required: the worker's isLoaded and the level's own IsLoaded.
            if (isLoaded && LevelManager.Instance.CurrentLevel.IsLoaded)
            {
                LevelManager.Instance.FinishAndLoadPlayer();
                for (int i = 0; i < 1000; i++) ;
                //Tell the game to ignore any physics overflow that might have occured since the last
                //frame.
                Game1.Instance.ResetElapsedTime();

                // Songs already playing are stopped first, so only the track chosen below plays.
                AudioController.StopAllSongs();
                if (Game1.Instance.CurrentCheatCode == CheatCodeController.CheatCodeLookup.Renrono)
                {
                    //With this cheat code turned on, the background music will be "Rising by Yoshida Brothers"
                    AudioController.PlaySongs(new string[]{
                        "Rising_YoshidaBrothers",
                    });
                }
                else
                {
                // For AvatarTrialsOne, level ids below 2 get LevelTheme, id 2 gets FinalTheme, and
                // any higher id leaves the music off.
                if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
                {
                    if (LevelManager.Instance.CurrentLevelID < 2)
                    {

                    AudioController.PlaySongs(new string[]{
                        "LevelTheme",
                    });
                    }
                    else if (LevelManager.Instance.CurrentLevelID == 2)
                    {
                        AudioController.PlaySongs(new string[]{
                        "FinalTheme",
                    });
                    }
                }
                else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
                    {
                        // For AvatarTrialsTwo, FinalTheme plays only when the current id equals
                        // Size() and every other id gets LevelTheme; any other version plays no
                        // song here.
                        if (LevelManager.Instance.CurrentLevelID != LevelManager.Instance.Size())
                        {

                            AudioController.PlaySongs(new string[]{
                        "LevelTheme",
                    });
                        }
                        else
                        {
                            AudioController.PlaySongs(new string[]{
                        "FinalTheme",
                    });
                        }
                    }
                }


                AudioController.PlayClip("Ocean", true);
                

                _UI.Screen.SetNextScreen(new CampaignPlayGameScreen());
            }
        }
    }
}
