/*
 * Data holder for an emission setting: an enabled flag and a rate.
 */
using UnityEngine;

public class OmniParticleEmissionModule  {
    public bool enabled;                            
    public float rate;                             
    
    public OmniParticleEmissionModule() {
        // empty
    }
}
