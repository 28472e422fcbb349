// Stand-in for Unity's built-in components (UnityEngine, UnityEngine.Rendering): legacy Animation
// timing, renderers and materials, Light, QualitySettings, ParticleSystem's start colour, TextMesh
// and AudioSource. Nothing is drawn or heard; each keeps the state the game sets and reads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>A blank placeholder clip lasts one second.</summary>
        public float length { get; internal set; } = 1f;
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        internal float time;
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get => time / clip.length; set => time = value * clip.length; }
    }

    /// <summary>A state plays while enabled, until it has run its clip's length forward or back.</summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }
        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;
        public bool isPlaying => destroyed ? throw new MissingReferenceException("The Animation has been destroyed but you are still trying to access it.")
            : gameObject.activeInHierarchy && states.Values.Any(s => s.enabled);

        public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { clip = clip };

        public bool Play() => clip != null && Play(states.First(s => s.Value.clip == clip).Key);

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogError($"The animation state {animation} could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in states.Values.Where(s => s != state)) other.enabled = false;
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values)
            {
                s.enabled = false;
                s.time = 0;
            }
        }

        internal void Step(float deltaTime)
        {
            foreach (AnimationState s in states.Values.Where(s => s.enabled))
            {
                s.time += deltaTime * s.speed;
                // A state always stops and rewinds at the end of its clip. There is no wrapMode
                // here, so nothing loops or holds its last frame as Loop or ClampForever clips do
                // in Unity.
                if ((s.speed >= 0 && s.time >= s.clip.length) || (s.speed < 0 && s.time <= 0))
                {
                    s.enabled = false;
                    s.time = 0;
                }
            }
        }

        internal override Component CloneTo(GameObject owner)
        {
            var copy = (Animation)base.CloneTo(owner);
            copy.states = states.ToDictionary(s => s.Key, s => new AnimationState { clip = s.Value.clip, time = s.Value.time, enabled = s.Value.enabled, speed = s.Value.speed });
            return copy;
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>material gives this renderer its own copy of the shared material, as Unity does.</summary>
    public class MeshRenderer : Component
    {
        Material shared = new Material { name = "Default-Material" };
        Material instance;

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material material
        {
            get => instance ?? (instance = new Material { name = shared.name + " (Instance)", color = shared.color });
            set
            {
                shared = value;
                instance = null;
            }
        }

        internal override Component CloneTo(GameObject owner)
        {
            var copy = (MeshRenderer)base.CloneTo(owner);
            copy.instance = null;
            return copy;
        }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; } = LightShadows.Soft;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The level starts at a fixed 5 here, and SetQualityLevel ignores applyExpensiveChanges.
        /// </summary>
        static int level = 5;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public class ParticleSystem : Component
    {
        Color startColor = Color.white;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
    }

    public class AudioClip : Object
    {
        /// <summary>A blank placeholder clip lasts one second.</summary>
        internal float length = 1f;
    }

    /// <summary>A source plays its clip for the clip's length in simulated time, or on while it loops.</summary>
    public class AudioSource : Behaviour
    {
        float startedAt = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;

        /// <summary>
        /// pitch does not change how long a clip plays here, while in Unity a pitch of 2 ends a
        /// clip in half the time.
        /// </summary>
        public bool isPlaying => enabled && gameObject.activeInHierarchy && clip != null
            && (loop ? startedAt > float.NegativeInfinity : Time.realtimeSinceStartup < startedAt + clip.length);

        public void Play()
        {
            if (!enabled) Debug.Log("Can not play a disabled audio source");
            else startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() => startedAt = float.NegativeInfinity;
    }
}
