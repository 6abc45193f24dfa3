/*
 * Caches the states of this object's Animation component at Start and plays them one at a time in
 * that order: PlayFirstAnimation starts at index 0, PlayNextAnimation steps forward and halts at
 * the last clip, and StopAnimation rewinds every state. The play methods read only the cached
 * list, so they do nothing useful before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultAnimationObject : MonoBehaviour
{
    public int currentPlayingIndex;
    public List<AnimationState> states = new List<AnimationState>(); 

    void Start()
    {
        if (GetComponent<Animation>() != null)
        {
            foreach (AnimationState state in GetComponent<Animation>())
            {
                states.Add(state);
            }
        }
    }

    void Update()
    {
    }

    public void PlayFirstAnimation()
    {
        currentPlayingIndex = 0;
        // The index resets to 0 even when a clip is already playing, and in that case nothing new
        // starts.
        if (states.Count > 0 && !gameObject.GetComponent<Animation>().isPlaying)
        {
            states[currentPlayingIndex].time = 0;
            gameObject.GetComponent<Animation>().Play(states[currentPlayingIndex].name, PlayMode.StopAll);        
        }
    }

    public void PlayNextAnimation()
    {
        // Does nothing once the last clip in the list is reached.
        if (states.Count > 1 && currentPlayingIndex < states.Count - 1)
        {
            currentPlayingIndex++;
            states[currentPlayingIndex].time = 0;
            gameObject.GetComponent<Animation>().Play(states[currentPlayingIndex].name, PlayMode.StopAll);
        }
    }

    public void StopAnimation()
    {
        if (states.Count > 0)
        {
            gameObject.GetComponent<Animation>().clip = states[0].clip;
            gameObject.GetComponent<Animation>().Rewind();
            gameObject.GetComponent<Animation>().Stop();
            foreach (AnimationState state in states)
            {
                state.time = 0;
                gameObject.GetComponent<Animation>().Rewind();
            }
        }
    }
}
