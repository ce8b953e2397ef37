/*
 * Switches groups of objects on or off whenever GameManager raises ChangedDaytime, but only while
 * this component is enabled. GameManager.Instance must already exist at that point.
 */
using UnityEngine;

public class DaytimeObjects : MonoBehaviour {

    public DayTimeObj[] Targets;

    void OnEnable() {
        GameManager.Instance.ChangedDaytime += ChangeTime;
    }

    void OnDisable() {
        GameManager.Instance.ChangedDaytime -= ChangeTime;
    }

    private void ChangeTime() {
        for (int i = 0; i < Targets.Length; i++) {
            Targets[i].ChangeTime();
        }
    }
}

[System.Serializable]
public class DayTimeObj
{
    public GameObject[] TargetObjects;
    public bool[] ActiveTimes;

    public void ChangeTime() 
    {
        for (int i = 0; i < TargetObjects.Length; i++)
        {
            if(TargetObjects[i])
            {
                // The current day time indexes ActiveTimes, clamped to its range, so with 3
                // entries time 5 uses entry 2. Null targets are skipped.
                TargetObjects[i].SetActive(ActiveTimes[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, ActiveTimes.Length - 1)]);
            }
        }
    }
}
