using UnityEngine;

/// <summary>
/// Keeps this object at the followed object's x and y every frame, with z forced to 0.
/// </summary>
public class FollowPanel : MonoBehaviour
{
    public Transform FollowedObject;

    // Update is called once per frame
    void Update()
    {
        // FollowedObject must be assigned, or every Update throws.
        transform.position = new Vector3(FollowedObject.transform.position.x,
                FollowedObject.position.y, 0);
    }
}
