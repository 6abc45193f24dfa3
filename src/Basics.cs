using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour {

	public Transform cubeA;
	public Transform cubeB;

	void Start () {
        
        // Recycling off, safe mode on, only errors logged.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Cube A: tween world position
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Cube B: tween world position using DOTween.To
        DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1,LoopType.Yoyo);
    }
}
