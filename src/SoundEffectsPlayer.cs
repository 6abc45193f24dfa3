/*
 * Plays the assigned clip once on the shared sound manager's effects channel.
 */
using UnityEngine;

public class SoundEffectsPlayer : MonoBehaviour
{
	
	public AudioClip sfx;

	//plays audio clips
	public void playSFX(){
		SoundManager.instance.Play(SoundManager.Channel.SFX, sfx);
	}

	public void playSoundEffect()
	{
		playSFX ();
	}
}
