using UnityEngine;


public class Tooltip : MonoBehaviour{

	[SerializeField] private GameObject _tooltip;
	[SerializeField] private string _dontShowAgainSaveKey;

	private bool _dontShowAgain;


	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start(){
		// if save key is not set dont show again is always false
		if (!string.IsNullOrEmpty(_dontShowAgainSaveKey)){
			// A stored 1 means the player opted out of this tooltip.
			_dontShowAgain = PlayerPrefs.GetInt(_dontShowAgainSaveKey, 0) == 1;
		}

		// dont show the popup initially
		ShowTooltip(false);
	}

	/// <summary>
	/// Shows or hides the tooltip.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void ShowTooltip(bool show){
		// Hiding is always allowed; showing is blocked once the player has opted out.
		if (_tooltip == null || (show && _dontShowAgain)){
			return;
		}
			
		_tooltip.SetActive(show);
	}

	/// <summary>
	/// Gets or sets a value indicating whether dont show the tooltip again.
	/// </summary>
	/// <value><c>true</c> if dont show again; otherwise, <c>false</c>.</value>
	public bool dontShowAgain{
		get { 
			return _dontShowAgain;
		}
		set {
			_dontShowAgain = value;

			// save value
			if (!string.IsNullOrEmpty(_dontShowAgainSaveKey)){
				PlayerPrefs.SetInt(_dontShowAgainSaveKey, _dontShowAgain ? 1 : 0);
			}

			// show or hide tooltip based on the current value of _dontShowAgain
			ShowTooltip(!_dontShowAgain);
		}
	}
}
