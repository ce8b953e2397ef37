/*
 * A ScriptableObject asset that describes one kind of fish and spawns instances of it. Initialize
 * must run first: it supplies the prefab, reward, depth band and shiny settings, and it creates
 * the list that the spawn and reset methods append to or clear. SpawnFishes spreads count fish
 * over the depth band and SpawnScarceFish places a single rarity-1 fish. ResetGroup destroys the
 * unhooked fish and can respawn the group.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "New Fish Group", menuName = "Fish Master/Fish Group")]
public class FishGroup : ScriptableObject
{
	public string FishID;
	[SerializeField]
	int count;
	[SerializeField]
	float scale;
	[SerializeField]
	float scaleVariation = 0.01f;
	[SerializeField]
	float colliderScale = 1f;

	[SerializeField]
	Orientations spriteOrientation;

	[SerializeField]
	float minSpeed;
	[SerializeField]
	float maxSpeed;

	public Sprite sprite;
	[SerializeField]
	RuntimeAnimatorController animation;

	[SerializeField]
	Sprite shinySprite;
	[SerializeField]
	RuntimeAnimatorController shinyAnimation;

	GameObject fishPrefab;
	List<Fish> fishList;

	/// <summary>
	/// Upper bound on shiny candidates per spawn, and the chance that each candidate becomes shiny.
	/// </summary>
	int shinyCount;
	float shinyRate;

	public enum Orientations
	{
		Default,
		Right,
		Left,
		Inverted
	}

	public int reward { get; private set; }

	public int minDepth { get; private set; }

	public int maxDepth { get; private set; }

	public void Initialize(GameObject fishPrefabValue, int rewardValue, int minDepthValue, int maxDepthValue, int maxShiny, float shinyRate)
	{
		fishPrefab = fishPrefabValue;
		reward = rewardValue;
		minDepth = minDepthValue;
		maxDepth = maxDepthValue;
		shinyCount = maxShiny;
		this.shinyRate = shinyRate;

		fishList = new List<Fish>();
	}

	public void SpawnFishes()
	{
		float fishingArea = Dalmevan.mUtility.Interval(minDepth, maxDepth);
		// The band is split into count equal slices, one fish per slice: with a band of 30 and
		// count 3, fish i=1 lands between minDepth-10 and minDepth-20.
		float localDepth = fishingArea / count;
		float cameraX = GameManager.Instance.CameraExtentX;
		List<int> shinyFishes = new List<int>(shinyCount);
		bool isShiny = false;
		// Picks shinyCount random indices; repeats are possible, so fewer distinct fish may become
		// candidates.
		for (int i = 0; i < shinyCount; i++)
		{
			shinyFishes.Add(Random.Range(0, count));
		}

		Vector2 pos = new Vector2();
		float rot = 0f;

		for (int i = 0; i < count; i++)
		{
			pos.x = Random.Range(-cameraX, cameraX);
			pos.y = minDepth - (localDepth * i) - Random.Range(0f, localDepth);

			// rot is declared outside the loop and Default has no case, so Default keeps 0.
			switch (spriteOrientation)
			{
				case Orientations.Left:
					{
						rot = 90f;
						break;
					}
				case Orientations.Right:
					{
						rot = -90f;
						break;
					}
				case Orientations.Inverted:
					{
						rot = 180f;

						break;
					}
			}

			if (shinySprite && shinyAnimation)
			{
				// A shinyRate of 1 or more makes every candidate shiny.
				if (shinyFishes.Contains(i))
					isShiny = Random.value < shinyRate || shinyRate >= 1;
				else
					isShiny = false;
			}

			Fish fish = Instantiate(fishPrefab, pos, Quaternion.Euler(0f, 0f, rot)).GetComponent<Fish>();

			float individualSpeed = Random.Range(minSpeed, maxSpeed);
			// Random.Range(0, 3) on ints gives 0, 1 or 2, so the scale shrinks by up to two steps
			// of scaleVariation. Shiny fish double the reward and use rarity 2; Left and Right
			// sprites count as sideways for Flip.
			fish.Initialize(scale - Random.Range(0, 3) * scaleVariation, colliderScale, isShiny? shinySprite: sprite, isShiny ? reward * 2: reward, individualSpeed, isShiny? shinyAnimation: animation, isShiny ? 2 : 0, spriteOrientation == Orientations.Left || spriteOrientation == Orientations.Right);

			fishList.Add(fish);
		}
	}

	public void SpawnScarceFish(float _minDepth, float _maxDepth)
	{
		float fishingArea = Dalmevan.mUtility.Interval(_minDepth, _maxDepth);
		float cameraX = GameManager.Instance.CameraExtentX;

		Vector2 pos = new Vector2();

		pos.x = Random.Range(-cameraX, cameraX);
		// One fish anywhere in the given band, with the normal sprite and rarity 1.
		pos.y = _minDepth - Random.Range(0f, fishingArea);

		float rot = 0f;

		switch (spriteOrientation)
		{
			case Orientations.Left:
				{
					rot = 90f;
					break;
				}
			case Orientations.Right:
				{
					rot = -90f;
					break;
				}
			case Orientations.Inverted:
				{
					rot = 180f;

					break;
				}
		}

		Fish fish = Instantiate(fishPrefab, pos, Quaternion.Euler(0f, 0f, rot)).GetComponent<Fish>();

		float individualSpeed = Random.Range(minSpeed, maxSpeed);
		fish.Initialize(scale, colliderScale, sprite, reward, individualSpeed, animation, 1, spriteOrientation == Orientations.Left || spriteOrientation == Orientations.Right);

		fishList.Add(fish);
	}

	public void ResetGroup(bool spawnFishes = true)
	{
		for (int i = 0; i < fishList.Count; i++)
		{
			// Hooked fish stay in the scene for their own catch sequence, but the list is still
			// cleared, so the group stops tracking them.
			if (!fishList[i].Hooked)
				Destroy(fishList[i].gameObject);
		}
		fishList.Clear();

		if (spawnFishes)
			SpawnFishes();

	}
}
