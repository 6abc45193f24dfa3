using DG.Tweening;
using UnityEngine;

public class AniTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Tweens from the current scale to 2 on every axis over one second, starting in Start.
        transform.DOScale(2f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
