/*
 * Handles reaching the end of a level. On contact it records the run time unless in practice,
 * shows a dragon scroll message, launches fireworks outside practice, and removes and disables its
 * own trigger body before handing over to the base class. DelayedAction, overridden from that
 * base, hides the scroll, unloads the level and chooses the next screen: level select in trial or
 * practice mode, credits after the last level, otherwise a loading screen for the next level.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.Effects;
using ZenreZo.Screens;
using ZenreZo.UI;
using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo.Triggers
{
    public class LoadZoneTrigger : DelayedEvent
    {
        private readonly int _levelId;

        public LoadZoneTrigger(int levelToLoad, int delayedEventTime)
            : base(delayedEventTime)
        {
            _levelId = levelToLoad;
        }

        protected override void OnCollide(Character character)
        {
            // The time is recorded before the clock is stopped inside this call.
            UpdatePlayerLevelTime();
            PlayCommentFromDragon();

            if (!LevelManager.Instance.IsPracticeMode)
            {
                StartFireWorks(character);
            }

            // Removing the body and disabling the trigger keeps later collisions from firing this
            // again.
            Game1.Instance.PhysicsSystem.Remove(Trigger.GetBody());
            Trigger.IsRemoved = true;
            Trigger.Enabled = false;

            base.OnCollide(character);
        }

        public override void DelayedAction()
        {
            Game1.Instance.DragonScroll.HideScroll();

            LevelManager.Instance.UnloadLevel();
            // Trial and practice runs always go back to level select, even after the last level.
            if (Guide.IsTrialMode || LevelManager.Instance.IsPracticeMode)
            {
                AudioController.PlayClip("Death", false);
                Game1.Instance.DrawManager.Hide();
                AudioController.StopAllSongs();
                AudioController.PlaySongs(new[] { "Ninja Theme V.2" });
                UI.Screen.UnloadToScreen(new LevelSelectScreen());

            }
            else if (LevelManager.Instance.CurrentLevelID == LevelManager.Instance.Size() - 1)
            {
                // IDs start at 0: with 3 levels, level 2 leads to credits while levels 0 and 1
                // queue the next one.
                Game1.Instance.DrawManager.Clear();
                AudioController.PlayClip("WinGame", false);
                UI.Screen.UnloadToScreen(new CreditsScreen());
            }
            else
            {
                Game1.Instance.DrawManager.Clear();
                AudioController.PlayClip("WinLevel", false);

                var nextLevel = LevelManager.Instance.CurrentLevelID + 1;
                // The next level is queued before the loading screen for it is shown.
                LevelManager.Instance.QueLevel(nextLevel);
                UI.Screen.UnloadToScreen(new LoadingScreen(nextLevel));
            }
        }

        public void StartFireWorks(Character character)
        {
            // The flip animation plays on the active player's avatar, not necessarily on the
            // colliding character.
            Game1.Instance.ActivePlayer.Character.Avatar.PlayAnimation(AnimationType.FrontFlip, true, true, false);
            // The direction runs from the camera to the player, so the fireworks appear 100 units
            // past the player along the view and 10 units lower.
            var fwdVec = character.PhysicsBody.Position - character.Camera.Transform.Position;
            fwdVec.Normalize();
            fwdVec *= 100;
            EffectFireWork effect = new EffectFireWork(
                    character.PhysicsBody.Position +
                    fwdVec +
                    new Vector3(0, -10, 0));
        }

        public void PlayCommentFromDragon()
        {
            // Display time passed to every scroll below.
            var timeToShow = 5;
            // Practice mode plays a clip and shows a random practice scroll instead of a level
            // message.
            if (LevelManager.Instance.IsPracticeMode)
            {
                AudioController.PlayClip("Death", false);
                Game1.Instance.DragonScroll.ShowRandomPracticeScroll();
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                // Messages are chosen by level ID, level 0 differs in trial mode, and IDs past the
                // listed ones share the default; a version matching neither branch shows no
                // scroll.
                switch (LevelManager.Instance.CurrentLevelID)
                {
                    case 0:
                        if (Guide.IsTrialMode)
                        {
                            Game1.Instance.DragonScroll.ShowScroll("2 impossible levels\\nto unlock,\\ncan you handle my trials?", timeToShow);
                        }
                        else
                        {
                            Game1.Instance.DragonScroll.ShowScroll("Good job, but my\\ngrandmother beat\\nthis faster than\\nyou.", timeToShow);
                        }
                        break;
                    case 1:
                        Game1.Instance.DragonScroll.ShowScroll("I am not mad that\\nyou beat this\\njust disappointed\\nhow slow you are.", timeToShow);
                        break;
                    case 2:
                        Game1.Instance.DragonScroll.ShowScroll("You may have won\\nfor now, but you\\nare still ugly.", timeToShow);
                        break;
                    default:
                        Game1.Instance.DragonScroll.ShowScroll("I'm at a loss...\\nI'm not sure what\\nto say anymore", timeToShow);
                        break;
                }
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                switch (LevelManager.Instance.CurrentLevelID)
                {
                    case 0:
                        if (Guide.IsTrialMode)
                        {
                            Game1.Instance.DragonScroll.ShowScroll("4 more hardcore\\nparkour levels\\nto unlock,\\nbuy to unlock!", timeToShow);
                        }
                        else
                        {
                            Game1.Instance.DragonScroll.ShowScroll("Well this is\\nunexpected\\ncompany, how'd\\nyou get here?", timeToShow);
                        }
                        break;
                    case 1:
                        Game1.Instance.DragonScroll.ShowScroll("Take your petty\\nvictory, I'm\\nstill a dragon.\\nAnd awesome!", timeToShow);
                        break;
                    case 2:
                        Game1.Instance.DragonScroll.ShowScroll("You may have won\\nfor now, but you\\nare still ugly.", timeToShow);
                        break;
                    case 3:
                        Game1.Instance.DragonScroll.ShowScroll("Hey!\\nThose were my\\nfireworks!", timeToShow);
                        break;
                    default:
                        Game1.Instance.DragonScroll.ShowScroll("I'm at a loss...\\nI'm not sure what\\nto say anymore", timeToShow);
                        break;
                }
            }
        }

        public void UpdatePlayerLevelTime()
        {
            var levelID = LevelManager.Instance.CurrentLevelID;

            // Practice runs are timed but never stored, and the clock stops either way.
            if (!LevelManager.Instance.IsPracticeMode)
            {
                Game1.Instance.ActivePlayer.UpdateLevelTime(levelID, LevelManager.Instance.Clock.Time);
            }

            LevelManager.Instance.Clock.Stop();
        }
    }
}
