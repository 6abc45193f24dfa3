/*
 * Keeps the attached object alive across scene loads from Start onward.
 */
using UnityEngine;

public class SelfDontDestroyOnLoad : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
