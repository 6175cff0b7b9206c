/*
 * Marks a checkpoint with a glowing orb, and on a character's first touch stores the checkpoint's
 * position, rotation and id in that character's CheckPointTracker. Outside practice mode, every
 * checkpoint except id 0 starts disabled. In practice mode, Update re-enables any checkpoint that
 * is disabled but not yet used, and shows its orb. A touch removes the orb and the trigger's
 * physics body, then sets IsRemoved, so Update never brings that checkpoint back.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ZenreZo.Triggers;
using ZenreZo.Effects;
using ZenreZo.Components;
using BEPUphysics;


namespace ZenreZo.Triggers
{
    public class CheckpointTrigger : Triggerable
    {
        private EffectCheckPointOrb orb;
        public int CheckPointId { get; private set; }

        readonly Vector3 particleOffset = new Vector3(0, 2f, 0);

        public CheckpointTrigger(int checkPointNumber)
        {
            CheckPointId = checkPointNumber;
        }

        public override void Initialize()
        {
            base.Initialize();

            if (LevelManager.Instance.IsPracticeMode)
                DisplayOrb();
            else if (CheckPointId > 0)
                Trigger.Enabled = false;
        }

        private void DisplayOrb()
        {
            // Checkpoint 0 never gets an orb. The orb floats 2 units above the trigger and is
            // persistent, so it stays until RemoveOrb.
            if (CheckPointId > 0)
            {
                orb = new EffectCheckPointOrb(Trigger.Position + particleOffset, 0f, true);
                Game1.Instance.DrawManager.EffectsManager.Add(orb);
            }
        }

        private void RemoveOrb()
        {
            if (orb != null)
            {
                orb.Enabled = false;
                Game1.Instance.DrawManager.EffectsManager.Remove(orb);
                orb = null;

                var effect = new EffectCheckPoint(Trigger.Position + particleOffset, 0f, true);
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (!Trigger.IsRemoved && !Trigger.Enabled && LevelManager.Instance.IsPracticeMode)
            {
                DisplayOrb();
                Trigger.Enabled = true;
            }
        }

        protected override void OnCollide(Character character)
        {
            // Disabled checkpoints ignore touches, so a checkpoint that is not active in normal
            // play cannot be claimed.
            if (!Trigger.Enabled)
                return;

            character.GetComponent<CheckPointTracker>().UpdateCheckpoint(Trigger.Position, Trigger.Rotation, CheckPointId);
            RemoveOrb();

            Game1.Instance.PhysicsSystem.Remove(Trigger.GetBody());

            Trigger.IsRemoved = true;
            Trigger.Enabled = false;
        }
    }
}
