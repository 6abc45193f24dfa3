using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour {

	public Transform target;

	void Start () {
		// Create a sequence like you would with a standard Tweener
		Sequence sequence = DOTween.Sequence();
		sequence.Append(target.DOMoveY(2, 1));
		sequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
		sequence.Append(target.DOScaleY(0.2f, 1));
		// Insert at 0 spans the whole 2-second sequence, so X movement runs alongside both
		// appended steps.
		sequence.Insert(0, target.DOMoveX(4, sequence.Duration()).SetRelative());
		// Four yoyo loops: forward, back, forward, back.
		sequence.SetLoops(4, LoopType.Yoyo);
	}
}
