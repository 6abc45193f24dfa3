/*
 * Each frame, also in edit mode, copies the target's world position and sizeDelta onto this
 * RectTransform so it follows the target; with no target assigned it does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class KeepTargetPositionAndSize : MonoBehaviour
{

    [SerializeField] private RectTransform _target;
    private RectTransform _rectTransform;

    void Update()
    {
        if (_target == null)
        {
            return;
        }
        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }
        _rectTransform.position = _target.position;
        _rectTransform.sizeDelta = _target.sizeDelta;
    }
}
