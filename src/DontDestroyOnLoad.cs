/*
 * Keeps its game object alive across scene loads from Awake onward.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{

	}

	void Update()
	{

	}
}
