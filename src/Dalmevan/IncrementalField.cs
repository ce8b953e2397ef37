/*
 * Holds the inspector-set tuning for one upgrade and derives its current price and value from
 * OwnedCount. Price grows geometrically by multiplier per owned unit, value grows linearly by
 * increment, and ShowDebug logs each field and both results.
 */
using UnityEngine;

namespace Dalmevan
{
    [System.Serializable]
    public class IncrementalField
    {
        public int OwnedCount { get; private set; }

        [SerializeField]
        private string key;
        [SerializeField]
        private int defaultValue;
        [SerializeField]
        private int increment;
        [SerializeField]
        private int baseCost;
        [SerializeField]
        private float multiplier;

        /// <summary>
        /// The cast truncates toward zero: baseCost 10, multiplier 1.5 and OwnedCount 3 give 10 *
        /// 3.375 = 33.75, so 33.
        /// </summary>
        public int Price { get { return (int)(baseCost * Mathf.Pow(multiplier, OwnedCount)); } }

        public int Value { get { return defaultValue + (increment * OwnedCount); } }

        public void ShowDebug()
        {
            Debug.Log("key: " + key);
            Debug.Log("defaultValue: " + defaultValue);
            Debug.Log("increment: " + increment);
            Debug.Log("baseCost: " + baseCost);
            Debug.Log("multiplier: " + multiplier);
            Debug.Log("OwnedCount: " + OwnedCount);
            Debug.Log("Price: " + Price);
            Debug.Log("Value: " + Value);
        }
    }
}
