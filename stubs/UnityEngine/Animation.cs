// Engine stand-in: the Unity engine's legacy Animation (named clips with lengths, wrap modes and events), not the engine; no curves are sampled.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WrapMode also has PingPong and ClampForever, and Clamp, which equals Once. This stub
    /// has only these three values, and only Loop makes a clip repeat.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public void AddEvent(AnimationEvent evt) { eventList.Add(evt); eventList.Sort((a, b) => a.time.CompareTo(b.time)); }
    }

    public sealed class AnimationState
    {
        internal bool loop;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get { return clip.length; } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name]
        {
            get { foreach (var s in states) if (s.name == name) return s; return null; }
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName, loop = clip.wrapMode == WrapMode.Loop });
            if (this.clip == null) this.clip = clip;
        }

        public bool isPlaying { get { foreach (var s in states) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        public bool Play() { return clip != null && Play(StateFor(clip).name); }
        /// <summary>Stops the other clips; a clip already playing keeps its time (Rewind restarts it).</summary>
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var s in states) if (s != state) StopState(s);
            state.enabled = true;
            return true;
        }

        /// <summary>
        /// Unity fades the named clip in over a fade length (0.3 seconds by default) while fading
        /// the others out. Here the switch is immediate, exactly as Play.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }

        public void Stop() { foreach (var s in states) StopState(s); }
        public void Stop(string name) { var s = this[name]; if (s != null) StopState(s); }
        static void StopState(AnimationState s) { s.enabled = false; s.time = 0f; }

        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }

        AnimationState StateFor(AnimationClip c)
        {
            foreach (var s in states) if (s.clip == c) return s;
            AddClip(c, c.name);
            return this[c.name];
        }

        /// <summary>Advances playing clips by dt and sends the events passed (to this object, with their string parameter).</summary>
        internal void Tick(float dt)
        {
            foreach (var s in new List<AnimationState>(states)) {
                if (!s.enabled || destroyed) continue;
                float len = s.clip.length, from = s.time, to = from + dt * s.speed;
                if (float.IsNaN(to) || float.IsInfinity(to)) to = len;
                if (s.loop) {
                    if (len <= 0f) continue;
                    FireEvents(s, from, Mathf.Min(to, len), from == 0f);
                    while (to >= len && s.enabled) {
                        to -= len;
                        FireEvents(s, 0f, Mathf.Min(to, len), true);
                    }
                    if (s.enabled) s.time = to;
                } else {
                    FireEvents(s, from, Mathf.Min(to, len), from == 0f);
                    if (!s.enabled) continue;
                    if (to >= len) StopState(s); else s.time = to;
                }
            }
        }

        void FireEvents(AnimationState s, float from, float to, bool includeStart)
        {
            foreach (var e in s.clip.eventList.ToArray()) {
                if (!s.enabled || destroyed || !gameObject.active) return;
                bool inRange = (includeStart ? e.time >= from : e.time > from) && e.time <= to;
                if (!inRange) continue;
                Engine.SendAnimationEvent(gameObject, e);
            }
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var a = (Animation)clone;
            a.playAutomatically = playAutomatically; a.clip = clip;
            foreach (var s in states) a.states.Add(new AnimationState { clip = s.clip, name = s.name, loop = s.loop, speed = s.speed });
        }
    }
}
