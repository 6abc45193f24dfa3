/*
 * Snaps the grid's local x position to the nearest whole multiple of its cell width when a drag
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CenterOnChild : MonoBehaviour, IEndDragHandler
{
    public ScrollRect ScrollPanel;
    public GridLayoutGroup GridGroup;

    public void OnEndDrag(PointerEventData eventData)
    {
        // スクロールの停止位置に最も近い要素に移動
        float itemWidth = GridGroup.cellSize.x; // アイテムの幅
        float return_pos = GridGroup.gameObject.GetComponent<RectTransform>().localPosition.x;
        // With a cell width of 200 and x at -530, -2.65 rounds to -3, adjustment is 70, and the
        // grid moves to -600.
        int skipnumofpage = Mathf.RoundToInt(return_pos / itemWidth);
        float adjustment = return_pos - itemWidth * skipnumofpage; // 移動すべき距離

        // 移動
        GridGroup.gameObject.GetComponent<RectTransform>().localPosition = new Vector2(return_pos - adjustment, 0);
    }
}
