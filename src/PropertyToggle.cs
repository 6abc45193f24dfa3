using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One property the player owns, as a choice in SendGiftPopup's toggle group. The Toggle is on the
/// same object, so the group's active toggle leads back to this component and its embbedID.
/// </summary>
public class PropertyToggle : MonoBehaviour
{
	public Image propertyImage;
	public Text propertyName;

	public int embbedID;

	public Toggle toggleObject
	{
		get { return GetComponent<Toggle>(); }
	}

	public void Setup(int propertyID, ToggleGroup group)
	{
		embbedID = propertyID;
		toggleObject.group = group;
		propertyImage.sprite = Resources.Load<Sprite>("Images/Property Icons/prop" + PropertyDataManager.Data[propertyID].ImageCode);
		propertyName.text = StringDataManager.GetString("PROPERTY", "PROP" + propertyID + "_NAME");
	}
}
