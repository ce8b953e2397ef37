/*
 * Draws the fishing line with a LineRenderer from attachPoint down to the water level at waterY.
 * Start builds at least two evenly spaced points. Each LateUpdate either keeps the hidden line
 * straight or, while the attach point is below waterY, lets the lower points trail behind
 * sideways.
 */
using UnityEngine;
using DG.Tweening;

public class FishingLineController : MonoBehaviour
{
	[SerializeField]
	private float waterY;
	[SerializeField]
	private Transform attachPoint;

	public int TotalPoints;
	public float TopLerpValue;

	private LineRenderer lineRenderer;

	private Vector3[] linePoints;

	protected void Awake()
	{
		GetComponents();
		Initialize();
	}

	void GetComponents()
	{
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.enabled = false;
	}

	void Initialize()
	{
		
	}

	protected void Start()
	{
		HookEvents();

		// At least two points, so the lerp divisor Length-1 is never zero.
		linePoints = new Vector3[Mathf.Max(TotalPoints, 2)];

		for (int i = 0; i < linePoints.Length; i++)
		{
			linePoints[i] = Vector3.Lerp(new Vector3(attachPoint.position.x, attachPoint.position.y, 0f), new Vector3(attachPoint.position.x, waterY, 0f), i / (float)(linePoints.Length - 1));
		}

		lineRenderer.positionCount = linePoints.Length;
		lineRenderer.SetPositions(linePoints);
	}

	void HookEvents()
	{
		
	}

	protected void Update()
	{
		
	}

	protected void LateUpdate()
	{
		// Shown only while the attach point is below waterY.
		lineRenderer.enabled = attachPoint.position.y < waterY;

		if (!lineRenderer.enabled)
		{
			for (int i = 0; i < linePoints.Length; i++)
			{
				linePoints[i].x = attachPoint.position.x;
				// The hidden line is kept straight under the attach point, so it starts straight
				// when shown.
				linePoints[i].y = Mathf.Lerp(attachPoint.position.y, waterY, i / (float)(linePoints.Length - 1));
			}

			lineRenderer.positionCount = linePoints.Length;
			lineRenderer.SetPositions(linePoints);

			return;
		}

		for (int i = 0; i < linePoints.Length; i++)
		{
			// Point 0 snaps to the attach x and later points follow more slowly, the last by
			// TopLerpValue × deltaTime per frame: with 5 points, TopLerpValue 2 and deltaTime
			// 0.02, point 2 gets a factor of Lerp(1, 0.04, 0.5) = 0.52.
			linePoints[i].x = Mathf.Lerp(linePoints[i].x, attachPoint.position.x, Mathf.Lerp(1f, TopLerpValue * Time.deltaTime, i / (float)(linePoints.Length - 1)));
			// Vertical spacing is even, ending at waterY or at the top of GetCameraBounds,
			// whichever is lower.
			linePoints[i].y = Mathf.Lerp(attachPoint.position.y, Mathf.Min(waterY, Dalmevan.mUtility.GetCameraBounds().max.y), i / (float)(linePoints.Length - 1));
		}

		lineRenderer.positionCount = linePoints.Length;
		lineRenderer.SetPositions(linePoints);
	}
}
