using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no behaviour yet; Start and Update are empty.
/// </summary>
public class WeeklyRanking : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
