// Stand-in for UnityEngine's legacy Animation, AnimationClip, AnimationState and AnimationEvent: clips play for their length in game time and send their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public float time, floatParameter;
        public int intParameter;
        public string functionName, stringParameter = "";
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationEvent[] events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) { Array.Resize(ref events, events.Length + 1); events[events.Length - 1] = evt; }
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1, weight;
        public bool enabled;
        public WrapMode wrapMode;
        internal bool fresh; // just started: events at the start time fire on the next update
        public float length { get { return clip != null ? clip.length : 0; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationState> states;
        [NonSerialized] bool autoPlayed; // set by the first EngineUpdate or any Play/Stop: playAutomatically only starts an untouched Animation

        /// <summary>One state per clip of `clips` plus the default clip, made on first use.</summary>
        List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationState>();
                    foreach (AnimationClip c in clips) if (c != null && this[c.name] == null) AddClip(c, c.name);
                    if (clip != null && this[clip.name] == null) AddClip(clip, clip.name);
                }
                return states;
            }
        }

        public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

        public bool isPlaying { get { return States.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) States.Add(s = new AnimationState { name = newName });
            s.clip = clip;
            s.wrapMode = clip.wrapMode;
        }

        public void RemoveClip(AnimationClip clip) { States.RemoveAll(s => s.clip == clip); }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

        public bool Play() { return clip != null && Play(clip.name); }

        /// <summary>Stops the other states; a state already playing is not rewound.</summary>
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            autoPlayed = true;
            foreach (AnimationState o in States) if (o != s) Stop(o);
            if (!s.enabled) { s.enabled = true; s.fresh = true; s.weight = 1; }
            return true;
        }

        public void Stop() { autoPlayed = true; foreach (AnimationState s in States) Stop(s); }
        static void Stop(AnimationState s) { s.enabled = false; s.time = 0; s.weight = 0; }

        protected internal override void EngineUpdate()
        {
            if (!autoPlayed) { autoPlayed = true; if (playAutomatically) Play(); }
            foreach (AnimationState s in States.ToArray()) if (s.enabled && s.clip != null) Advance(s, Time.deltaTime * s.speed);
        }

        void Advance(AnimationState s, float dt)
        {
            var due = new List<AnimationEvent>();
            float from = s.fresh && s.time <= 0 ? -1 : s.time, t = s.time + dt, len = s.length;
            WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
            s.fresh = false;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                while (len > 0 && t >= len) { Collect(s.clip, from, len, due); from = -1; t -= len; }
                Collect(s.clip, from, t, due);
                s.time = t;
            }
            else if (t >= len)
            {
                Collect(s.clip, from, len, due);
                if (mode == WrapMode.ClampForever) s.time = len; else Stop(s);
            }
            else
            {
                Collect(s.clip, from, t, due);
                s.time = t;
            }
            foreach (AnimationEvent e in due) if (this) Send(e);
        }

        static void Collect(AnimationClip clip, float from, float to, List<AnimationEvent> due)
        {
            foreach (AnimationEvent e in clip.events) if (e.time > from && e.time <= to) due.Add(e);
        }

        /// <summary>SendMessage with the event parameter that the receiving method takes (string, float, int, the event, or the object).</summary>
        void Send(AnimationEvent e)
        {
            object arg = null;
            foreach (MonoBehaviour c in GetComponents<MonoBehaviour>())
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && arg == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (m.Name != e.functionName || ps.Length != 1) continue;
                        Type p = ps[0].ParameterType;
                        arg = p == typeof(string) ? e.stringParameter : p == typeof(float) ? (object)e.floatParameter : p == typeof(int) ? (object)e.intParameter
                            : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                        break;
                    }
            gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
