// Stand-in for the engine's particle system: modules hold their settings, emitted particles are kept until their lifetime ends; nothing draws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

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
        MinMaxCurve rate = new MinMaxCurve(10f);
        ParticleSystemSimulationSpace space;
        double playStart;
        List<Particle> alive = new List<Particle>();

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            internal double birth;
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public Vector3 position { get; set; }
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
        public bool IsAlive(bool withChildren) => isPlaying || particleCount > 0 || withChildren && Children().Any(c => c.IsAlive(false));

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (!isPlaying) playStart = Now;
            playing = true;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (var c in Children()) c.Stop(false);
        }
        public void Clear() => alive.Clear();

        public void Emit(int count)
        {
            var list = Alive();
            for (int i = 0; i < count && list.Count < maxCount; i++)
                list.Add(new Particle { birth = Now, startLifetime = startLifetime, startSize = startSize, startColor = startColorSetting.color, position = transform.position });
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

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }

        List<Particle> Alive()
        {
            alive.RemoveAll(p => Now - p.birth >= p.startLifetime);
            return alive;
        }

        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>().Where(c => c != this);
    }
}
