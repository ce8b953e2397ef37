/*
 * Stores one colour per daytime and sets CurrentColor from the game's current daytime; ForceColor
 * pins a colour that ChangeColor then skips until ResetColor clears it.
 */
using UnityEngine;

[System.Serializable]
public class DaytimeColor
{
    public Color[] DayColors;
    public Color CurrentColor {
        get;
        private set;
    }
    private bool forcedColor = false;

    public void ChangeColor()
    {
        if (forcedColor)
            return;
        // Clamping maps out-of-range daytimes to the first or last colour.
        CurrentColor = DayColors[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DayColors.Length - 1)];
    }

    public void ForceColor(Color c)
    {
        CurrentColor = c;
        forcedColor = true;
    }

    public void ResetColor()
    {
        forcedColor = false;
        ChangeColor();
    }

}
