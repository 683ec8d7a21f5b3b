/*
 * Registers itself as the static instance in Start and plays the assigned particle system on
 * request.
 */
using UnityEngine;

public class RewarderVideoParticlesTrigger : MonoBehaviour
{
    public static RewarderVideoParticlesTrigger instance;
    public ParticleSystem particles;

    void Start()
    {
        instance = this;
    }

    public void play()
    {
        particles.Play();
    }
}
