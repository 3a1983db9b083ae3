// Stand-in for Unity's animation, audio, rendering and navigation components (UnityEngine,
// UnityEngine.AI), which no registry serves. There is no renderer, no sound and no animation
// state machine: an Animator keeps its parameters (a trigger reads true until reset), an
// AudioSource keeps the last clip it played, and a NavMeshAgent walks straight to its
// destination, since all ground is walkable.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// Any name is accepted, and an unknown one reads as zero, where Unity warns that the
        /// parameter does not exist.
        /// </summary>
        Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetTrigger(string name) { parameters[name] = 1; }
        public void ResetTrigger(string name) { parameters[name] = 0; }
        public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
        public bool GetBool(string name) { return GetFloat(name) != 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return parameters.TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>
        /// A blank state every time, unlike Unity: normalizedTime stays 0 and IsName is always
        /// false.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        internal override void OnCloned() { parameters = new Dictionary<string, float>(parameters); }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public bool IsName(string name) { return false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1;
        public float pitch = 1;
        public float minDistance = 1;
        public float maxDistance = 500;
        // Stand-in only: the last clip this source played, and how many clips it played.
        public AudioClip lastClipPlayed;
        public int timesPlayed;

        public void PlayOneShot(AudioClip clip) { lastClipPlayed = clip; timesPlayed++; }

        public void Play() { lastClipPlayed = clip; timesPlayed++; }
        public void Stop() { }
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        Material instance;
        /// <summary>
        /// Reading this makes a blank Material, where Unity's material getter copies the shared
        /// material.
        /// </summary>
        public Material material { get { return instance ?? (instance = new Material()); } set { instance = value; } }
        internal override void OnCloned() { instance = null; }
    }

    public class SkinnedMeshRenderer : Renderer { }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        public float speed = 3.5f;
        public float acceleration = 8;
        public Vector3 velocity;
        public bool isStopped;
        public bool pathPending { get { return false; } }
        public Vector3 destination { get { return target; } set { SetDestination(value); } }
        public float remainingDistance { get { return Vector3.Distance(transform.position, target); } }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            return true;
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        void Awake() { target = transform.position; }

        void Update()
        {
            Vector3 from = transform.position;
            if (!isStopped)
                transform.position = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            velocity = Time.deltaTime > 0 ? (transform.position - from) / Time.deltaTime : Vector3.zero;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>
        /// Always true at the given point; Unity returns the nearest mesh point within maxDistance,
        /// or false.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
