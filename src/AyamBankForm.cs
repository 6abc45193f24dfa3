/*
 * Plays the popup's Animator states by name, switching between the resting popup state and the
 * shake state.
 */
using UnityEngine;

public class AyamBankForm : MonoBehaviour
{
    [SerializeField]
    Animator ayamAni;

    public void  aniShakeFinish()
    {
        ayamAni.Play("AyamBankPopup", -1, float.NegativeInfinity);
    }

    public void aniBankShake()
    {
        ayamAni.Play("AyamBankShak", -1, float.NegativeInfinity);
    }
}
