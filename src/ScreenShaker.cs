using System.Collections;
using UnityEngine;

public class ScreenShaker : MonoBehaviour
{
	public static ScreenShaker instance;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Moves this object by random offsets of up to strength for duration seconds, shrinking
	/// them to none when fade is set, then puts it back.
	/// </summary>
	public void Shake(float duration, float strength, bool fade)
	{
		StartCoroutine(ShakeRoutine(duration, strength, fade));
	}

	private IEnumerator ShakeRoutine(float duration, float strength, bool fade)
	{
		Vector3 start = transform.localPosition;
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			float s = fade ? strength * (1 - t / duration) : strength;
			transform.localPosition = start + new Vector3(Random.Range(-s, s), Random.Range(-s, s), 0);
			yield return null;
		}
		transform.localPosition = start;
	}
}
