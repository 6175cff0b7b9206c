using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ZenreZo.Utility
{
    /// <summary>
    /// A Timer class to offer similar access and usage to System.Timer.
    /// The timer, for the sake of being simple to use, relies on the update function
    /// to periodically call the Update. If elapsed time for the Call interval is found, the
    /// Elapsed event is raised.
    /// Use interval to set the frequency of the Elapsed Event.
    /// Use Enabled to test / set whether it is active or not.
    /// Use MaxCount to set the maximum number of times you want the Elapsed event raised in
    /// the constructor or at runtime.
    /// </summary>
    public class TimerByUpdate
    {
        /// <summary>
        /// Constructor - sets timeInterval
        /// </summary>
        /// <param name="timeInterval">Time in seconds between firing off the Elapsed event.</param>
        /// <param name="maxCount">Max number of times the Elapsed event will be fired off.
        /// Set to 0 for no max (will be fired off until the Timer is stopped externally)</param>
        public TimerByUpdate(float timeInterval, int maxCount = 0)
        {
            _timeInterval = timeInterval;
            _timeRemaining = timeInterval;
            _maxCount = maxCount;
            _counter = maxCount;
        }
        /// <summary>
        /// Call to Start the timer.
        /// </summary>
        public void Start()
        {
            _isStarted = true;
        }
        /// <summary>
        /// Call to Stop the timer.
        /// </summary>
        public void Stop()
        {
            _isStarted = false;
        }
        /// <summary>
        /// Set / Get whether the timer has been Stopped if false, or is elapsing the time interval if true.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _isStarted;
            }
            set
            {
                _isStarted = value;
            }
        }
        /// <summary>
        /// Set / Get the event that receives Elapsed Events from this timer.
        /// </summary>
        public EventHandler Elapsed
        {
            get
            {
                return _eventHandler;
            }
            set
            {
                _eventHandler += value;
            }
        }
        /// <summary>
        /// Set / Get the timer interval in seconds.
        /// </summary>
        public float Interval
        {
            get
            {
                return _timeInterval;
            }
            set
            {
                _timeInterval = value;
                _timeRemaining = _timeInterval;
            }
        }
        /// <summary>
        /// Checks at each Update interval whether the elapsed time has gone past the time interval
        /// or not. If it has passed the interval, then it fires off (raises) the Elapsed event
        /// unless the timer is not counting any more.
        /// Called by game Update function.
        /// </summary>
        /// <param name="frameTime"></param>
        public virtual void Update(float frameTime)
        {
            if (_isStarted)
            {
                _timeRemaining = _timeRemaining - frameTime;
                if (_timeRemaining <= 0)
                {
                    if (_eventHandler != null)
                        _eventHandler(_sender, _e);
                    _timeRemaining = _timeInterval;
                    if (_maxCount != 0)
                    {
                        _counter--;
                        if (_counter <= 0)
                        {
                            _isStarted = false;
                            _counter = _maxCount;
                        }
                    }
                }
            }
        }

        // members ///////////////////////////////
        private float _timeInterval;
        private float _timeRemaining;
        private bool _isStarted = false;
        private int _counter;
        private int _maxCount;
        private EventHandler _eventHandler;
        // Could create our own event args,
        // but the basic ones will do
        private object _sender = null;
        private EventArgs _e = null;

    }
}
