/*
 * Plays one particle effect for each combat event through public methods that other code calls.
 */
using UnityEngine;

public class FXHandler : MonoBehaviour
{
    public ParticleSystem Healer;
    public ParticleSystem Slashed;
    public ParticleSystem Rusted;
    public ParticleSystem Shielded;
    public ParticleSystem Sharp;
    public ParticleSystem Polishing;
    /// <summary>
    /// One burst of a single particle at time zero that fires once; it replaces the authored bursts
    /// on the slash and shield systems.
    /// </summary>
    readonly ParticleSystem.Burst[] burst_presets = new ParticleSystem.Burst[]{
        new ParticleSystem.Burst{
            time=0,
            count=1,
            cycleCount=1,
            probability=1
        },
    };
    /// <summary>
    /// These flags make the burst override happen only on the first Hit or Sheield call; later
    /// calls just replay the system.
    /// </summary>
    public bool first_slash = true;
    public bool first_shield = true;
    public void Heal()
    {
        Healer.Play();
    }
    public void Hit()
    {
        if (first_slash)
        {
            Slashed.emission.SetBursts(burst_presets);
            first_slash = false;
        }
        Slashed.Play();
    }
    public void Rust()
    {
        Rusted.Play();
    }
    public void Sheield()
    {
        if (first_shield)
        {
            Shielded.emission.SetBursts(burst_presets);
            first_shield = false;
        }
        Shielded.Play();
    }
    public void Sharpen()
    {
        Sharp.Play();
    }
    public void Polish()
    {
        Polishing.Play();
    }
}
