/*
 * Data holder for size over lifetime: an enabled flag and a min/max curve that starts as the
 * constant 1.
 */
using UnityEngine;

public class OmniParticleSizeOverLifetimeModule  {
    public bool enabled;                            
    public OmniParticleMinMaxCurve size = new OmniParticleMinMaxCurve(1.0f);

    public OmniParticleSizeOverLifetimeModule() {
        // empty
    }
}
