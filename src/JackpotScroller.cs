/*
 * Drives thisScrollRect every frame. While isUp is true its velocity is set to (1, 1), and
 * otherwise to (-1, -1), with a console print each time.
 */
using UnityEngine;
using UnityEngine.UI;


public class JackpotScroller : MonoBehaviour
{
    public ScrollRect thisScrollRect;
    public bool isUp;
    public bool isDown;

    void Start()
    {
    
    }

    void Update()
    {
        if(isUp)
        {
            IncreaseSpeed();
        }
        else
        {
            DecreaseSpeed();
        }
    }

    void IncreaseSpeed()
    {
        print("IncreaseSpeed");
        thisScrollRect.velocity = new Vector2(1, 1);
    }

    void DecreaseSpeed()
    {
        print("DecreaseSpeed");
        thisScrollRect.velocity = new Vector2(-1, -1);
    }
}
