/*
 * Asset data for one fishing area: its surface sprite, fish groups with reward and depth
 * increments, limits and rates for rare and shiny fish, and background sections for each depth
 * band.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Fishing Area", menuName = "Fish Master/Fishing Area")]
public class FishingArea : ScriptableObject
{
	[Header("Visuals")]
	public Sprite SurfaceSprite;
	[Header("Fishes")]
	public FishGroup[] FishGroupArray = new FishGroup[0];
	public int FishGroupBaseReward = 20;
	public int FishGroupIncrementReward = 5;
	public int FishGroupIncrementDepth = 40;
	public int MaxRareFishesPerGroup = 2;
	public Vector2Int RareFishDistance = new Vector2Int(5, 5);
	[Range(0f, 1f)]
	public float RareFishSpawnRate = 0.75f;
	public int MaxShinyFishesPerGroup = 1;
	[Range(0f, 1f)]
	public float ShinyFishSpawnRate = 0.7f;
	public DepthSection[] SeaBackgrounds = new DepthSection[0];
}

[System.Serializable]
public class DepthSection
{
	public Color[] SectionColors = new Color[0];

	public GameObject[] BackgroundObjects = new GameObject[0];
	/// <summary>
	/// Random.Range with int bounds excludes the upper one, so any index it returns is valid; the
	/// arrays must not be empty.
	/// </summary>
	public Color PickRandomColor { get { return SectionColors[Random.Range(0, SectionColors.Length)]; } }
	public GameObject PickBackgroundObject { get { return BackgroundObjects[Random.Range(0, BackgroundObjects.Length)]; } }
}
