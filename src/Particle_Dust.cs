/*
 * Adjusts the emission rate, start speed and start size of a particle system assigned in the
 * inspector, and starts or stops it.
 */
using UnityEngine;

public class Particle_Dust : MonoBehaviour {

    [SerializeField]
    ParticleSystem particle;

    /// <summary>
    /// The particle count is capped at ten times the rate, so 30 per second allows 300; the module
    /// structs write straight through to the particle system.
    /// </summary>
    public void SetParticleRate(int rate) {
        ParticleSystem.EmissionModule module = particle.emission;
        module.rateOverTime = new ParticleSystem.MinMaxCurve(rate);
        ParticleSystem.MainModule mainModule = particle.main;
        mainModule.maxParticles = rate * 10;
    }
    public void SetParticleSpeed(float min,float max) {
        ParticleSystem.MainModule module = particle.main;
        module.startSpeed = new ParticleSystem.MinMaxCurve(min,max);
    }
    public void SetParticleSize(float min,float max) {
        ParticleSystem.MainModule module = particle.main;
        module.startSize = new ParticleSystem.MinMaxCurve(min, max);
    }
    public void Stop() {
        particle.Stop();
    }
    public void Play() {
        particle.Play();
    }
}
