// Stand-in for the engine's particle system: modules hold their settings, emitted particles are kept until their lifetime ends; nothing draws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0 }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class ParticleSystem : Component
    {
        // Module settings live on the system, so a module copy writes through, as in the engine.
        float duration = 5f, startLifetime = 5f, startSize = 1f;
        bool looping = true, emitting = true, playing;
        int maxCount = 1000;
        MinMaxGradient startColorSetting = new MinMaxGradient(Color.white);
        /// <summary>
        /// Only stored here: nothing emits over time, so particles come only from Emit, unlike the
        /// engine.
        /// </summary>
        MinMaxCurve rate = new MinMaxCurve(10f);
        ParticleSystemSimulationSpace space;
        double playStart;
        List<Particle> alive = new List<Particle>();

        public struct MinMaxCurve
        {
            internal float constant;
            internal MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            internal Color color;
            internal MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            internal double birth;
            internal float lifetime;
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.looping; set => ps.looping = value; }
            public MinMaxGradient startColor { get => ps.startColorSetting; set => ps.startColorSetting = value; }
            public int maxParticles { get => ps.maxCount; set => ps.maxCount = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.space; set => ps.space = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
            public MinMaxCurve rate { get => ps.rate; set => ps.rate = value; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public bool enableEmission { get => emitting; set => emitting = value; }
        public float emissionRate { get => rate.constant; set => rate = value; }
        public int maxParticles { get => maxCount; set => maxCount = value; }

        static double Now => Time.time;

        public bool isPlaying => playing && (looping || Now < playStart + duration + startLifetime);
        public int particleCount => Alive().Count;

        // As in the engine, playing or stopping a system does the same to the systems below it.
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                if (!ps.isPlaying) ps.playStart = Now;
                ps.playing = true;
            }
        }
        public void Stop()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = false;
        }
        public void Clear() => alive.Clear();

        public void Emit(int count)
        {
            var list = Alive();
            for (int i = 0; i < count && list.Count < maxCount; i++)
                list.Add(new Particle { birth = Now, lifetime = startLifetime, startSize = startSize, startColor = startColorSetting.color });
        }

        public int GetParticles(Particle[] particles)
        {
            var list = Alive();
            int n = Math.Min(particles.Length, list.Count);
            list.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            alive = particles.Take(size).ToList();
        }

        /// <summary>
        /// Always reports no events here; the engine fills the list with this system's collisions
        /// with the object.
        /// </summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }

        List<Particle> Alive()
        {
            alive.RemoveAll(p => Now - p.birth >= p.lifetime);
            return alive;
        }
    }
}
