/*
 * Runs a level's quests one after another in list order. The constructor activates the first
 * quest. Activating a quest gives it a fresh list of collectible triggers and shows its
 * description on the scroll. Each pickup of a tracked item removes that item from the minimap and
 * from the list. When the list is empty, the quest is dropped from the shared list and the next
 * one is activated. The closing text is shown when no quests remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BEPUphysics;
using ZenreZo.Components;
using ZenreZo.Triggers;
using ZenreZo.Utility;
using NRDataLibrary;

namespace ZenreZo.CampaignLevelScripts
{
    public class QuestManager
    {
        private List<QuestItemTrigger> _itemsToCollectForCurrentQuest;
        private List<QuestData> _quests;
        private QuestData _currentQuest;

        public QuestManager(List<QuestData> quests)
        {
            // A null list leaves every field unset. ClearQuests and QuestCollectiblePickedup
            // dereference those fields, so they need a non-null list.
            if (quests == null) return;

            // The caller's list is kept, not copied, so removals and ClearQuests change it too.
            _quests = quests;
            SetNextQuest();
        }

        public void ClearQuests()
        {
            _quests.Clear();
        }

        public void QuestCollectiblePickedup(QuestItemTrigger questItemTrigger)
        {
            // Only triggers belonging to the current quest are removed. Any other trigger falls
            // through to the count check unchanged.
            if (_itemsToCollectForCurrentQuest.Contains(questItemTrigger))
            {
                RemoveFromMinimap(questItemTrigger);
                _itemsToCollectForCurrentQuest.Remove(questItemTrigger);
            }

            // This runs even for an untracked trigger, so an already empty list advances the quest
            // on any pickup.
            if (_itemsToCollectForCurrentQuest.Count <= 0) //!Checking if all items are collected
            {
                StartNextQuest();
            }
        }

        public void Unload()
        {
            // The list stays null until a quest has been activated.
            if (_itemsToCollectForCurrentQuest == null) return;

            foreach (var questItemTrigger in _itemsToCollectForCurrentQuest)
            {
                RemoveFromMinimap(questItemTrigger);
                // Only uncollected triggers are still in the list, because collected ones were
                // removed when picked up.
                questItemTrigger.Dispose();
            }
        }

        public delegate void LevelComplete();
        public event LevelComplete OnLevelComplete;

        private void ShowQuestDescription()
        {
            Game1.Instance.Scroll.SetScrollText(_currentQuest.Description);
            Game1.Instance.Scroll.ShowScroll();
        }

        private void PopulateMinimap()
        {
            foreach (ObjectiveData objectiveData in _currentQuest.Objectives)
            {
            }
        }

        /// <summary>
        /// Removes point from minimap
        /// </summary>
        /// <param name="trigger"></param>
        private void RemoveFromMinimap(QuestItemTrigger trigger)
        {
            if (Game1.Instance.MiniMap != null) Game1.Instance.MiniMap.Remove(trigger.Position);
        }

        private void LoadCollectiblesForCurrentQuest()
        {
            _itemsToCollectForCurrentQuest = new List<QuestItemTrigger>();
            foreach (ObjectiveData objective in _currentQuest.Objectives)
            {
            }
        }

        private void StartNextQuest()
        {
            if (_currentQuest == null)
            {
                // SetNextQuest sets _currentQuest back to null once no quest remains, so this
                // branch runs on a pickup after the level's quests are all done.
                if (OnLevelComplete != null) OnLevelComplete();
                return;
            }
            // The finished quest must be removed first, because SetNextQuest always takes the
            // list's first entry.
            _quests.Remove(_currentQuest);
            SetNextQuest();
        }

        private void EndLevel()
        {
            Game1.Instance.Scroll.SetScrollText("Congratulations! \n\nYou Defeated the beta!");
            Game1.Instance.Scroll.ShowScroll();
        }

        private void SetNextQuest()
        {
            if (_quests.Count == 0)
            {
                // The level-ending text is shown and no quest is current any more.
                _currentQuest = null;
                EndLevel();
                return;
            }
            _currentQuest = _quests.First();

            LoadCollectiblesForCurrentQuest();
            PopulateMinimap();

            ShowQuestDescription();
        }
    }
}
