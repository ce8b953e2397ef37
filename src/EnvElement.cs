/*
 * Swaps a renderer's sprite to the one set for the current daytime, hides the object when that
 * slot is empty, and does nothing while no game manager instance exists.
 */
using UnityEngine;

[System.Serializable]
public class EnvElement
{
    public SpriteRenderer SpriteObject;
    public Sprite[] DaytimeSprites;
    int clampedDaytime;

    public void ChangeSprite()
    {
        if (!GameManager.Instance)
            return;
        clampedDaytime = Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DaytimeSprites.Length - 1);
        if (DaytimeSprites[clampedDaytime])
		{
            SpriteObject.gameObject.SetActive(true);
            SpriteObject.sprite = DaytimeSprites[clampedDaytime];
        }
        else
		{
            SpriteObject.gameObject.SetActive(false);
        }
    }
}
