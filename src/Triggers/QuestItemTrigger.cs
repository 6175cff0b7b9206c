/*
 * When a character touches this trigger, it reports the pickup to its quest manager and then
 * disposes of the entity that owns it.
 */
using ZenreZo.CampaignLevelScripts;

namespace ZenreZo.Triggers
{
    public class QuestItemTrigger : Triggerable
    {
        #region Fields

        private readonly QuestManager _questManager;

        #endregion Fields
        #region Constructor

        public QuestItemTrigger(QuestManager questManager)
        {
            _questManager = questManager;
        }

        #endregion Constructor
        #region Methods

        protected override void OnCollide(Character character)
        {
            // The pickup is reported before the owner is disposed, so the manager handles the
            // trigger while its entity still exists.
            _questManager.QuestCollectiblePickedup(this);
            OwnerEntity.Dispose();
        }

        #endregion Methods
    }
}
