/// <summary>
/// Data holder for velocity over lifetime: an enabled flag and one min/max curve each for x, y and
/// z, each starting as the constant 0.
/// </summary>
public class OmniParticleVelocityOverLifetimeModule  {
    public bool enabled;                          
    public OmniParticleMinMaxCurve x = new OmniParticleMinMaxCurve(0.0f);
    public OmniParticleMinMaxCurve y = new OmniParticleMinMaxCurve(0.0f);
    public OmniParticleMinMaxCurve z = new OmniParticleMinMaxCurve(0.0f);

    public OmniParticleVelocityOverLifetimeModule() {
        // empty
    }
}
