/// <summary>
/// Base for offer ribbons. Show activates the ribbon and subclasses override it to fill texts; Hide
/// deactivates it.
/// </summary>
public class RibbonBase : UnityEngine.MonoBehaviour
{
	public LimitedOfferType type;

	public virtual void Show (GetLimitedOfferInfoData data)
	{
		gameObject.SetActive (true);
	}

	public void Hide ()
	{
		gameObject.SetActive (false);
	}
}
