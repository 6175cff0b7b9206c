/*
 * Screens and the screen manager. A screen goes Init -> Start -> Loop -> End -> removed: Start and
 * End last the times given to SetScreenTimers and play the widgets' "start" and "end" timelines.
 * Every screen on the stack updates each frame; input goes only to the top screen that allows it,
 * from the primary pad or, while _UI.PrimaryPad is -1, from every pad.
 */
using System;
using System.Collections.Generic;

namespace ZenreZo.UI
{
    public enum E_ScreenMessage { ButtonNext }

    public struct ScreenMessage
    {
        public int Data { get; set; }
    }

    public class Screen
    {
        public enum Buttons { LeftThumbstickUp = 0, LeftThumbstickDown = 1, A = 5, B = 6, Y = 8, Start = 9 }

        internal enum State { Init, Start, Loop, End, Removed }

        public bool AllowInput = true;

        internal State Phase = State.Init;
        internal Screen Next;
        internal readonly List<WidgetBase> Widgets = new List<WidgetBase>();
        private float _startTime, _endTime, _timer;

        public Screen()
        {
        }

        public Screen(string name)
        {
        }

        #region Static access to the manager

        public static void AddScreen(Screen screen)
        {
            ZenreZo.UI._UI.Screen.AddScreen(screen);
        }

        public static void UnloadToScreen(Screen screen)
        {
            ZenreZo.UI._UI.Screen.UnloadToScreen(screen);
        }

        public static void UnloadScreensByType(Type type)
        {
            ZenreZo.UI._UI.Screen.UnloadScreensByType(type);
        }

        #endregion

        public void Add(WidgetBase widget)
        {
            Widgets.Add(widget);
        }

        protected void SetScreenTimers(float startTime, float endTime)
        {
            _startTime = startTime;
            _endTime = endTime;
        }

        #region Hooks

        protected virtual void OnInit() { }
        protected virtual void OnPostInit() { }
        protected virtual void OnStartLoop(float frameTime) { }
        protected virtual void OnUpdate(float frameTime) { }
        protected virtual void OnProcessInput(Input input) { }
        protected virtual void OnProcessMessage(ref ScreenMessage message) { }
        protected virtual void OnEnd() { }

        #endregion

        internal void Update(float frameTime)
        {
            if (Phase == State.Init)
            {
                OnInit();
                foreach (var widget in Widgets)
                    if (widget is WidgetMenuBase)
                        ((WidgetMenuBase)widget).Init();
                OnPostInit();
                Activate("start");
                _timer = _startTime;
                Phase = State.Start;
            }
            else if (Phase == State.Start)
            {
                OnStartLoop(frameTime);
                _timer -= frameTime;
                if (_timer <= 0)
                    Phase = State.Loop;
            }
            else if (Phase == State.Loop)
            {
                OnUpdate(frameTime);
            }
            else if (Phase == State.End)
            {
                _timer -= frameTime;
                if (_timer <= 0)
                {
                    ZenreZo.UI._UI.Screen.Finish(this);
                    return;
                }
            }
            foreach (var widget in Widgets)
                widget.Update(frameTime);
        }

        internal void ProcessInput(Input input)
        {
            foreach (var widget in Widgets.ToArray())
                if (widget is WidgetMenuBase && Phase == State.Loop)
                    ((WidgetMenuBase)widget).ProcessInput(input);
            if (Phase == State.Loop)
                OnProcessInput(input);
        }

        internal void Draw(int order)
        {
            foreach (var widget in Widgets)
                widget.Draw(order);
        }

        internal void BeginEnd(Screen next)
        {
            if (Phase >= State.End)
                return;
            Next = next;
            Phase = State.End;
            _timer = _endTime;
            Activate("end");
        }

        internal void End()
        {
            Phase = State.Removed;
            OnEnd();
        }

        private void Activate(string timeline)
        {
            foreach (var widget in Widgets)
                widget.TimelineActive(timeline, true, false);
        }
    }

    /// <summary>
    /// The stack of screens (the last is on top).
    /// </summary>
    public class ScreenManager
    {
        private readonly List<Screen> _screens = new List<Screen>();
        private Screen _current;

        public void AddScreen(Screen screen)
        {
            _screens.Add(screen);
        }

        /// <summary>
        /// Ends the screen now updating or taking input (else the top one) and puts screen in its
        /// place once its end time has passed; null just closes it.
        /// </summary>
        public void SetNextScreen(Screen screen)
        {
            Screen target = _current ?? (_screens.Count > 0 ? _screens[_screens.Count - 1] : null);
            if (target == null)
                AddScreen(screen);
            else
                target.BeginEnd(screen);
        }

        /// <summary>
        /// Ends every screen above the bottom one; with a screen given, the bottom one too, and
        /// that screen takes its place.
        /// </summary>
        public void UnloadToScreen(Screen screen)
        {
            for (int i = _screens.Count - 1; i >= (screen == null ? 1 : 0); i--)
                Remove(_screens[i]);
            if (screen != null)
                _screens.Add(screen);
        }

        public void UnloadScreensByType(Type type)
        {
            foreach (var screen in _screens.ToArray())
                if (screen.GetType() == type)
                    Remove(screen);
        }

        internal void Finish(Screen screen)
        {
            int index = _screens.IndexOf(screen);
            Remove(screen);
            if (screen.Next != null)
                _screens.Insert(Math.Min(index, _screens.Count), screen.Next);
        }

        private void Remove(Screen screen)
        {
            _screens.Remove(screen);
            screen.End();
        }

        public void Update(float frameTime)
        {
            Screen top = _screens.FindLast(s => s.AllowInput);
            if (top != null && top.Phase == Screen.State.Loop)
            {
                _current = top;
                for (int pad = 0; pad < 4 && top.Phase == Screen.State.Loop; pad++)
                    if (ZenreZo.UI._UI.PrimaryPad == -1 || ZenreZo.UI._UI.PrimaryPad == pad)
                        top.ProcessInput(ZenreZo.UI._UI.GameInput.GetInput(pad));
            }
            foreach (var screen in _screens.ToArray())
            {
                if (screen.Phase == Screen.State.Removed)
                    continue;
                _current = screen;
                screen.Update(frameTime);
            }
            _current = null;
            for (int i = 0; i < _screens.Count; i++)
                _screens[i].Draw(i);
        }
    }
}
