using UnityEngine;

/// <summary>
/// After OnFinishFinger, the Animator bool "Ani" is set every frame. This class never clears it.
/// </summary>
public class Finger : MonoBehaviour
{
    private Animator fingerAni;

    bool twoAni = false;

    // Use this for initialization
    void Start()
    {

        fingerAni = GetComponent<Animator>();

    }

    // Update is called once per frame
    void Update()
    {
        if (twoAni)
        {
            fingerAni.SetBool("Ani", true);
        }

    }

    public void OnFinishFinger()
    {
        twoAni = true;
    }
}
