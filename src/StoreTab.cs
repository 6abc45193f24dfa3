/*
 * A store tab that switches between its lit and unlit images, colors its label from its button's
 * color block, and shows or hides its window. LightStore and OpenStore make the same changes, and
 * UnlightStore reverses them.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreTab : MonoBehaviour
{
    private void Start()
    {
    }

    public void UnlightStore()
    {
        this.lightImage.gameObject.SetActive(false);
        this.unlightImage.gameObject.SetActive(true);
        // The label takes the button's disabled color when unlit and its highlighted color when
        // lit, so tab text colors are set on the button.
        this.txtTab.color = this.thisButton.colors.disabledColor;
        this.storeWindow.SetActive(false);
    }

    public void LightStore()
    {
        this.lightImage.gameObject.SetActive(true);
        this.unlightImage.gameObject.SetActive(false);
        this.txtTab.color = this.thisButton.colors.highlightedColor;
        this.storeWindow.SetActive(true);
    }

    public void OpenStore()
    {
        this.lightImage.gameObject.SetActive(true);
        this.unlightImage.gameObject.SetActive(false);
        this.txtTab.color = this.thisButton.colors.highlightedColor;
        this.storeWindow.SetActive(true);
    }

    public void ActivateStore()
    {
    }

    public int storeID;

    public Button thisButton;

    public Image unlightImage;

    public Image lightImage;

    public Text txtTab;

    public GameObject storeWindow;

    public GameObject saleIcon;
}
