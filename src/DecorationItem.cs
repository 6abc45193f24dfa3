/*
 * Represents one decoration entry: Initialize fills its image, localized name and price from the
 * data row for its ID, and a click selects it in the decoration popup, then records and saves it
 * as the recent item.
 */
using UnityEngine;
using UnityEngine.UI;

public class DecorationItem : MonoBehaviour {

	public int ID;
	public Image ItemImage;
	public Text ItemName;
	public Text ItemPrice;

	public void Initialize(int ID)
	{
		this.ID = ID;

		// The File value serves as both folder and file prefix; e.g. File "lamp" with aFrame 0
		// gives Images/Decoration/lamp/lamp_0.
		ItemImage.sprite = Resources.Load<Sprite>
			("Images/Decoration/" + 
			DecorationDataManager.Data[ID].File + "/" +
			DecorationDataManager.Data[ID].File + "_" + 
			DecorationDataManager.Data[ID].aFrame);

		ItemName.text = StringDataManager.GetString("DECORATION", ID.ToString().ToUpper());
		ItemPrice.text = DecorationDataManager.Data[ID].Price.ToString();
	}

	public void Item_Click()
	{
		SoundManager.instance.PlayButtonSound();

		DecorationPopup popup = PopupManager.Instance.GetPopup("DecorationPopup", false) as DecorationPopup;
		popup.SelectItem(ID);

		// Saving right after the update keeps the recent item stored even if the session ends.
		TemporaryDataManager.Instance.UpdateRecentDecorationItem(ID);
		TemporaryDataManager.Instance.SaveToPlayerPref();
	}
}
