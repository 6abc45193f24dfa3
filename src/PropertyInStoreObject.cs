/*
 * Store entry for a property: it picks a bonus badge by language and, on click, opens the property
 * popup in store mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropertyInStoreObject : MonoBehaviour 
{
	/// <summary>
	/// Hidden in the Inspector, so it is set from code.
	/// </summary>
	[HideInInspector] public int propertyId;
	public GameObject bonusObject;
	public Image propertyImg;
	public Text propertyBonus;
	public Text propertyPrice;

	public Sprite _sprBonus;
	public Sprite _sprBonus_cn;

	void Start()
	{
		if(StringDataManager.ActiveLanguages == Languages.CN)
		{
			// GetComponentInChildren also checks bonusObject itself, so the first Image found gets
			// the Chinese or the default badge.
			bonusObject.GetComponentInChildren<Image>().sprite = _sprBonus_cn;
		}
		else
		{
			bonusObject.GetComponentInChildren<Image>().sprite = _sprBonus;
		}
		
	}
	
	public void ShowPropertyPopup()
	{
		SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPropertyPopup(propertyId, PropertyPopupType.Store);
	}
}
