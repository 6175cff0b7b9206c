/*
 * Counts game time by summing frame times. TimeStruct holds hours, minutes, seconds and tenths,
 * compares them field by field and formats them as H:MM:SS.t. ClockByUpdate adds each running
 * frame's time to a seconds counter that rolls over into minutes and hours, plus a total that
 * never rolls over; Stop and Start gate Update, Reset zeroes both, and Draw prints the time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Utility
{
    public struct TimeStruct
    {
        #region Properties
        public int Seconds;
        public int Minutes;
        public int Hours;

        public int TensOfSeconds { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Compares from hours down to tenths, and equal times return false.
        /// </summary>
        public bool IsLessThan(TimeStruct b)
        {
            TimeStruct a = this;
            if (a.Hours < b.Hours) return true;
            else if (b.Hours < a.Hours) return false;
            else if (a.Minutes < b.Minutes) return true;
            else if (b.Minutes < a.Minutes) return false;
            else if (a.Seconds < b.Seconds) return true;
            else if (b.Seconds < a.Seconds) return false;
            else if (a.TensOfSeconds < b.TensOfSeconds) return true;
            else if (b.TensOfSeconds < a.TensOfSeconds) return false;
            else return false;
        }

        public bool IsZero()
        {
            return this.Hours == 0 && this.Minutes == 0 && this.Seconds == 0 && this.TensOfSeconds == 0;
        }

        /// <summary>
        /// E.g. 1 hour, 5 minutes, 7 seconds and 3 tenths give "1:05:07.3"; hours and tenths are
        /// not padded.
        /// </summary>
        public override string ToString()
        {
            
            return Hours.ToString() +
                ":" +
                Format(Minutes) +
                ":" +
                Format(Seconds) +
                "." +
                TensOfSeconds;

        }

        private string Format (int time )
        {
          

            if (time > 9)
                
                return time.ToString();
            else
            return "0"+time.ToString();
        }

        #endregion
    }

   
    public class ClockByUpdate
    {
        #region Fields and Properties
        public TimeStruct Time = new TimeStruct();
        public Vector2 FontPosition { get; set; }
        #endregion

        #region Private variables
        /// <summary>
        /// _time holds seconds within the current minute, and _totalSecs holds all seconds counted
        /// since the last Reset.
        /// </summary>
        private float _time = 0;
        private float _totalSecs = 0;
        private bool _isStoped = false;
        private SpriteFont Font;
        #endregion

        #region Constructors
        public ClockByUpdate()
        {
            
        }
        #endregion

        #region Public Methods

        public float GetTotalSecs()
        {
            return _totalSecs;
        }

        /// <summary>
        /// Stop the time.
        /// </summary>
        public void Stop()
        {
            _isStoped = true;
        }
        /// <summary>
        /// Start the time.
        /// </summary>
        public void Start()
        {
            _isStoped = false;
        }
        /// <summary>
        /// Reset the clock.
        /// </summary>
        public void Reset()
        {
            _time = 0;
            _totalSecs = 0;
            Time.Seconds = 0;
            Time.Minutes = 0;
            Time.Hours = 0;
            Time.TensOfSeconds = 0;
        }
        /// <summary>
        /// Update the clock.
        /// </summary>
        /// <param name="frameTime">the elapsed time</param>
        public void Update(float frameTime)
        {
           
                // Frames that pass while stopped are dropped, not caught up after Start.
                if(!_isStoped)
                {
                    _time += frameTime;
                    _totalSecs += frameTime;
                    Time.Seconds = (int)_time;
                    // E.g. _time 59.95 plus 0.1 gives 60.05, so Seconds is 60 and tenths 0; the
                    // rollover below then adds a minute, sets Seconds to 0 and leaves _time at
                    // 0.05.
                    Time.TensOfSeconds = (int)(10 * (_time - Time.Seconds));
                    if (Time.Seconds >= 60)
                    {
                        Time.Minutes +=1;
                        Time.Seconds=0;
                        // Only 60 is subtracted per Update, so one frame rolls over at most one
                        // minute.
                        _time -= 60;
                    }

                    if (Time.Minutes >= 60)
                    {
                        Time.Hours +=1;
                        Time.Minutes = 0;
                        // Resetting _time to 0 drops the sub-minute remainder left by the minute
                        // rollover.
                        _time = 0;
                    }

                }
                 
            
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Draw opens and closes its own SpriteBatch pass, so call it outside any other
            // Begin/End pair.
            spriteBatch.Begin();
            spriteBatch.DrawString(Font, Time.ToString(), FontPosition, Color.White);
            spriteBatch.End();
        }
        #endregion 
    }
}
