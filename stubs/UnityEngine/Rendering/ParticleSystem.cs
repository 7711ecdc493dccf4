// Stands in for UnityEngine.ParticleSystem: no particles are drawn, but the system keeps Unity's
// play state over time. Play starts emitting (and, by default, the child systems too); a system
// that does not loop stops emitting after duration; Stop stops emitting. particleCount is what
// emissionRate and startLifetime would keep alive; isStopped turns true once the last particles
// would have died. Like audio, the host plays what should play.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public float startDelay;
        public float startLifetime = 5f;
        public float startSize = 1f;
        public float playbackSpeed = 1f;
        public int maxParticles = 1000;
        public float emissionRate = 10f;
        public bool enableEmission = true;

        enum State { Stopped, Playing, Paused }

        State m_state;
        bool m_emitting;
        float m_time;          // time since Play (includes the start delay)
        float m_emitStart = -1f;
        float m_emitEnd = -1f; // when emission last stopped
        int m_burst;           // particles from Emit(count), alive for startLifetime
        float m_burstTime;
        float m_clock;         // this system's own clock

        public bool isPlaying { get { return m_state == State.Playing; } }
        public bool isStopped { get { return m_state == State.Stopped && particleCount == 0; } }

        public int particleCount
        {
            get
            {
                float rate = enableEmission ? emissionRate : 0f;
                float alive = 0f;
                if (m_emitStart >= 0f)
                {
                    float end = m_emitting && m_state != State.Stopped ? m_clock : m_emitEnd;
                    float from = Math.Max(m_emitStart, m_clock - startLifetime);
                    if (end > from) alive = (end - from) * rate;
                }
                int burst = m_clock - m_burstTime < startLifetime ? m_burst : 0;
                return Math.Min(maxParticles, (int)Math.Ceiling(alive - 1e-4f) + burst);
            }
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.PlaySelf();
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.StopSelf();
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        void PlaySelf()
        {
            if (m_state == State.Paused) { m_state = State.Playing; return; }
            if (m_state == State.Playing) return;
            m_state = State.Playing;
            m_time = 0f;
            m_emitting = false;
            if (startDelay <= 0f) StartEmitting();
        }

        void StartEmitting()
        {
            m_emitting = true;
            m_emitStart = m_clock;
            m_emitEnd = -1f;
        }

        void StopSelf()
        {
            if (m_emitting) m_emitEnd = m_clock;
            m_emitting = false;
            m_state = State.Stopped;
        }

        void Advance(float dt)
        {
            m_clock += dt;
            if (m_state != State.Playing) return;
            m_time += dt;
            if (!m_emitting && m_time >= startDelay && (loop || m_time < startDelay + duration)) StartEmitting();
            if (!loop && m_time >= startDelay + duration && m_emitting)
            {
                m_emitting = false;
                m_emitEnd = m_clock - (m_time - startDelay - duration);
            }
            // A finished system that no longer emits stops once its particles are gone.
            if (!loop && !m_emitting && m_time >= startDelay + duration && particleCount == 0) m_state = State.Stopped;
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime * playbackSpeed;
            if (m_state == State.Paused) return;
            Advance(dt);
        }
    }
}
