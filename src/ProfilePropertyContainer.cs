/*
 * Holds one swipeable page of profile property items and turns a horizontal drag on it into a page
 * change. AddNewProperty instantiates an item prefab under this object, and Clear destroys every
 * child. OnBeginDrag records the pointer's x. OnEndDrag compares the release x with it, finds this
 * container's index in the owning grid, slides that grid's panel by one 480-unit page and updates
 * its page indicator. The shared GlobalVariables.isMoving flag blocks new page moves for half a
 * second, which is the length of the slide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProfilePropertyContainer : MonoBehaviour
{
    /// <summary>
    /// Pointer x at the start of the drag. OnEndDrag compares the release x with this value.
    /// </summary>
    public float x;

    public void AddNewProperty(int id, int propertyNumber, bool isFriend)
    {
        GameObject newItem = (GameObject)Instantiate(Resources.Load("Prefabs/ProfilePropertyItem"));
        // Parented before the scale is reset, because SetParent keeps world scale by default and
        // could leave the item scaled by the parent.
        newItem.transform.SetParent(transform);
        newItem.transform.localScale = new Vector3(1, 1, 1);
        ProfilePropertyItem propertyItem = newItem.GetComponent<ProfilePropertyItem>();
        propertyItem.Initialize(id, propertyNumber, isFriend);
    }

    public void OnBeginDrag()
    {
        x = Input.mousePosition.x;
    }

    void MoveFinish()
    {
        GlobalVariables.isMoving = false;
    }

    public void OnEndDrag()
    {
        // The flag is global, so a swipe on any container is ignored while a 0.5 s page move is
        // running. MoveFinish clears the flag after the same time as the tween.
        if (GlobalVariables.isMoving) return;
        GlobalVariables.isMoving = true;
        Invoke("MoveFinish", .5f);

        if (SceneManager.CurrentScene.GetType() == typeof(ProfileScene))
        {
            ProfileScene tempScene = SceneManager.CurrentScene as ProfileScene;

            // Stays 0 if this container is not found in the grid, so it then behaves like the
            // first page.
            int selfIndex = 0;
            for (int t = 0; t < tempScene.PropertyGrid.Count; t++)
            {
                if (tempScene.PropertyGrid[t] == this)
                {
                    selfIndex = t;
                    break;
                }
            }

            // Releasing to the right of the start point shifts the panel right by one page to show
            // the previous container. For example, a drag on page 2 slides by +480 and highlights
            // indicator 1.
            if (Input.mousePosition.x > x)
            {
                if (selfIndex != 0)
                {
                    tempScene.PropertyPanel.DOAnchorPos(tempScene.PropertyPanel.anchoredPosition + new Vector2(480, 0), .5f);
                    tempScene.ResetPageIndicator(selfIndex - 1);
                }
            }
            else
            {
                // The last page is taken from PropertyGridCount, and a left drag there does
                // nothing.
                if (selfIndex != tempScene.PropertyGridCount - 1)
                {
                    tempScene.PropertyPanel.DOAnchorPos(tempScene.PropertyPanel.anchoredPosition + new Vector2(-480, 0), .5f);
                    tempScene.ResetPageIndicator(selfIndex + 1);
                }
            }
        }
        else
        {
            // Outside the profile scene the grid belongs to the player profile popup, and the same
            // index search and slide run against it.
            PlayerProfilePopup tempPopup = PopupManager.Instance.GetPopup("PlayerProfilePopup", false) as PlayerProfilePopup;

            int selfIndex = 0;
            for (int t = 0; t < tempPopup.PropertyGrid.Count; t++)
            {
                if (tempPopup.PropertyGrid[t] == this)
                {
                    selfIndex = t;
                    break;
                }
            }

            if (Input.mousePosition.x > x)
            {
                if (selfIndex != 0)
                {
                    tempPopup.PropertyPanel.DOAnchorPos(tempPopup.PropertyPanel.anchoredPosition + new Vector2(480, 0), .5f);
                    tempPopup.ResetPageIndicator(selfIndex - 1);
                }
            }
            else
            {
                if (selfIndex != tempPopup.PropertyGridCount - 1)
                {
                    tempPopup.PropertyPanel.DOAnchorPos(tempPopup.PropertyPanel.anchoredPosition + new Vector2(-480, 0), .5f);
                    tempPopup.ResetPageIndicator(selfIndex + 1);
                }
            }
        }
    }

    public void Clear()
    {
        // Destroy is deferred to the end of the frame, so the children still count toward
        // childCount until then.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
