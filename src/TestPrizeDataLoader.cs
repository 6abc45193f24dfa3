using UnityEngine;

public class TestPrizeDataLoader : MonoBehaviour
{
    public KindOfPrize kindofprize = KindOfPrize.first;
    [SerializeField]
    SpinPopup spinPopup;

    // Start is called before the first frame update
    void Start()
    {
        // Tables load only when none are loaded yet, so re-entering the scene does not load them
        // twice. All three load in this order.
        if (DailySpinDataManager.Data == null || DailySpinDataManager.Data.Count == 0)
        {
            DailySpinDataManager.LoadData("PrizeList01");
            DailySpinDataManager.LoadData("PrizeList02");
            DailySpinDataManager.LoadData("PrizeList03");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
