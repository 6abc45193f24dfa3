using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The box opened in the gift box popup for a hot time reward or a mysterious box: it shows which
/// property came out of it.
/// </summary>
public class HotTimeRewardBox : MonoBehaviour
{
	public Image itemImage;
	public Text itemName;

	/// <summary>
	/// itemID is the property given; the gift type and the box id only say which box held it.
	/// </summary>
	public void SetItemImage(GiftType type, ExtraMessageIDType boxID, int itemID)
	{
		PropertyData data = PropertyDataManager.Data[itemID];
		itemImage.sprite = Resources.Load<Sprite>("Images/Property Icons/prop" + data.ImageCode);
		itemName.text = StringDataManager.GetString("PROPERTY", "PROP" + itemID + "_NAME");
	}

	public void OnCloseClick()
	{
		SoundManager.instance.PlayButtonSound();
		gameObject.SetActive(false);
	}
}
