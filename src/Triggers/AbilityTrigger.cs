/*
 * Pickup trigger. When a character collides with it, it plays the collect clip and shows a scroll
 * naming the unlocked ability. It then grants that ability to the character and disposes the
 * entity that owns the trigger.
 */
using BEPUphysics.BroadPhaseEntries.MobileCollidables;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;
using NRDataLibrary;

namespace ZenreZo.Triggers
{
    public class AbilityTrigger : Triggerable
    {
        public AbilityType AbilityType { get; private set; }

        public AbilityTrigger(AbilityType abilityType)
        {
            AbilityType = abilityType;
        }

        protected override void OnCollide(Character character)
        {
            AudioController.PlayClip("collect", false);
            Game1.Instance.Scroll.SetScrollText(AbilityType.ToString() + " Unlocked!");
            Game1.Instance.Scroll.ShowScroll();
            AbilityController.AddAbility(character, AbilityType);
            OwnerEntity.Dispose();
        }
    }
}
