/*
 * Ends a level when a character reaches it. On collision it records the level time, shows a dragon
 * remark, starts fireworks outside practice mode, and removes and disables its physics trigger.
 * Then DelayedEvent starts the delay timer. When the delay elapses, DelayedAction unloads the
 * level. It then returns to level select in practice mode, shows credits after the last level, or
 * queues the next level behind a loading screen.
 */
using BEPUphysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components.InputControllers;
using ZenreZo.Effects;
using ZenreZo.Screens;
using System.Collections.Generic;

namespace ZenreZo.Triggers
{
    public class WinTrigger : DelayedEvent
    {
        public WinTrigger(int delayedEventTime) : base(delayedEventTime)
        {
        }

        public override void DelayedAction()
        {
            // The level is unloaded and the draw list cleared first, so nothing of the old level
            // remains when the screen switches.
            LevelManager.Instance.UnloadLevel();
            Game1.Instance.DrawManager.Clear();
            Game1.Instance.DragonScroll.HideScroll();

            // Practice mode never advances levels; it restarts the theme music and goes back to
            // level select.
            if (LevelManager.Instance.IsPracticeMode)
            {
                Game1.Instance.DrawManager.Hide();
                AudioController.StopAllSongs();
                AudioController.PlaySongs(new[] { "Ninja Theme V.2" });
                _UI.Screen.UnloadToScreen(new LevelSelectScreen());
            }
            else
            {
                AudioController.PlayClip("WinLevel", false);

                // Level ids run from 0 to Size()-1. For example, with Size() of 5, level 4 leads
                // to the credits and level 2 queues level 3.
                if (LevelManager.Instance.CurrentLevelID == LevelManager.Instance.Size() - 1)
                    _UI.Screen.UnloadToScreen(new CreditsScreen());
                else
                {
                    var newLevelID = LevelManager.Instance.CurrentLevelID + 1;
                    LevelManager.Instance.QueLevel(newLevelID);
                    // The draw manager is cleared a second time after queuing, before the loading
                    // screen takes over.
                    Game1.Instance.DrawManager.Clear();
                    _UI.Screen.UnloadToScreen(new LoadingScreen(newLevelID));
                }
            }
        }

        /// <summary>
        /// Order matters. The time is saved and the clock stopped before anything else, and the
        /// trigger body leaves the physics system and is disabled before base.OnCollide sets
        /// Triggered.
        /// </summary>
        protected override void OnCollide(Character character)
        {
            //This is the trigger to finish the game
            UpdatePlayerLevelTime();
            PlayCommentFromDragon();

            if (!LevelManager.Instance.IsPracticeMode)
            {
                StartFireWorks(character);
            }

            //Hide
            Game1.Instance.PhysicsSystem.Remove(Trigger.GetBody());
            Trigger.IsRemoved = true;
            Trigger.Enabled = false;

            // Starts the DelayedEvent timer; DelayedAction runs once it has counted up to the
            // delay.
            base.OnCollide(character);
        }


        public void UpdatePlayerLevelTime()
        {
            // Both modes store the time under the current level id, but practice runs use
            // LevelSelectScreen.PracticeTime instead of the level clock's time.
            var levelID = LevelManager.Instance.CurrentLevelID;

            if (!LevelManager.Instance.IsPracticeMode)
            {
                //Normal
                Game1.Instance.ActivePlayer.UpdateLevelTime(levelID, LevelManager.Instance.Clock.Time);
            }
            else
            {
                //Practice Mode
                Game1.Instance.ActivePlayer.UpdateLevelTime(levelID, LevelSelectScreen.PracticeTime);
            }

            // The clock is stopped after its time has been read, in either mode.
            LevelManager.Instance.Clock.Stop();
        }

        public void StartFireWorks(Character character)
        {
            // The looping, reset flip plays on the active player's character avatar, which need
            // not be the colliding character.
            Game1.Instance.ActivePlayer.Character.Avatar.PlayAnimation(AnimationType.FrontFlip, true, true);


            // Places the fireworks 100 units beyond the character along the camera-to-character
            // direction, then 10 units lower. For example, with the camera at (0,0,10) and the
            // character at (0,0,0), the direction is (0,0,-1) and the fireworks appear at
            // (0,-10,-100).
            Vector3 fireworkPos = character.PhysicsBody.Position - character.Camera.Transform.Position;
            fireworkPos.Normalize();
            fireworkPos = fireworkPos * 100f;
            var fireworks = new EffectFireWork(character.PhysicsBody.Position + fireworkPos + new Vector3(0, -10, 0));

        }
        
        public void PlayCommentFromDragon(){

            // Passed as the display time to every ShowScroll call below.
            int secondsVisible = 5;
            
           // Practice mode plays the Death clip with a random practice scroll. Otherwise the text
           // depends on the game version and level id, and versions other than the two handled
           // show nothing.
           if (LevelManager.Instance.IsPracticeMode)
            {
                AudioController.PlayClip("Death", false);
                Game1.Instance.DragonScroll.ShowRandomPracticeScroll();
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {

                #region Avatar Trials 1
                switch (LevelManager.Instance.CurrentLevelID)
                {
                   case 0: //Do not touch numbering for CurrentLevelID
                       // At level 0, Guide.IsTrialMode selects a different message for trial
                       // players.
                       if (Guide.IsTrialMode) { Game1.Instance.DragonScroll.ShowScroll("2 impossible levels\\nto unlock,\\ncan you handle my trials?", secondsVisible); }
                       else { Game1.Instance.DragonScroll.ShowScroll("Good job, but my\\ngrandmother beat\\nthis faster than\\nyou.", secondsVisible); }
                       break;
                   case 1:
                       Game1.Instance.DragonScroll.ShowScroll("I am not mad that\\nyou beat this\\njust disappointed\\nhow slow you are.", secondsVisible);
                       break;
                   case 2:
                       Game1.Instance.DragonScroll.ShowScroll("You may have won\\nfor now, but you\\nare still ugly.", secondsVisible);
                       break;
                   // Any level id other than 0, 1 or 2 falls back to a generic remark.
                   default:
                       Game1.Instance.DragonScroll.ShowScroll("I'm at a loss...\\nI'm not sure what\\nto say anymore", secondsVisible);
                       break;
                }
                #endregion

            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {

                #region Avatar Trials 2
                //Do not touch numbering for CurrentLevelID
                switch (LevelManager.Instance.CurrentLevelID)
                { 
                    case 0: 
                        if (Guide.IsTrialMode) { Game1.Instance.DragonScroll.ShowScroll("4 more hardcore\\nparkour levels\\nto unlock,\\nbuy to unlock!", secondsVisible); }
                        else { Game1.Instance.DragonScroll.ShowScroll("Well this is\\nunexpected\\ncompany, how'd\\nyou get here?", secondsVisible); }
                        break;

                    case 1: 
                            Game1.Instance.DragonScroll.ShowScroll("Take your petty\\nvictory, I'm\\nstill a dragon.\\nAnd awesome!", secondsVisible);
                            break;

                    case 2: 
                            Game1.Instance.DragonScroll.ShowScroll("You may have won\\nfor now, but you\\nare still ugly.", secondsVisible);
                            break;

                    case 3: 
                            Game1.Instance.DragonScroll.ShowScroll("Hey!\\nThose were my\\nfireworks!", secondsVisible);
                            break;
                    
                    // Any level id other than 0 to 3 falls back to the same generic remark.
                    default:
                        Game1.Instance.DragonScroll.ShowScroll("I'm at a loss...\\nI'm not sure what\\nto say anymore", secondsVisible);
                        break;
                }
                #endregion Avatar Trials 2

            }
        }

    }
}
