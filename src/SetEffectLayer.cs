/*
 * Moves the renderer of this object's particle system to the "particle" sorting layer when it
 * starts.
 */
using UnityEngine;

public class SetEffectLayer : MonoBehaviour
{
    void Start()
    {
        var Lightview = GetComponent<ParticleSystem>();
        Lightview.GetComponent<Renderer>().sortingLayerName = "particle";
    }

    void Update()
    {

    }
}
