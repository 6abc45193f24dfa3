using UnityEngine;

/// <summary>
/// Spin wheel driven by 2D physics torque. It needs a Rigidbody2D on the same object.
/// </summary>
public class DailySpin : MonoBehaviour
{
    public GameObject thePointer;
    Vector2 lastPointerPos;
    RectTransform currPointerPos;

    // Use this for initialization
    void Start()
    {
        currPointerPos = thePointer.GetComponent<RectTransform>();
        // Drag baseline. It is set here and updated after each drag call, so every drag is measured
        // from the previous pointer position.
        lastPointerPos = currPointerPos.anchoredPosition;
    }
    
    // Update is called once per frame
    void Update()
    {
       
    }
    
    public void StartTurning()
    {
        GetComponent<Rigidbody2D>().AddTorque(10000);
    }

    public void TurningByDrag()
    {
        Vector2 currPos = currPointerPos.anchoredPosition;
        // Sums the x and y offsets. For example, moving 30 right and 10 down gives 30 + (-10) = 20
        // torque.
        float theDragFunctionFinalResult = (currPos.x - lastPointerPos.x) + (currPos.y - lastPointerPos.y);
        GetComponent<Rigidbody2D>().AddTorque(theDragFunctionFinalResult);
        lastPointerPos = currPos;
    }

}
