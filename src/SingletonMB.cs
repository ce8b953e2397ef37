using UnityEngine;

/// <summary>
/// A behaviour with one object of its type in the scene, reached through Instance.
/// </summary>
public class SingletonMB<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (!instance)
				instance = FindObjectOfType<T>();
			return instance;
		}
	}
}
