using UnityEngine;


public class BGMPlayer : MonoBehaviour {
	
	public AudioClip bgm;
	
	// Use this for initialization
	void Start () {
		playBGM();
	}
	
	//plays audio clips
	public void playBGM(){
		// Loops on the BGM channel, so a new clip replaces whatever that channel was playing.
		SoundManager.instance.PlayLoop(SoundManager.Channel.BGM, bgm);
	}

	//stops audio clips
	public void stopBGM(){
		SoundManager.instance.Stop(SoundManager.Channel.BGM);

	}
}
