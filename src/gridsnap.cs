/*
 * Snaps a horizontal grid inside a ScrollRect to whole cells and enlarges the centered cell.
 * touchUp picks a cell-aligned target, and Update eases toward it while the horizontal speed stays
 * under 800, recomputing the target during a faster fling. touchDown halts the easing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Controls ScrollView snapping logic
/// </summary>
public class gridsnap : MonoBehaviour
{
    GridLayoutGroup grid; //Grid Component
    RectTransform rect; //Grid Rect Transform
    ScrollRect scrollRect;//ScrollRect Component

    Vector2 targetPos;//target position

    bool done;
    float t;

    // Start is called before the first frame update
    void Start()
    {
        grid        = GetComponent<GridLayoutGroup>();
        rect        = GetComponent<RectTransform>();
        scrollRect  = GetComponent<ScrollRect>();

        // The width covers all cells, two extra cells and the gaps: 5 children, cell 100 and
        // spacing 10 give 740.
        rect.sizeDelta = new Vector2(transform.childCount * grid.cellSize.x + 2 * grid.cellSize.x + (transform.childCount - 1) * grid.spacing.x, rect.sizeDelta.y);
    }

    // Update is called once per frame
    public void Update()
    {
        // Frame-rate scaled easing factor clamped to 1; at 60 fps it is 0.25.
        t = Time.deltaTime * 15;
        if(t > 1)
        {
            t = 1;
        }
        if(Mathf.Abs(scrollRect.velocity.x) > 800 && !done)
        {
            touchUp();
        }
        if(!done)
        {
            if(Mathf.Abs(scrollRect.velocity.x) < 800)
            {
                rect.localPosition =  Vector2.Lerp(rect.localPosition, targetPos, t);
                if(Vector3.Distance(rect.localPosition, targetPos) < 0.001f)
                {
                    rect.localPosition = targetPos;
                    done = true;
                }
            }
        }
        // The child whose x exactly equals the negated, rounded scroll offset eases to 1.5 scale,
        // and all others ease back to 1.
        Vector2 centeredPos = new Vector2(Mathf.Round(rect.localPosition.x / (grid.cellSize.x + grid.spacing.x)) * (grid.cellSize.x + grid.spacing.x) * -1, 0);
        for(int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if(child.localPosition.x == centeredPos.x)
            {
                child.localScale = Vector3.Lerp(child.localScale, new Vector3(1.5f, 1.5f, 1), t);
            }
            else
            {
                child.localScale = Vector3.Lerp(child.localScale, new Vector3(1, 1, 1), t);
            }
        }
    }

    public void touchDown()
    {
        done = true;
    }

    public void touchUp()
    {
        float pos = Mathf.Round(rect.localPosition.x / (grid.cellSize.x + grid.spacing.x)) * (grid.cellSize.x + grid.spacing.x);
        // Clamped to half the span of the other children: with a step of 110 and 5 children, x =
        // -400 rounds to -440 and is clamped to -220.
        pos = Mathf.Sign(pos) * Mathf.Min(Mathf.Abs(pos), (transform.childCount - 1) * (grid.cellSize.x + grid.spacing.x) / 2);
        targetPos = new Vector2(pos, 0);
        done = false;
    }
}
