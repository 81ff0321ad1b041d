/*
 * Each time the object is enabled, spawns an unparented, unrotated copy of the assigned particle
 * effect at this object's position.
 */
using UnityEngine;

public class PlayParticlesOnEnable : MonoBehaviour
{

    public ParticleSystem particleEffect;


    void OnEnable()
    {
        if (particleEffect != null)
        {
            Instantiate(particleEffect, transform.position, Quaternion.identity);
        }
    }
}
