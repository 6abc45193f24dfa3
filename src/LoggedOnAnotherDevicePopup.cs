/// <summary>
/// Shows a duplicate-login notice with a countdown that calls OnQuit when it ends. OnEnable resets
/// the remaining time and both texts. Update counts down in unscaled time and rewrites the label
/// only when the whole-second value drops. IOSPause opens iOSConnectPopup and hides this popup
/// instead of quitting.
/// </summary>
public class LoggedOnAnotherDevicePopup : Popup
{
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Text contentText;

	[UnityEngine.SerializeField]
	private UnityEngine.UI.Text _waitTimeText;

	private float _remainWaitTimeSec;

	private int _storedWaitTimeSec;

	[UnityEngine.SerializeField]
	private float _waitTimeSec = 5f;

	public override void Show ()
	{
		base.Show ();
	}

	private void OnEnable ()
	{
		// Without a countdown label, the timer is never set and the popup never quits on its own.
		if (this._waitTimeText != null) {
			this._remainWaitTimeSec = this._waitTimeSec;
			this._storedWaitTimeSec = (int)this._waitTimeSec;
			this._waitTimeText.text = this.CreateMessage ();
			this.contentText.text = StringDataManager.GetString ("NOTIFICATION", "DUPLICATE_LOGIN");
		}
	}

	private void Update ()
	{
		if (this._waitTimeText != null) {
			// With 5 seconds, at 4.7 left the label goes from 5 to 4, and below 1 it shows 0. At
			// or below zero OnQuit runs, and the outer check then stops any further call.
			if (0f < this._remainWaitTimeSec) {
				this._remainWaitTimeSec -= UnityEngine.Time.unscaledDeltaTime;
				if (0f < this._remainWaitTimeSec) {
					int wholeSeconds = (int)this._remainWaitTimeSec;
					if (wholeSeconds < this._storedWaitTimeSec) {
						this._storedWaitTimeSec = wholeSeconds;
						this._waitTimeText.text = this.CreateMessage ();
					}
				} else {
					this.OnQuit ();
				}
			}
		}
	}

	public void OnQuit ()
	{
		TapjoyIntegration.Quit ();
	}

	public void IOSPause ()
	{
		PopupManager.Instance.ShowPopup ("iOSConnectPopup");
		this.Hide ();
	}

	private string CreateMessage ()
	{
		return string.Format (StringDataManager.GetString ("NOTIFICATION", "TIME_LEFT"), this._storedWaitTimeSec);
	}
}
