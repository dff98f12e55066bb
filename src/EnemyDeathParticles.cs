/*
 * Waits the set delay after Start, then emits three particles and plays the attached audio source
 * one time.
 */
using UnityEngine;

public class EnemyDeathParticles : MonoBehaviour
{
    private ParticleSystem ps;
    public float delay;
    private float trigger;
    private bool activated = false;

    void Start()
    {
        ps = particleSystem;
        trigger = Time.time + delay;
    }

    void Update()
    {
        if (!activated)
        {
            if (Time.time > trigger)
            {
                // The flag is set before the burst so later frames skip it.
                activated = true;
                ps.Emit(3);
                audio.Play();
            }
        }
    }

}
