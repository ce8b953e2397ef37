using System.Collections.Generic;
using UnityEngine;

namespace Dalmevan
{
    /// <summary>
    /// Updates every timer it made, each frame, and drops the ones that ask to be dropped.
    /// </summary>
    public class TimerManager : MonoBehaviour
    {
        private static TimerManager instance;

        private List<Timer> timers = new List<Timer>();

        public static Timer NewTimer(float interval, bool autoPlay, bool autoDestroy)
        {
            if (!instance)
            {
                instance = new GameObject("TimerManager").AddComponent<TimerManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            Timer timer = new Timer(interval, autoPlay);
            timer.AutoDestroy = autoDestroy;
            instance.timers.Add(timer);
            return timer;
        }

        private void Update()
        {
            for (int i = timers.Count - 1; i >= 0; i--)
            {
                if (!timers[i].Update(Time.deltaTime))
                    timers.RemoveAt(i);
            }
        }
    }
}
