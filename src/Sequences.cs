using UnityEngine;
using DG.Tweening;

/// <summary>
/// The finished sequence runs 2 seconds per pass: the move and the rotation together, then the
/// scale.
/// </summary>
public class Sequences : MonoBehaviour
{
	public Transform target;

	void Start()
	{
		Sequence mySequence = DOTween.Sequence();
		//Add a movement tween at the beginning
		mySequence.Append(target.DOMoveY(2, 1));
		//Add a rotation tween that plays together with the previous one
		mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1, RotateMode.Fast));
		//Add a scale tween when the previous one is finished
		mySequence.Append(target.DOScaleY(0.2f, 1));
		// Now insert a relative tween at the "0" second mark of the Sequence:
		mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration(true)).SetRelative());


		// Four yoyo loops go forward, back, forward, back and end at the start pose.
		mySequence.SetLoops(4, LoopType.Yoyo);
	}
}
