// Stand-in for Unity's ParticleSystem: kept settings and play state, no particles are simulated.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Color32 color { get; set; }
        }

        Particle[] particles = new Particle[0];
        public bool isPlaying { get; private set; }
        public float startSize = 1, startLifetime = 5, startSpeed = 5, gravityModifier, emissionRate = 10;
        public int particleCount { get { return particles.Length; } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { particles = new Particle[0]; }
        public void Simulate(float t) { }
        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, this.particles.Length);
            System.Array.Copy(this.particles, particles, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles = new Particle[System.Math.Min(size, particles.Length)];
            System.Array.Copy(particles, this.particles, this.particles.Length);
        }
    }
}
