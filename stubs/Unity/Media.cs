// Stand-in for Unity's animation, rendering, audio and UI components (Animator, legacy Animation,
// textures, AudioSource, UnityEngine.UI): they keep their state and time, and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Every state lasts one second: normalizedTime counts seconds since the last CrossFade.</summary>
    public class Animator : Behaviour
    {
        float since;
        public void CrossFade(string stateName, float transitionDuration) => since = Time.time;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = Time.time - since };
    }

    public enum WrapMode { Default, Once, Loop }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        internal float start;
        bool playing;

        /// <summary>True while it plays; a clip that does not loop ends after its length.</summary>
        public bool enabled
        {
            get => playing && (clip.wrapMode == WrapMode.Loop || Time.time - start < clip.length);
            set => playing = value;
        }
    }

    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => states.GetValueOrDefault(name);

        public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { name = newName, clip = clip };

        /// <summary>Starts the state unless it plays already, and stops the others on its layer.</summary>
        public void CrossFade(string animation)
        {
            AnimationState s = this[animation];
            if (s == null || s.enabled)
                return;
            foreach (AnimationState other in states.Values)
                if (other.layer == s.layer)
                    other.enabled = false;
            s.start = Time.time;
            s.enabled = true;
        }

        public void Play(string animation) => CrossFade(animation);

        public void Stop(string name)
        {
            if (this[name] != null)
                this[name].enabled = false;
        }

        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public System.Collections.IEnumerator GetEnumerator() => states.Values.GetEnumerator();
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material
    {
        public Texture mainTexture;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool loop, isPlaying;
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI
{
    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }
}
