/*
 * Background fish whose Init gives it its group's sprite and a random speed, then places it at the
 * left or right camera edge at the given height.
 */
using UnityEngine;

public class BackgroundFish : MonoBehaviour
{

	public Vector2 MinMaxSpeed;
	public Vector2 MinMaxScale;


	float speed;
	bool initialized;


	SpriteRenderer mySR;

	public void Init(FishGroup model, float depth)
	{
		mySR = GetComponent<SpriteRenderer>();
		mySR.sprite = model.sprite;
		speed = Random.Range(MinMaxSpeed.x, MinMaxSpeed.y);

		// Half the time it starts on the right, flipped, with its speed negated to point leftward.
		if (Random.value < 0.5f)
		{
			mySR.flipX = true;
			speed *= -1;
			transform.position = new Vector3(GameManager.Instance.CameraExtentX, depth, 0);
		}
		else
		{
			transform.position = new Vector3(-GameManager.Instance.CameraExtentX, depth, 0);
		}
	}

	private void Update()
	{

	}
}
