/*
 * Moves this object each frame between myPos and target at a fixed speed: gift runs myPos to
 * target and get runs target to myPos, and the object turns itself off once it is within 0.1 units
 * of its goal.
 */
using UnityEngine;

public class RollingCoinMove : MonoBehaviour {

    public Transform myPos;
    public Transform target;

    public float speed;

    public bool isPlayGiftAni;
    public bool isPlayGetAni;
    
    
	/// <summary>
	/// The gift flag is checked first in Update, so it wins if both flags are set.
	/// </summary>
	public void PlayGiftAnimation () {

        this.transform.position = myPos.position;
        this.isPlayGiftAni = true;
    }

    public void PlyaGetAnimation()
    {
        this.transform.position = target.position;
        this.isPlayGetAni = true;
    }


		
	// Update is called once per frame
	void Update () {

        // Each frame moves at most speed × deltaTime; e.g. speed 5 at 60 frames per second is
        // about 0.083 units per frame.
        float step = speed * Time.deltaTime;

        if(isPlayGiftAni)
        {
            GiftAnimationUpdate(step);
        }
        else if(isPlayGetAni)
        {
            GetAnimationUpdate(step);
        }

        // The goal is myPos only while just the get flag is set; otherwise, even when idle, the
        // distance is measured to target, so an idle object near target also deactivates.
        float dis = Vector3.Distance(this.transform.position, (!isPlayGiftAni && isPlayGetAni) ? myPos.position : target.position);

        if( dis < 0.1f)
        {
            // Clearing both flags here lets the next Play call start cleanly.
            this.gameObject.SetActive(false);
            isPlayGiftAni = false;
            isPlayGetAni = false;
        }

	}

    void GiftAnimationUpdate(float step)
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, step);
    }

    void GetAnimationUpdate(float step)
    {
        transform.position = Vector3.MoveTowards(transform.position, myPos.position, step);
    }
}
