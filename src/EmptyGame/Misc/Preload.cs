/*
 * When it is the only loaded scene, it loads scene 1 in its place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EmptyGame.Misc
{
	public class Preload : MonoBehaviour
	{
		private void Awake()
		{
			if (SceneManager.sceneCount == 1)
				SceneManager.LoadScene(1);
		}
	}
}
