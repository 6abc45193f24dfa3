/*
 * Card view component that finds its parts by child order: child 0 is the glow toggled by
 * ToogleGlow, and child 2 holds the front image. RowIndex follows its position among siblings, and
 * Awake caches the Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardObject : MonoBehaviour
{
    public Image CardMiddle;
    public string CardName { get; set; }

    public GameObject CardBack;

    public GameObject Glow;

    public string CardCode;

    public int GroupIndex;

    public Image CardFront
    {
        // Setting copies only the sprite from the given Image onto the child at index 2, and the
        // passed Image itself is not kept.
        set { this.transform.GetChild(2).GetComponent<Image>().sprite = value.sprite; }
        get { return this.transform.GetChild(2).GetComponent<Image>(); }
    }

    public void SetCardBackImg(Sprite spr)
    {
        Debug.Log("SetCardBackImg");
        CardBack.GetComponent<Image>().sprite = spr;
    }

    public bool IsDestroyed()
    {
        try
        {
            // Unity's overloaded comparison makes a destroyed object's transform equal null, and
            // any exception while reading it also counts as destroyed.
            if (this.transform!=null)
            {
                return false;
            }
            else
            {
               
                return true;
            }
            
        }
        catch
        {
           
            return true;
        }
       
    }

    public int RowIndex
    {
        // Read live, so reordering siblings changes the result at once.
        get { return transform.GetSiblingIndex(); }
    }

    public void ToogleGlow (bool val) {
        transform.GetChild(0).gameObject.SetActive(val);
    }

    public bool isClicked;

    [HideInInspector]public Animator animator;

    private void Awake()
    {
        
        animator = GetComponent<Animator>();
    }
}
