using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One wheel segment. Its index is the value the server result is compared against.
/// </summary>
public class SpinPrizeObject : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector. Indices must be unique across the wheel for the stop to land on the
    /// right segment.
    /// </summary>
    [SerializeField] private int _index;
    [SerializeField] private Text uiText;
    [SerializeField] private Image uiImage;


    public int index
    {
        get { return _index; }
    }
    public string text
    {
        get
        {
            return uiText.text;
        }
        set
        {
            uiText.text = value;
        }
    }

    public Image image
    {
        get
        {
            return uiImage;
        }
        set
        {
            uiImage = value;
        }
    }
    void Start()
    {
    }

    void Update()
    {
    }

}
