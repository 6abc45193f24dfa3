/*
 * Carries the prize that SpinIndicator reads when this handle's collider leaves it.
 */
using UnityEngine;

public class SpinHandleObject : MonoBehaviour
{
    public SpinPrizeObject prizeObject;

    void Start()
    {
    }

    void Update()
    {
    }
}
