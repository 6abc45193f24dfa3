/*
 * While isPlay is set, Update spawns a firework clone at a random spot every 0.1 to 1 seconds,
 * each with one of five explosion sounds in turn.
 */
using UnityEngine;

public class ResultPopupEffect : MonoBehaviour {

    public GameObject defaultFireworks;

    /// <summary>
    /// remainTime starts at 0, so the first firework spawns on the first frame after PlayAnimation.
    /// </summary>
    private float remainTime;

    public bool isPlay;

    int count = 1;

	public void PlayAnimation () {

        isPlay = true;
    }

    public void StopAnimation()
    {
        isPlay = false;
    }
	
	// Update is called once per frame
	void Update () {
		
        if(isPlay)
        {
            remainTime -= Time.deltaTime;

            if(remainTime < 0f)
            {
                remainTime = Random.Range(0.1f, 1f);

                // count cycles 1,2,3,4,5,1, giving sounds Firework_Explode_1 to
                // Firework_Explode_5.
                SoundManager.instance.Play(SoundManager.Channel.SFX3, "Firework_Explode_" + count);
                count++;
                if (count > 5)
                    count = 1;

                GameObject newFireworks = Instantiate(defaultFireworks);
                newFireworks.transform.SetParent(this.transform);

                // Positions fall within a centred box of 70% of the screen; e.g. a 1920x1080
                // screen gives dx within ±672 and dy within ±378.
                float width = Screen.width * 0.7f;
                float height = Screen.height * 0.7f;

                float dx = Random.Range(-(width / 2f), (width / 2f));
                float dy = Random.Range(-(height / 2f), (height / 2f));

                newFireworks.transform.localPosition = new Vector3(dx, dy, 0);
                newFireworks.transform.localScale = Vector3.one;

                newFireworks.SetActive(true);
            }
        }
	}
}
