/*
 * Data holder for a color-over-lifetime setting: an enabled flag and a min/max gradient that
 * starts as plain white.
 */
using UnityEngine;

public class OmniParticleColorOverLifetimeModule  {
    public bool enabled;                          
    public OmniParticleMinMaxGradient color = new OmniParticleMinMaxGradient(Color.white);

    public OmniParticleColorOverLifetimeModule() {
        // empty
    }
}
