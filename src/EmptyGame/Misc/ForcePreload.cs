/*
 * Loads scene 0 additively when no Preload exists, keeping the current scene open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EmptyGame.Misc
{
	public class ForcePreload : MonoBehaviour
	{
		private void Awake()
		{
			if (FindObjectOfType<Preload>() == null)
			{
				SceneManager.LoadScene(0, LoadSceneMode.Additive);
			}
		}
	}

}
