/*
 * Requests a 60 frames-per-second target as soon as this object wakes.
 */
using UnityEngine;

public class FPSManager : MonoBehaviour
{
	private void Awake()
	{
		Application.targetFrameRate = 60;
	}
}
