/*
 * Pins the object's horizontal position to zero every frame, keeping whatever y and z other code
 * gives it.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	private Transform transform;

	protected void Awake()
	{
		GetComponents();
		Initialize();
	}

	private void GetComponents()
	{
		transform = GetComponent<Transform>();
	}

	private void Initialize()
	{
	}

	protected void Start()
	{
		HookEvents();
	}

	private void HookEvents()
	{
	}

	protected void Update()
	{
		Vector3 temp = transform.position;

		temp.x = 0;

		transform.position = temp;
	}
}
