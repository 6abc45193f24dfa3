using UnityEngine;

public class ResultPopup : MonoBehaviour {

    [SerializeField]
	private GameObject[] _winSeat;

	[SerializeField]
	private GameObject[] _loseSeat;

	private int winIndex;
	private int loseIndex;
	

	/// <summary>
	/// positive and negative of 2 make the index step by 2, so filled seats skip one slot. winIndex
	/// and loseIndex are fields and are reset at the start of each call.
	/// </summary>
	public void SetResultSeat(string[] pointList, int positive , int negative)
	{
		GameObject result = null;
		int winSeat = 1;
		int loseSeat = 1;
		winIndex = 0;
		loseIndex = 0;

		if( positive == 1)
		{
			winIndex= 1;
		} else if(positive == 2 )
		{
		 	winSeat = 2;
		}
		 
		if ( negative == 1)
		{
			loseIndex = 1; 
		} else if(negative == 2 ) 
		{
			loseSeat = 2;
		}

		 int index = 0;

		foreach (string item in pointList)
		{
			// A point of 0 counts as a loss. Each item must parse as an int, or int.Parse throws.
			if(  int.Parse(item) > 0 )
			{ 
				result = _winSeat[winIndex];
				winIndex += winSeat;
			}
			else
			{
				result = _loseSeat[loseIndex];
				loseIndex += loseSeat;
			}

			result.SetActive(true); 
			// Child 2 holds the name and child 4 the points. The pointList order must match the
			// Players order.
			result.transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text = RoomScene.Instance.Players[index].NameLabel.text;
			result.transform.GetChild(4).GetComponent<UnityEngine.UI.Text>().text = item;
			
			index ++;
		}	
	}

    public void ActiveResultSeat(bool toggle)
    {
        this.gameObject.SetActive(toggle);
    }
    public bool IsActive()
    {
        return this.gameObject.activeSelf;
    }
}
