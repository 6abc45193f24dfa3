// Stand-in for the Unity engine's built-in components the game uses: animation and audio keep their
// state (what plays, the clip, the triggers) and play nothing; Canvas, CanvasGroup, Camera, colliders,
// bodies, renderers keep what the code sets.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string lastPlayed;
        public readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// The value comes from string.GetHashCode, not Unity's own hash, so it differs from
        /// Unity's.
        /// </summary>
        public static int StringToHash(string name) => name?.GetHashCode() ?? 0;
        public void Play(string stateName) => lastPlayed = stateName;
        public void Play(string stateName, int layer) => lastPlayed = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => lastPlayed = stateName;
        /// <summary>
        /// A trigger stays set until ResetTrigger or Rebind, since no state machine consumes it as
        /// Unity's does.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetTrigger(int id) => triggers.Add(id.ToString());
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void Rebind() { triggers.Clear(); lastPlayed = null; }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
    }

    /// <summary>Playing lasts until Stop (nothing advances an animation here).</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public string playing { get; private set; }
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = states.Find(x => x.name == name);
                // Unity gives null for a state it doesn't have, but here an unknown name makes a
                // new state with a clip of that name.
                if (s == null) states.Add(s = new AnimationState { name = name, clip = new AnimationClip(name) });
                return s;
            }
        }
        public bool Play() { isPlaying = true; playing = clip != null ? clip.name : null; return true; }
        public bool Play(string name) { isPlaying = true; playing = name; return true; }
        public bool Play(string name, PlayMode mode) => Play(name);
        public void Stop() { isPlaying = false; }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0; }
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        /// <summary>
        /// This stays true until Stop, even for a clip that doesn't loop, because nothing plays to
        /// an end here.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>The object's rectangle at its world position.</summary>
        public Bounds bounds
        {
            get
            {
                var rt = transform as RectTransform;
                Vector2 size = rt != null ? rt.sizeDelta : Vector2.zero;
                return new Bounds(transform.position, new Vector3(size.x, size.y, 0));
            }
        }
    }
    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody2D : Component
    {
        public float angularVelocity { get; set; }
        /// <summary>
        /// The torque is added straight to angularVelocity, where Unity applies it through the
        /// body's inertia during physics steps.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque;
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class ParticleSystem : Component { }
}
