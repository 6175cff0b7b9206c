/*
 * Timelines animate a widget: each effect adds an offset, lerped from its "from" to its "to"
 * value, to one property of the widget. An inactive timeline rests at its start (a once timeline
 * that is switched off plays back to it); an active one plays after its delay and holds its end,
 * or, for the repeating timer types, swings back and forth. Font effects run a wave across the
 * letters of a text every interval.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ZenreZo.UI
{
    public enum E_TimerType
    {
        Normal, Increasing = Normal, Stop = Normal, Time = Normal, Forwards = Normal, TIMELOCK = Normal,
        Bounce, Intensity = Bounce, Flash = Bounce, Loop = Bounce, LOOP = Bounce, LOOP_UP_DOWN = Bounce
    }

    public enum E_RestType
    {
        Stay, Default = Stay, Held = Stay, AtOrigin = Stay, MIRROR = Stay, OverrideVisibility = Stay, Oscillate = Stay,
        RestValue = Stay, Discard = Stay, Return = Stay, SNAP_TOGETHER_END = Stay
    }

    public enum E_LerpType
    {
        Linear, Quadratic, SQUARE = Quadratic, Sin, Sine = Sin, SinWave = Sin, Oscillating, Smooth,
        Exponential, EXPONENTIAL = Exponential
    }

    public class Timeline
    {
        private readonly string _name;
        private readonly float _delay, _duration;
        private readonly E_TimerType _timerType;
        private List<TimelineEffect> _effects = new List<TimelineEffect>();
        private float _time;
        private bool _active;

        public Timeline(string name, bool autoStart, float delay, float duration, E_TimerType timerType = E_TimerType.Normal, E_RestType restType = E_RestType.Stay)
        {
            _name = name;
            _active = autoStart;
            _delay = delay;
            _duration = duration;
            _timerType = timerType;
        }

        internal string Name { get { return _name; } }

        public void AddEffect(TimelineEffect effect)
        {
            _effects.Add(effect);
        }

        public Timeline Copy()
        {
            Timeline copy = (Timeline)MemberwiseClone();
            copy._effects = new List<TimelineEffect>(_effects);
            return copy;
        }

        internal void SetActive(bool active)
        {
            if (active || _timerType == E_TimerType.Bounce)
                _time = 0;
            _active = active;
        }

        internal void Update(float frameTime, WidgetBase widget)
        {
            if (_active)
                _time += frameTime;
            else if (_time > 0)
                _time = Math.Max(0, Math.Min(_time, _delay + _duration) - frameTime);

            float t = _time - _delay, p;
            if (t <= 0 || _duration <= 0)
                p = t > 0 ? 1 : 0;
            else if (_timerType == E_TimerType.Bounce)
            {
                p = t / _duration % 2f;
                if (p > 1)
                    p = 2 - p;
            }
            else
                p = Math.Min(t / _duration, 1f);

            foreach (var effect in _effects)
                effect.Apply(widget, MathHelper.Lerp(effect.From, effect.To, Ease(effect.Lerp, p)));
        }

        internal static float Ease(E_LerpType lerp, float p)
        {
            switch (lerp)
            {
                case E_LerpType.Quadratic: return p * p;
                case E_LerpType.Sin: return (1 - (float)Math.Cos(p * Math.PI)) / 2;
                case E_LerpType.Oscillating: return (float)Math.Sin(p * Math.PI);
                case E_LerpType.Smooth: return p * p * (3 - 2 * p);
                case E_LerpType.Exponential: return p <= 0 ? 0 : (float)Math.Pow(2, 10 * (p - 1));
                default: return p;
            }
        }
    }

    #region Timeline effects

    public abstract class TimelineEffect
    {
        internal readonly float From, To;
        internal readonly E_LerpType Lerp;

        protected TimelineEffect(float from, float to, E_LerpType lerp)
        {
            From = from;
            To = to;
            Lerp = lerp;
        }

        internal abstract void Apply(WidgetBase widget, float value);
    }

    public class TimelineEffect_Alpha : TimelineEffect
    {
        public TimelineEffect_Alpha(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimAlpha += value; }
    }

    public class TimelineEffect_Intensity : TimelineEffect
    {
        public TimelineEffect_Intensity(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimIntensity += value; }
    }

    public class TimelineEffect_ScaleX : TimelineEffect
    {
        public TimelineEffect_ScaleX(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimScale.X += value; }
    }

    public class TimelineEffect_ScaleY : TimelineEffect
    {
        public TimelineEffect_ScaleY(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimScale.Y += value; }
    }

    public class TimelineEffect_PositionX : TimelineEffect
    {
        public TimelineEffect_PositionX(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimPosition.X += value; }
    }

    public class TimelineEffect_PositionY : TimelineEffect
    {
        public TimelineEffect_PositionY(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimPosition.Y += value; }
    }

    public class TimelineEffect_PositionZ : TimelineEffect
    {
        public TimelineEffect_PositionZ(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimPosition.Z += value; }
    }

    public class TimelineEffect_RotationY : TimelineEffect
    {
        public TimelineEffect_RotationY(float from, float to, E_LerpType lerp = E_LerpType.Linear) : base(from, to, lerp) { }
        internal override void Apply(WidgetBase widget, float value) { widget.AnimRotationY += value; }
    }

    #endregion

    #region Font effects

    /// <summary>
    /// Every interval seconds letter i starts after i * charDelay and, over duration, goes to the
    /// effect's value and back.
    /// </summary>
    public abstract class FontEffect
    {
        private readonly float _charDelay, _duration, _interval;
        private readonly E_LerpType _lerp;

        protected FontEffect(float charDelay, float duration, float interval, E_LerpType lerp)
        {
            _charDelay = charDelay;
            _duration = duration;
            _interval = interval;
            _lerp = lerp;
        }

        protected float Amount(int letter, float time)
        {
            float t = time % _interval - letter * _charDelay;
            return t < 0 || t > _duration ? 0 : Timeline.Ease(_lerp, (float)Math.Sin(t / _duration * Math.PI));
        }

        internal abstract void Apply(int letter, float time, ref SpriteColors colors, ref Vector2 scale);
    }

    public class FontEffect_ColorLerp : FontEffect
    {
        private readonly SpriteColors _color;

        public FontEffect_ColorLerp(float charDelay, float duration, float interval, SpriteColors color, E_LerpType lerp)
            : base(charDelay, duration, interval, lerp)
        {
            _color = color;
        }

        internal override void Apply(int letter, float time, ref SpriteColors colors, ref Vector2 scale)
        {
            float k = Amount(letter, time);
            colors = new SpriteColors(Color.Lerp(colors.TopLeft, _color.TopLeft, k), Color.Lerp(colors.TopRight, _color.TopRight, k),
                Color.Lerp(colors.BottomLeft, _color.BottomLeft, k), Color.Lerp(colors.BottomRight, _color.BottomRight, k));
        }
    }

    public class FontEffect_Scale : FontEffect
    {
        private readonly Vector2 _from, _to;

        public FontEffect_Scale(float charDelay, float duration, float interval, float xFrom, float xTo, float yFrom, float yTo, E_LerpType lerp)
            : base(charDelay, duration, interval, lerp)
        {
            _from = new Vector2(xFrom, yFrom);
            _to = new Vector2(xTo, yTo);
        }

        internal override void Apply(int letter, float time, ref SpriteColors colors, ref Vector2 scale)
        {
            scale *= Vector2.Lerp(_from, _to, Amount(letter, time));
        }
    }

    #endregion
}
