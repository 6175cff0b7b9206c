using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    public abstract class Resource : Component
    {
        #region Memebers
        // Value that holds the current value of the resource
        private int _currentValue;

        // Fields for getting the percentage of the reasource
        private int _maxValue;
        private readonly float oneOverMaxValue;
        #endregion

        #region Properties
        // Getter and Setter for member variable of _currentValue
        public int CurrentValue
        {
            get { return _currentValue; }
            protected set { _currentValue = value; }
        }

        // Proptected Property that gets the max value of the resource
        protected int maxValue
        {
            get { return _maxValue; }
            private set { _maxValue = value; }
        }
        #endregion

        #region Constructor(s)
        protected Resource (int maxValue)
        { 
            CurrentValue = maxValue;
            this.maxValue = maxValue;
            oneOverMaxValue = 1.0f / maxValue;
        }
        #endregion

        #region Members
        // Method that decrements the current value by a cost, never going below zero
        public virtual void Decrement(int value)
        {
            CurrentValue = (int)MathHelper.Clamp(CurrentValue - value, 0.0f, maxValue);
        }

        public virtual bool TryDecrement(int value)
        {
            if (CurrentValue >= value)
            {
                CurrentValue -= value;
                return true;
            }
            return false;
        }

        // Method that will Increment the current value by an value that is passed in
        public virtual void Increment(int value) 
        {
            CurrentValue = (int)MathHelper.Clamp(CurrentValue + value, 0.0f, maxValue);
        }

        public virtual void Reset()
        {
            CurrentValue = maxValue;
        }

        public float GetPercentage()
        {
            // Doesn't do 2 floating point divisions, but rather 1 division and 1 multiplication.
            // Helps performance
            return CurrentValue * oneOverMaxValue;
        }
        #endregion
    }
}
