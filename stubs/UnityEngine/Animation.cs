// Stand-in for the engine's legacy animation clips and animator states: no pose is computed,
// only which clip or state plays and for how long.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public AnimationClip(float length) { this.length = length; }
    }

    public class AnimationState
    {
        public float speed = 1f;
        internal float time;
        internal float length;
        internal bool playing;
    }

    public class Animation : Behaviour, IFrameAdvanced
    {
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>Host: adds a clip under a name.</summary>
        public void AddClip(AnimationClip clip, string name) { states[name] = new AnimationState { length = clip.length }; }

        public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }

        public bool isPlaying { get { return states.Values.Any(s => s.playing); } }

        public bool IsPlaying(string name) { return this[name] != null && this[name].playing; }

        /// <summary>Stops the others; a clip that is playing goes on without rewinding.</summary>
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) { return false; }
            foreach (var other in states) { if (other.Key != name) { other.Value.playing = false; } }
            if (!s.playing) { s.time = 0; s.playing = true; }
            return true;
        }

        /// <summary>
        /// Switches at once with no fade in this stub, unlike Unity, which blends the clips over a
        /// fade length.
        /// </summary>
        public void CrossFade(string name) { Play(name); }

        public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; } }

        public void Stop(string name) { if (this[name] != null) { this[name].playing = false; } }

        bool IFrameAdvanced.Running { get { return enabled; } }

        void IFrameAdvanced.Advance(float dt)
        {
            foreach (AnimationState s in states.Values.Where(s => s.playing))
            {
                s.time += dt * s.speed;
                // Every clip stops at its length here, whatever its wrap mode, unlike Unity, where
                // a looping clip plays on.
                if (s.time >= s.length) { s.playing = false; }
            }
        }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string n) { return name == n; }
    }

    /// <summary>Per layer the state last chosen; normalized time grows one unit a second.</summary>
    public class Animator : Behaviour, IFrameAdvanced
    {
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;
        [NonSerialized] readonly Dictionary<int, AnimatorStateInfo> layers = new Dictionary<int, AnimatorStateInfo>();
        /// <summary>The triggers set, in order (host side).</summary>
        [NonSerialized] public readonly List<string> triggers = new List<string>();
        [NonSerialized] bool playback = true;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return layers.TryGetValue(layer, out AnimatorStateInfo s) ? s : default(AnimatorStateInfo); }
        /// <summary>
        /// Always false in this stub, because CrossFade switches the state at once; Unity reports
        /// true while a transition runs.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }
        public void Play(string name) { Play(name, 0); }

        public void Play(string name, int layer)
        {
            if (!GetCurrentAnimatorStateInfo(layer).IsName(name)) { CrossFade(name, 0, layer, 0); }
            playback = true;
        }

        public void CrossFade(string name, float transition) { CrossFade(name, transition, 0, 0); }

        public void CrossFade(string name, float transition, int layer, float normalizedTime)
        {
            layers[layer] = new AnimatorStateInfo { name = name, normalizedTime = normalizedTime };
            playback = true;
        }

        public void SetTrigger(string name) { triggers.Add(name); }
        public void StopPlayback() { playback = false; }

        bool IFrameAdvanced.Running { get { return enabled && playback; } }

        void IFrameAdvanced.Advance(float dt)
        {
            foreach (int layer in layers.Keys.ToList())
            {
                AnimatorStateInfo s = layers[layer];
                s.normalizedTime += dt * speed;
                layers[layer] = s;
            }
        }
    }
}
