using System;

namespace Dalmevan
{
    /// <summary>
    /// Initialize a timer by calling the Timer Manager to instantiate one.
    /// </summary>
    public class Timer
    {
        public float Interval;
        public bool AutoReset;
        public bool AutoDestroy;

        protected float timer;

        public event Action Started;
        public event Action<float> Updating;
        public event Action Elapsed;

        public bool Enabled { get; private set; }

        public Timer(float intervalValue, bool autoPlay)
        {
            Interval = intervalValue;
            Enabled = autoPlay;
        }

        /// <summary>
        /// Check if it is time to raise the timer events. Must be called from a monobehaviour.
        /// </summary>
        /// <param name="deltaTime"></param>
        public virtual bool Update(float deltaTime)
        {
            // A stopped timer keeps its count.
            if (Enabled)
                timer += deltaTime;
            // This is the fraction of Interval passed, capped at 1 for Updating. For Interval 2
            // and timer 1 it gives 0.5.
            float pourcentageValue = timer.Convert01(0, Interval);
            if (pourcentageValue > 1)
                pourcentageValue = 1;
            Updating.Raise(pourcentageValue);
            // The test is strict, so Elapsed fires on the first update past Interval, not on the
            // one that reaches it exactly.
            if (Enabled && timer > Interval)
            {
                Enabled = false;
                Elapsed.Raise();
            }
            // AutoReset wins over AutoDestroy. A false return asks the caller to drop this timer,
            // which also happens after Stop() when AutoDestroy is set.
            if(Enabled == false)
            {
                if(AutoReset)
                {
                    Restart();
                }
                else if(AutoDestroy)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Start the timer.
        /// </summary>
        public void Start()
        {
            Enabled = true;
            Started.Raise();
        }

        public void Restart()
        {
            timer = 0;
            Start();
        }

        public void Stop()
        {
            Enabled = false;
        }
    }
}
