/*
 * Toggles the arrange panel's middle and back hands through an animator. _lastDir flips between -1
 * and 1 on each Switch, choosing the "up" or "down" trigger. Each switch raises the sorting order
 * of every canvas under the given card root by one and tells the arrange card to swap groups.
 * After an odd number of switches, OnEnable restores the original positions, hand names and
 * animator pose.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchRow : MonoBehaviour {

	private Animator _animator;
	private Transform _cardRoot;
	[SerializeField]
	private Text[] _fisrtHandName, _secondHandName;
	[SerializeField]
	private Transform _middleHand, _backHand;

	private int _lastDir = -1;
    private void Awake(){
		_animator = GetComponent<Animator>();
	}

	private void OnEnable() {
        // A value of 1 means the last switch went up, so the layout is still swapped when the
        // panel reopens.
        if (_lastDir == 1) {
			_lastDir *= -1;
			_backHand.SetSiblingIndex(2);
			RoomScene.Instance.roomAnimation.arrangeCard.RestartArrangeObj();
			_middleHand.transform.localPosition = new Vector3(-368, 0, 0);
			_backHand.transform.localPosition = new Vector3(-368, -220, 0);

			for (int i = 0; i < _fisrtHandName.Length; i++) {
				_fisrtHandName[i].enabled = true;
				_secondHandName[i].enabled = false;
			}
			_animator.enabled = false;
			// Rebind resets the animator to its default pose while the animator is disabled.
			_animator.Rebind();
		}
	}

	public void Switch(Transform cardRoot){
		SoundManager.instance.Play(SoundManager.Channel.SFX, "Icon Scroll_1 (2)");
		_animator.enabled = true;
		switch(_lastDir) {
			case -1:
				_animator.SetTrigger("up");
				break;
			case 1:
				_animator.SetTrigger("down");
				break;
		}
		_lastDir *= -1;
		_cardRoot = cardRoot;
		OrderLayer(1);
		RoomScene.Instance.roomAnimation.arrangeCard.SwitchGroup();
	}

	private void OrderLayer(int val){
		foreach (Canvas cnv in _cardRoot.GetComponentsInChildren<Canvas>()){
			cnv.sortingOrder += val;
		}
	}
}
