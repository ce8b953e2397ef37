using UnityEngine;
using DG.Tweening;

/// <summary>
/// Demo of two ways to build the same relative, endlessly looping tween.
/// </summary>
public class Basics : MonoBehaviour
{
	public Transform cubeA, cubeB;

	void Start()
	{
		// Recycling off, safe mode on and only errors logged. This must run before any tween is
		// created.
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		
		// Options can be set as functions
		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetLoops(-1, LoopType.Yoyo).SetRelative();

		// You can also access the Tweener directly
		var tweener = DOTween.To(
							() => cubeB.position,
							x => cubeB.position = x,
							new Vector3(-2, 2, 0),
							1)
						.SetLoops(-1, LoopType.Yoyo)
						.SetRelative();
	}
}
