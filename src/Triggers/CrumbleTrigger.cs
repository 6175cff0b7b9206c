using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.Triggers
{
    public class CrumbleTrigger: Triggerable
    {
        private bool isCrumbling = false;
        private bool isRestoring = false;
        private int baseTimeToCrumble;
        private int baseCrumbleTime;
        private int baseRestoreTime;
        private int timeToCrumble;
        private int crumbleTime;
        private int restoreTime;

        public CrumbleTrigger(int timeTillCrumble, int timeCrumbling, int timeToRestore)
        {
            baseTimeToCrumble = timeTillCrumble;
            baseCrumbleTime = timeCrumbling;
            baseRestoreTime = timeToRestore;
        }

        /// <summary>
        /// Allows the crumble trigger to override it's default time attributes.
        /// </summary> 
        public void Activate(int timeTillCrumble, int timeCrumbling, int timeToRestore)
        {
            if (isCrumbling)
                return;
            isCrumbling = true;
            timeToCrumble = timeTillCrumble;
            crumbleTime = timeCrumbling;
            restoreTime = timeToRestore;
        }

        /// <summary>
        /// If the trigger is crumbling, it will continue to crumble over time.
        /// </summary> 
        public override void Update(GameTime gametime)
        {
            if (isCrumbling)
            {
                UpdateCrumble(gametime);
            }
            
            if (isRestoring)
            {
                RestoreEntity(gametime);
            }
        }

        /// <summary>
        /// Updates the state of the crumble trigger.
        /// </summary> 
        public void UpdateCrumble(GameTime gametime)
        {
            timeToCrumble -= gametime.ElapsedGameTime.Milliseconds;
            if (timeToCrumble > 0)
            {
                return;
            }

            CrumbleEntity(gametime);
        }

        /// <summary>
        /// Disables the original trigger and collsion box until
        /// the trigger is reset.
        /// </summary> 
        private void CrumbleEntity(GameTime gametime)
        {
            crumbleTime -= gametime.ElapsedGameTime.Milliseconds;
            if (crumbleTime < 0)
            {
                Trigger.Enabled = false;
                Trigger.OwnerEntity.GetComponent<PrimitiveCube>().Enabled = false;
                Trigger.OwnerEntity.GetComponent<DisplayModel>().Visible = false;
                isCrumbling = false;
                isRestoring = true;
            }
        }

        /// <summary>
        /// Reenables the original trigger and collision box
        /// for the original state.
        /// </summary> 
        private void RestoreEntity(GameTime gametime)
        {
            restoreTime -= gametime.ElapsedGameTime.Milliseconds;
            if(restoreTime < 0)
            {
                Trigger.Enabled = true;
                Trigger.OwnerEntity.GetComponent<PrimitiveCube>().Enabled = true;
                Trigger.OwnerEntity.GetComponent<DisplayModel>().Visible = true;
                isRestoring = false;
            }
        }

        protected override void OnCollide(Character player)
        {
            Activate(baseTimeToCrumble, baseCrumbleTime, baseRestoreTime);
        }
    }
}
