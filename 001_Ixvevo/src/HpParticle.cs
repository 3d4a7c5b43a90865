/*
 * Wraps the ParticleSystem on the same object and, when AutoDestroyOnEnd is set, destroys the
 * object once a started system and its children have finished.
 */
using UnityEngine;

public class HpParticle : MonoBehaviour
{
    public bool AutoDestroyOnEnd = false;

    private ParticleSystem mbrParticle;
    private bool mbrIsStarted = false;

    public void Awake()
    {
        mbrParticle = transform.GetComponent<ParticleSystem>();
        // A system that plays on awake counts as started without a Play call.
        if(mbrParticle.playOnAwake)
        {
            mbrIsStarted = true;
        }
    }

    public void Update()
    {
        if(mbrIsStarted && !mbrParticle.IsAlive(true) && AutoDestroyOnEnd)
        {
            DestroySelf();
        }
    }

    private void DestroySelf()
    {
        Destroy(transform.gameObject);
    }

    public void Play()
    {
        mbrParticle.Play(true);
        mbrIsStarted = true;
    }

    public void Stop(bool bStopAndDestroy = false)
    {
        mbrParticle.Stop(true);
        // Clearing the flag stops Update from auto-destroying a stopped system.
        mbrIsStarted = false;
        if(bStopAndDestroy)
        {
            DestroySelf();
        }
    }
}
