/*
 * Kills any character handed to OnCollide that has a Health component; characters without one are
 * left untouched.
 */
using ZenreZo.Components;

namespace ZenreZo.Triggers
{
    public class KillZoneTrigger : Triggerable
    {
        protected override void OnCollide( Character character )
        {
            Health health = character.GetComponent<Health>();
            if ( health != null ) health.Kill();
        }
    }
}
