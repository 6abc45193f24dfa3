/*
 * Shows its object for two seconds after each enable, fading the CanvasGroup from full alpha to
 * zero over the last half second, then deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipImage : MonoBehaviour
{
    private float duration = 0f;
    public CanvasGroup group;

    private void OnEnable()
    {
        duration = 2f;
        group.alpha = 1f;
    }

    private void Update()
    {
        duration -= Time.deltaTime;

        if (duration < 0.5f)
        {
            group.alpha -= Time.deltaTime * 2f;
        }

        if (duration < 0)
        {
            duration = 0;
            gameObject.SetActive(false);
        }
    }
}
