// Stands in for UnityEngine.Animator (Mecanim) with AnimatorStateInfo, AnimatorClipInfo,
// AnimationClip and StateMachineBehaviour. There is no state machine
// asset here: the Animator keeps its parameters (bools, floats, ints, triggers that stay set once
// set), and its current state is what Play/CrossFade or the host (SetState) last chose. The
// state's normalizedTime runs on by deltaTime * speed / length each frame. State machine
// behaviours added with AddBehaviour hear OnStateExit of the old state and OnStateEnter of the new
// one on each change. Host entries (not Unity API): AddBehaviour, DefineState, SetState.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;

        public AnimationClip() {}

        /// <summary>Host entry, not Unity API: a clip of the given name and length in seconds.</summary>
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal string m_tag;
        internal float m_normalizedTime;
        internal float m_length;
        internal float m_speed;
        internal bool m_loop;

        /// <summary>Matches the state's name, alone or as "Layer.Name".</summary>
        public bool IsName(string name)
        {
            if (m_name == null || name == null) return false;
            if (name == m_name) return true;
            int dot = name.LastIndexOf('.');
            return dot >= 0 && name.Substring(dot + 1) == m_name;
        }

        public bool IsTag(string tag) { return m_tag != null && tag == m_tag; }

        public float normalizedTime { get { return m_normalizedTime; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_clip;
        internal float m_weight;

        public AnimationClip clip { get { return m_clip; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
    }

    public class Animator : Behaviour
    {
        class StateDef
        {
            public string tag;
            public float length = 1f;
            public bool loop;
        }

        class Layer
        {
            public string state;
            public float normalizedTime;
            public float weight;
        }

        class Attached
        {
            public StateMachineBehaviour behaviour;
            public string state; // null: every state
            public int layer;    // -1: every layer
        }
        public AnimatorUpdateMode updateMode;

        float m_speed = 1f;
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        readonly Dictionary<string, StateDef> m_states = new Dictionary<string, StateDef>();
        readonly List<Layer> m_layers = new List<Layer> { new Layer { weight = 1f } };
        readonly List<Attached> m_behaviours = new List<Attached>();

        public float speed { get { return m_speed; } set { m_speed = value; } }

        T Get<T>(string name, T fallback)
        {
            object v;
            if (name != null && m_params.TryGetValue(name, out v) && v is T) return (T)v;
            return fallback;
        }

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value) Debug.Log("Animator: " + this.name + " " + name + " = " + value);
            m_params[name] = value;
        }
        public bool GetBool(string name)
        {
            object v;
            if (name != null && m_params.TryGetValue(name, out v))
            {
                if (v is bool) return (bool)v;
                if (v is Trigger) return ((Trigger)v).set;
            }
            return false;
        }

        public void SetFloat(string name, float value) { m_params[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }

        public void SetInteger(string name, int value) { m_params[name] = value; }
        public int GetInteger(string name) { return Get(name, 0); }

        class Trigger { public bool set; }

        /// <summary>Sets the trigger; with no transitions here to use it up, it stays set until ResetTrigger.</summary>
        public void SetTrigger(string name) { m_params[name] = new Trigger { set = true }; }

        /// <summary>Host entry, not Unity API: whether the trigger is set (and so not yet used up).</summary>
        public bool IsTriggerSet(string name)
        {
            object v;
            return m_params.TryGetValue(name, out v) && v is Trigger && ((Trigger)v).set;
        }

        // ---- layers ----

        Layer LayerAt(int index)
        {
            if (index < 0) index = 0;
            while (m_layers.Count <= index) m_layers.Add(new Layer());
            return m_layers[index];
        }

        // ---- states ----

        StateDef Def(string state)
        {
            StateDef d;
            if (state == null) return new StateDef();
            if (!m_states.TryGetValue(state, out d)) { d = new StateDef(); m_states[state] = d; }
            return d;
        }

        AnimatorStateInfo Info(Layer l)
        {
            StateDef d = Def(l.state);
            return new AnimatorStateInfo
            {
                m_name = l.state,
                m_tag = d.tag,
                m_normalizedTime = l.normalizedTime,
                m_length = d.length,
                m_speed = m_speed,
                m_loop = d.loop,
            };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(LayerAt(layerIndex)); }

        /// <summary>The current state's clip: a clip named like the state, of the state's length.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            Layer l = LayerAt(layerIndex);
            if (string.IsNullOrEmpty(l.state)) return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo { m_clip = new AnimationClip(l.state, Def(l.state).length), m_weight = 1f } };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            ChangeState(StateName(stateName), layer < 0 ? 0 : layer, normalizedTime);
        }

        /// <summary>Changes state at once (there is no blending here).</summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }

        static string StateName(string path)
        {
            if (path == null) return null;
            int dot = path.LastIndexOf('.');
            return dot >= 0 ? path.Substring(dot + 1) : path;
        }

        void ChangeState(string state, int layerIndex, float normalizedTime)
        {
            Layer l = LayerAt(layerIndex);
            if (state == l.state)
            {
                // Playing the current state again only moves it when a time is given.
                if (!float.IsNegativeInfinity(normalizedTime)) l.normalizedTime = normalizedTime;
                return;
            }
            AnimatorStateInfo old = Info(l);
            string oldState = l.state;
            l.state = state;
            l.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            AnimatorStateInfo now = Info(l);
            if (!string.IsNullOrEmpty(oldState)) Notify(oldState, layerIndex, b => b.OnStateExit(this, old, layerIndex));
            Notify(state, layerIndex, b => b.OnStateEnter(this, now, layerIndex));
        }

        void Notify(string state, int layerIndex, Action<StateMachineBehaviour> call)
        {
            foreach (Attached a in m_behaviours.ToArray())
            {
                if (a.behaviour == null) continue;
                if (a.state != null && a.state != state) continue;
                if (a.layer >= 0 && a.layer != layerIndex) continue;
                try
                {
                    call(a.behaviour);
                }
                catch (Exception e)
                {
                    Host.ReportException(e, this);
                }
            }
        }
        public void Update(float deltaTime) { Advance(deltaTime); }

        // ---- host entries ----

        /// <summary>Host entry, not Unity API: attaches a state machine behaviour to a state (null:
        /// every state) of a layer (-1: every layer), as the controller asset would.</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour, string state = null, int layer = -1)
        {
            m_behaviours.Add(new Attached { behaviour = behaviour, state = StateName(state), layer = layer });
        }

        /// <summary>Host entry, not Unity API: declares a state's tag, clip length in seconds and
        /// whether it loops (the controller asset's data). States not declared have no tag and last 1 s.</summary>
        public void DefineState(string name, string tag = null, float length = 1f, bool loop = false)
        {
            StateDef d = Def(StateName(name));
            d.tag = tag;
            d.length = length;
            d.loop = loop;
        }

        /// <summary>Host entry, not Unity API: the animation moved to this state (as its transitions
        /// would); the behaviours hear the exit of the old state and the entry of the new one. A tag
        /// given here is remembered for the state.</summary>
        public void SetState(string name, string tag = null, float normalizedTime = 0f, int layer = 0)
        {
            string state = StateName(name);
            if (tag != null) Def(state).tag = tag;
            Layer l = LayerAt(layer);
            if (l.state == state) { l.normalizedTime = normalizedTime; return; }
            ChangeState(state, layer, normalizedTime);
        }

        void Advance(float dt)
        {
            if (dt == 0f) return;
            foreach (Layer l in m_layers)
            {
                if (string.IsNullOrEmpty(l.state)) continue;
                float len = Def(l.state).length;
                if (len > 0f) l.normalizedTime += dt * m_speed / len;
            }
        }

        internal override void EngineUpdate()
        {
            Advance(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    /// <summary>Stands in for the legacy UnityEngine.Animation component: named clips, one playing
    /// at a time until its length has passed (or forever when it loops).</summary>
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        public AnimationClip clip;
        public WrapMode wrapMode;

        readonly Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
        AnimationClip m_playing;
        float m_time;

        public bool isPlaying { get { return m_playing != null; } }

        AnimationClip Find(string name)
        {
            AnimationClip c;
            if (name == null) return clip;
            if (m_clips.TryGetValue(name, out c)) return c;
            return clip != null && clip.name == name ? clip : null;
        }

        public bool Play() { return Play((string)null); }

        public bool Play(string animation)
        {
            AnimationClip c = Find(animation);
            if (c == null) return false;
            m_playing = c;
            m_time = 0f;
            return true;
        }

        public void Stop() { m_playing = null; m_time = 0f; }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_clips.Values.GetEnumerator();
        }

        internal override void EngineUpdate()
        {
            if (m_playing == null) return;
            m_time += Time.deltaTime;
            WrapMode mode = m_playing.wrapMode != WrapMode.Default ? m_playing.wrapMode : wrapMode;
            bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
            if (!loops && m_time >= m_playing.length) Stop();
        }
    }
}
