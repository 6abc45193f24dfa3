/*
 * Acts as a category tab in the decoration popup: a click plays the button sound, switches the
 * popup's category and lights the tab, while Deactivate dims it to 40% alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class DecorationCategoryItem : MonoBehaviour {

	public DecorationCategory Category;
	public CanvasGroup Group;
	public GameObject Glow;
	public DecorationPopup Parent;

	public void Category_Click()
	{
		SoundManager.instance.PlayButtonSound();
		Parent.SetCategory(Category);
		Activate();
	}

	public void Activate()
	{
		Glow.SetActive(true);
		Group.alpha = 1f;
	}

	public void Deactivate()
	{
		Glow.SetActive(false);
		Group.alpha = 0.4f;
	}
}
