using UnityEngine;
using System.Collections.Generic;

public class CenterOnItem : MonoBehaviour {

    public RectTransform centerCollider;
	public UnityEngine.UI.ScrollRect scrollRect;
	public List<RectTransform> itemList = new List<RectTransform>();
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Finds the item nearest the centre marker on x and tweens the scroll to it over 0.5 s.
	/// </summary>
	public void OnEndDrag(){
		int centeredIndex = -1;
		float closestDistance = float.MaxValue;

		for (int i1 = 0; i1 < itemList.Count; i1++)
		{
			float distance = Mathf.Abs(centerCollider.transform.position.x - itemList[i1].transform.position.x);
			
			if (distance < closestDistance)
			{
				closestDistance = distance;
				centeredIndex = i1;
				Debug.Log(itemList[i1].name);

			}
		}
		// Index over (count - 1): with 4 items, item 2 maps to 0.667 and the last item maps to 1. A
		// list of one item or none maps to 0.
		Vector2 movePos = new Vector2(itemList.Count > 1 ? (float)centeredIndex / (float)(itemList.Count - 1) : 0f,0);
		Debug.Log(movePos);
		DG.Tweening.DOTween.To(()=>scrollRect.normalizedPosition, x=>scrollRect.normalizedPosition = x, movePos, 0.5f);
	}
	public void Tween(DG.Tweening.Core.DOGetter<float> getter, DG.Tweening.Core.DOSetter<float> setter, float endValue, float duration) {
	}
}
