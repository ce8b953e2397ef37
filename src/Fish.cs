/*
 * Drives one swimming fish. A spawner calls Initialize once, after Awake has cached the
 * components. FixedUpdate then moves the fish sideways with its Rigidbody2D, puts it to sleep
 * while it is out of the camera's vertical range, and applies the border behaviour at the camera's
 * horizontal edges. Hook stops free swimming, hangs the fish from the player's body by a hinge
 * joint and spawns the floating score. Caught must come after Hook, because it reads the player
 * body that Hook stores; it then throws, shrinks and destroys the fish. The optional rarity marker
 * under rarityParent is kept on the sprite centre the whole time.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class Fish : MonoBehaviour
{
	public enum BordersBehaviour
	{
		TurnAround = 0,
		KeepMoving = 1,
		Random = 2
	}

	[SerializeField, Header("Values")]
	float caughtForce;
	[SerializeField]
	private float caughtDeltaAngle;
	[SerializeField]
	private BordersBehaviour edgeTouch;

	[SerializeField, Header("Objects")]
	private GameObject scoreIncrementPrefab;
	[SerializeField]
	private Transform rarityParent;

	// internal
	float speed;
	/// <summary>
	/// Either 1 (moving right) or -1; Flip negates it and FixedUpdate multiplies speed by it.
	/// </summary>
	int direction;
	Rigidbody2D playerRigidbody;
	Transform transform;
	Rigidbody2D rigidbody;
	CircleCollider2D collider;
	[SerializeField]
	SpriteRenderer spriteRenderer;
	[SerializeField]
	Animator anim;
	HingeJoint2D joint;

	/// <summary>
	/// Horizontal half-width of the collider in world units, and the root's x distance from the
	/// collider centre; FixedUpdate uses both to place the fish just inside or just outside a
	/// border.
	/// </summary>
	float colliderTrueRadius;
	float colliderTrueOffset;
	bool isSideways;
	/// <summary>
	/// Offset from the sprite's pivot to its rect centre in world units. For example, a 100×50
	/// pixel sprite with its pivot at the bottom-left and 100 pixels per unit gives (-0.5, -0.25),
	/// which as the child's local position centres the image on the root.
	/// </summary>
	Vector2 centeredPos;

    public string[] RarityLabels = new string[] { "Rare!", "Epic!" };

	// Properties
	public bool Hooked { get; private set; }
	public int Reward { get; private set; }
	public int Rarity { get; private set; }
	public Sprite FishSprite
	{
		get
		{
			if (!spriteRenderer)
				return null;
			return spriteRenderer.sprite;
		}
	}

	protected void Awake()
	{
		GetComponents();
	}

	void GetComponents()
	{
		transform = GetComponent<Transform>();
		rigidbody = GetComponent<Rigidbody2D>();

		if (!spriteRenderer)
			spriteRenderer = GetComponent<SpriteRenderer>();

		joint = GetComponent<HingeJoint2D>();

		if (!anim)
			anim = GetComponent<Animator>();

		// Kept off until Initialize assigns a controller and starts it after a random delay.
		if (anim)
			anim.enabled = false;
	}

	public void Initialize(float scaleValue, float colliderScaleValue, Sprite spriteValue, int rewardValue, float speedValue, RuntimeAnimatorController animValue = null, int rarityLevel = 0, bool sideways = false)
	{
		isSideways = sideways;

		transform.localScale = Vector3.one * scaleValue;

		spriteRenderer.sprite = spriteValue;
		collider = spriteRenderer.gameObject.AddComponent<CircleCollider2D>();
		centeredPos = (spriteValue.pivot - (spriteValue.rect.size / 2)) / spriteValue.pixelsPerUnit;

		if (spriteRenderer.transform != transform)
		{
			spriteRenderer.transform.localPosition = centeredPos;
		}

		collider.radius *= colliderScaleValue;

		Rarity = rarityLevel;
		// Higher-reward fish draw above lower-reward ones until Hook gives them a negative order.
		spriteRenderer.sortingOrder = rewardValue;

		if (animValue && anim)
		{
			anim.runtimeAnimatorController = animValue;
			StartCoroutine(StartAnimationWithDelay());
		}

		// Child rarityLevel-1 is the marker for that level, so the count check keeps the index in
		// range; e.g. level 2 needs at least two children and uses child 1.
		if (rarityParent.childCount >= rarityLevel && rarityLevel > 0)
		{
			rarityParent.GetChild(rarityLevel - 1).position = spriteRenderer.bounds.center;
			rarityParent.GetChild(rarityLevel - 1).gameObject.SetActive(rarityLevel > 0);
		}

		Reward = rewardValue;
		speed = speedValue;

		direction = 1;
		colliderTrueRadius = collider.bounds.max.x - collider.bounds.center.x;
		colliderTrueOffset = transform.position.x - collider.bounds.center.x;

		if (Random.value > 0.5f)
		{
			Flip();
		}

		if (edgeTouch == BordersBehaviour.Random)
		{
			// Flooring Random.value × 2 gives 0 or 1 for values below 1, so a Random setting is
			// replaced once by TurnAround or KeepMoving.
			edgeTouch = (BordersBehaviour)Mathf.FloorToInt(Random.value * 2);
		}
	}

	protected void Start()
	{
		HookEvents();
	}

	System.Collections.IEnumerator StartAnimationWithDelay()
	{
		yield return new WaitForSeconds(Random.Range(0f, 0.3f));
		anim.enabled = true;
	}

	void Flip()
	{
		direction *= -1;

		if (!isSideways)
		{
			spriteRenderer.flipX = !spriteRenderer.flipX;
			// The collider offset and the child's position are mirrored along with the sprite so
			// the hit area follows the image.
			collider.offset = new Vector2(collider.offset.x * -1, collider.offset.y);

			if (spriteRenderer.transform != transform)
			{
				spriteRenderer.transform.localPosition = new Vector2(centeredPos.x * Mathf.Sign(direction), centeredPos.y);
			}
		}
		else
		{
			spriteRenderer.flipY = !spriteRenderer.flipY;
			collider.offset = new Vector2(collider.offset.x, collider.offset.y * -1);

			if (spriteRenderer.transform != transform)
			{
				spriteRenderer.transform.localPosition = new Vector2(centeredPos.x, centeredPos.y * Mathf.Sign(direction));
			}
		}

		if (rarityParent.childCount >= Rarity && Rarity > 0)
		{
			rarityParent.GetChild(Rarity - 1).position = spriteRenderer.bounds.center;
		}
	}

	void HookEvents()
	{

    }

	protected void Update()
	{

	}

	protected void FixedUpdate()
	{
		if (Hooked)
			return;

		// While the fish lies wholly above or below the camera's vertical extent, its body sleeps
		// and it does not move.
		if (transform.position.y - colliderTrueRadius > GameManager.Instance.CameraExtentY.y || transform.position.y + colliderTrueRadius < GameManager.Instance.CameraExtentY.x)
		{
			if (!rigidbody.IsSleeping())
				rigidbody.Sleep();

			return;
		}
		else
		{
			if (rigidbody.IsSleeping())
				rigidbody.WakeUp();
		}

		// For example, speed 2 with a 0.02 s fixed step moves the fish 0.04 units per step in its
		// facing direction.
		Vector2 newPosition = rigidbody.position + Vector2.right * speed * direction * Time.fixedDeltaTime;

		float extentX = GameManager.Instance.CameraExtentX;
		// Recomputed every step because Flip moves the collider offset.
		colliderTrueRadius = collider.bounds.max.x - collider.bounds.center.x;
		colliderTrueOffset = transform.position.x - collider.bounds.center.x;

		if (collider.bounds.min.x < -extentX || collider.bounds.max.x > extentX)
		{
			if (edgeTouch == BordersBehaviour.TurnAround)
			{
				Flip();

				// Flips the fish and places it just inside the edge it touched: with extent 5,
				// radius 0.5 and offset 0, a fish at x 4.8 goes to (-5 + 0.525) × -1 = 4.475.
				newPosition.x = (-extentX + (colliderTrueRadius * 1.05f) + colliderTrueOffset) * Mathf.Sign(-transform.position.x);
			}
			else if (collider.bounds.max.x < -extentX || collider.bounds.min.x > extentX)
			{
				// KeepMoving: only once the collider has fully left does the fish reappear on the
				// opposite side. At x 5.6 with the same values it goes to -5.475, and the 0.95
				// factor leaves its edge 0.025 inside the border, so the fully-out test does not
				// fire again.
				newPosition.x = (extentX + (colliderTrueRadius * 0.95f) - colliderTrueOffset) * Mathf.Sign(-transform.position.x);
			}
		}

		rigidbody.MovePosition(newPosition);
	}

	void LateUpdate()
	{
		// Runs after physics and animation so the marker sits on the sprite's current centre.
		if (rarityParent.childCount >= Rarity && Rarity > 0)
			rarityParent.GetChild(Rarity - 1).position = spriteRenderer.bounds.center;
	}

	public void Hook(Vector3 playerPosition, Rigidbody2D playerRigidbodyValue)
	{
		// Setting Hooked stops FixedUpdate from moving the fish.
		Hooked = true;

		SpawnScore();
		playerRigidbody = playerRigidbodyValue;
		if (anim)
			anim.enabled = false;

		// Facing right restores the unflipped collider offset and sprite position before the angle
		// and the anchor are derived from them.
		if (direction == -1)
		{
			Flip();
		}

		// e.g. scale 1.2 gives order -12, so larger hooked fish draw further back.
		spriteRenderer.sortingOrder = - (int)(transform.localScale.x * 10);

		if (rarityParent.childCount >= Rarity && Rarity > 0)
			rarityParent.GetChild(Rarity - 1).gameObject.SetActive(false);

		if (spriteRenderer.transform != transform)
		{
			spriteRenderer.transform.parent.localPosition = Vector3.zero;
			spriteRenderer.transform.parent.localRotation = Quaternion.identity;
			// Places the root so that the sprite child lands on playerPosition.
			transform.position = playerPosition - transform.TransformDirection(spriteRenderer.transform.localPosition);
		}
		else
		{
			transform.position = playerPosition;
		}

		// Rotates about z by the unsigned angle (0 to 180 degrees) between the collider offset and
		// straight down.
		transform.eulerAngles = Vector3.forward * Vector2.Angle(collider.offset.normalized, Vector2.down);

		rigidbody.gravityScale = 1f;
		// With gravity on and the hinge tied to the player's body at the sprite's position, the
		// fish hangs from the player.
		joint.connectedBody = playerRigidbody;

		if (spriteRenderer.transform != transform)
		{
			joint.anchor = spriteRenderer.transform.localPosition;
		}
		joint.enabled = true;
	}

	public void Caught(float recapTime)
	{
		// Needs Hook first for playerRigidbody. Releasing the joint lets the impulse throw the
		// fish along its right axis, aimed within caughtDeltaAngle of straight up, while it spins
		// at 360 to 720 degrees per second.
		joint.enabled = false;
		transform.eulerAngles = Vector3.forward * Random.Range(90 - caughtDeltaAngle, 90 + caughtDeltaAngle);
		rigidbody.position = playerRigidbody.position;
		rigidbody.velocity = Vector2.zero;
		rigidbody.AddForce(transform.right * caughtForce, ForceMode2D.Impulse);
		rigidbody.angularVelocity = Random.Range(360f, 720f);

		Sequence seq = DOTween.Sequence();

		// After one second the fish shrinks to nothing over one second, then it is destroyed
		// recapTime + 1 seconds later.
		seq.AppendInterval(1f);
		seq.AppendCallback(() =>
		{
			transform.DOScale(Vector3.zero, 1f).OnComplete(() =>
			{
				Destroy(gameObject, recapTime + 1);
			});
		});
	}

	public void SpawnScore()
	{
		RectTransform rectTransform = Instantiate(scoreIncrementPrefab).GetComponent<RectTransform>(); 

		rectTransform.anchoredPosition = transform.position;
        if (Rarity > 0)
        {
			rectTransform.GetComponent<ScoreIncrementEffect>().RarityEffects(Rarity);
            // The label index clamps to the last entry: rarity 1 uses the first label, rarity 2
            // and above the last.
            rectTransform.GetComponent<TextMeshPro>().text = "+$" + Reward + "\n" + RarityLabels[Mathf.Min(RarityLabels.Length - 1, Rarity - 1)];

			if (rarityParent.childCount >= Rarity && rarityParent.GetChild(Rarity - 1).GetComponentInChildren<ParticleSystem>())
			{
				rarityParent.GetChild(Rarity - 1).GetComponentInChildren<ParticleSystem>().Play();
				// Detaching the marker's first child after starting its particles takes that
				// object out of the fish's hierarchy, so it is not scaled or destroyed with the
				// fish.
				rarityParent.GetChild(Rarity - 1).GetChild(0).SetParent(null);
			}
		}
        else
        {
			rectTransform.GetComponent<TextMeshPro>().text = "+$" + Reward;
		}
	}
}
