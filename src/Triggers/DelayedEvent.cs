/*
 * Trigger that starts a timer on its first collision and calls the overridable DelayedAction once
 * the counted milliseconds reach the delay given to the constructor; subclasses supply the action.
 */
using BEPUphysics.BroadPhaseEntries.MobileCollidables;
using Microsoft.Xna.Framework;
using ZenreZo.Components.InputControllers;
using ZenreZo.Screens;
using ZenreZo;

namespace ZenreZo.Triggers
{
    public class DelayedEvent : Triggerable
    {
        private float _timer;
        private readonly int _delayedEventTime;

        public bool Triggered { get; private set; }

        public DelayedEvent(int delayedEventTime)
        {
            _delayedEventTime = delayedEventTime;
        }

        public override void Update(GameTime gameTime)
        {
            if (!Triggered) return;

            // The check runs before this frame's time is added, so a delay of 0 fires on the first
            // update after triggering.
            if (_timer >= _delayedEventTime)
            {
                DelayedAction();
            }

            // ElapsedGameTime.Milliseconds is only the millisecond part, 0 to 999, of each frame's
            // span.
            _timer += gameTime.ElapsedGameTime.Milliseconds;
        }

        public virtual void DelayedAction()
        {
        }

        protected override void OnCollide(Character character)
        {
            if (Triggered) return;

            Triggered = true;
        }
    }
}
