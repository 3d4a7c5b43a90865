/*
 * Drives a falling-particle effect built from a prefab: Init stores the prefab and texture list,
 * Create instantiates a copy under this object and turns on its velocity, size and rotation
 * modules, and the setters and tweens then write into that copy. Color, playback speed and item
 * size each have an OlValueAnimator; a Tween call starts one from the current value, and Update
 * advances each unfinished animator every frame and pushes its result into the particle system or
 * the renderer's shared materials. When random colors are set, Update also picks a new start color
 * every frame. Most setters use the instance directly, so Init and then Create must run before
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
public class OlEffectControllerFallingFX : MonoBehaviour
{
    public enum eSHADER
    {
        ADDITIVE,
        ALPHABLEND
    }

    //model
    private ParticleSystem      m_particleSystem_prefab = null;
    /// <summary>
    /// Live instance made by Create; null until then, and several public methods check it while
    /// others use it unguarded.
    /// </summary>
    private ParticleSystem      m_particleSystem = null;
    /// <summary>
    /// Last color pushed to the materials, and the starting point of the next TweenColor.
    /// </summary>
    private Color               m_ColorNow = Color.white;
    private float               m_fSpeedNow = 0.0f;
    /// <summary>
    /// Multiplier on m_vInitSizeScalar, and the starting point of the next TweenItemSize.
    /// </summary>
    private float               m_fItemSize = 1.0f;
    private bool                m_bRandomColor = false;

    //resource
    private List<Texture2D>     m_pTextureList = new List<Texture2D>();

    //animator
    private OlValueAnimator     m_pColorAnim = new OlValueAnimator();
    private OlValueAnimator     m_pSpeedAnim = new OlValueAnimator();
    private OlValueAnimator     m_pItemSizeAnim = new OlValueAnimator();
    /// <summary>
    /// Lerp endpoints for random start colors; only indices 0 and 1 are read.
    /// </summary>
    private Color[]             m_pColors = new Color[2];

    //variable
    private Vector2             m_vInitSizeScalar = new Vector2(0.05f, 0.2f);
    /// <summary>
    /// Renderer of the live instance, cached in Create and used for material, texture and shader
    /// changes.
    /// </summary>
    private ParticleSystemRenderer m_chachedRenderer;

    // Use this for initialization
    public void Start () {
    }
	
	// Update is called once per frame
	public void Update () {
        //Color
        if (m_pColorAnim.IsEnd() == false)
        {
            m_pColorAnim.MainUpdate();
            _UpdateModelColor_ByValAnim();
        }
        //Speed
        if (m_pSpeedAnim.IsEnd() == false)
        {
            m_pSpeedAnim.MainUpdate();
            _UpdateModelSpeed_ByValAnim();
        }
        //ItemSize
        if (m_pItemSizeAnim.IsEnd() == false)
        {
            m_pItemSizeAnim.MainUpdate();
            _UpdateModelItemSize_ByValAnim();
        }

        //random color
        _UpdateRandomColor();
    }

    private void _UpdateModelColor_ByValAnim()
    {
        Vector4 pResultVec4 = m_pColorAnim.GetResultVec4();
        //calculate
        m_ColorNow = OlDef.Vec4ToColor(pResultVec4);
        // The color reaches the particles through the material color parameter, not through
        // per-particle color.
        _UpdateShader();
    }

    private void _UpdateModelSpeed_ByValAnim()
    {
        //Speed
        m_fSpeedNow = m_pSpeedAnim.GetResultFloat();
        // Playback speed scales the whole simulation, so this also changes emission and fall
        // timing.
        m_particleSystem.playbackSpeed = m_fSpeedNow;
    }

    private void _UpdateModelItemSize_ByValAnim()
    {
        //ItemSize
        m_fItemSize = m_pItemSizeAnim.GetResultFloat();
        ParticleSystem.SizeOverLifetimeModule size = m_particleSystem.sizeOverLifetime;
        // Two constants make each particle's size a random value between min and max, both scaled
        // by the current item size.
        size.size = new ParticleSystem.MinMaxCurve(m_vInitSizeScalar.x * m_fItemSize, m_vInitSizeScalar.y * m_fItemSize);
    }

    private void _UpdateShader()
    {
        //check
        if (m_particleSystem == null)
        {
            return;
        }

        //update
        Material[] pMaterials = m_chachedRenderer.sharedMaterials;
        for (int i = 0; i < pMaterials.Length; ++i)
        {
            //update
            if (pMaterials[i] != null)
            {
                pMaterials[i].SetColor(OlDef.s_SHADERPARAM_COLOR, m_ColorNow);
            }
        }
    }

    private void _UpdateRandomColor()
    {
        //check
        if (m_particleSystem == null || m_bRandomColor == false)
        {
            return;
        }

        //update
        m_particleSystem.startColor = Color.Lerp(m_pColors[0], m_pColors[1], Random.Range(0.0f, 1.0f));
    }

    public void Init( ParticleSystem ParticleFallingFx, List<Texture2D> pListTexture )
    {
        if (m_particleSystem_prefab != null)
        {
            //Delete
            DestroyImmediate(m_particleSystem_prefab.gameObject);
            m_particleSystem_prefab = null;
        }
        //prop
        m_particleSystem_prefab = ParticleFallingFx;
        m_pTextureList = pListTexture;
    }

    public void Create()
    {
        if (m_particleSystem != null)
        {
            DestroyImmediate(m_particleSystem.gameObject);
        }
        // Needs Init to have run first, since the prefab is null until then.
        GameObject pNewObj = GameObject.Instantiate(m_particleSystem_prefab.gameObject);
        // Passing false keeps the prefab's local transform, placing the copy relative to this
        // object.
        pNewObj.transform.SetParent(transform, false);
        m_particleSystem = pNewObj.GetComponent<ParticleSystem>();
        m_chachedRenderer = m_particleSystem.GetComponent<ParticleSystemRenderer>();

        //default module enable
        ParticleSystem.VelocityOverLifetimeModule velocity = m_particleSystem.velocityOverLifetime;
        velocity.enabled = true;

        ParticleSystem.SizeOverLifetimeModule size = m_particleSystem.sizeOverLifetime;
        size.enabled = true;

        ParticleSystem.RotationOverLifetimeModule rotation = m_particleSystem.rotationOverLifetime;
        rotation.enabled = true;
    }

    public void TweenColor( Color pDstColor, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime=false, float fOverrideTime=0.0f)
    {
        ////////anim
        Vector4 vSrc = OlDef.ColorToVec4(m_ColorNow);
        Vector4 vDst = OlDef.ColorToVec4(pDstColor);
        // Starts from the color last applied rather than from what the material currently holds.
        m_pColorAnim.AnimateVec4(vSrc, vDst, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.OLEASEINOUT : OlValueAnimator.eEASETYPE.OLEASELINEAR, fVal );

        //Override Time
        if (bOverrideTime)
        {
            // Jumping the animator's clock lets a caller resume or skip ahead in the tween.
            m_pColorAnim.SetTimeNow(fOverrideTime);   
        }

        //door
        if (fDuration <= 0 || bOverrideTime)
        {
            _UpdateModelColor_ByValAnim();
        }
    }

    public void TweenSpeed(float fSpeed, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
        ////////anim
        float fSrc = 0.0f;
        // Starts from the system's actual playback speed rather than from m_fSpeedNow.
        fSrc = m_particleSystem.playbackSpeed;
        m_pSpeedAnim.Animate(fSrc, fSpeed, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.OLEASEINOUT : OlValueAnimator.eEASETYPE.OLEASELINEAR, fVal );

        //Override Time
        if (bOverrideTime)
        {
            m_pSpeedAnim.SetTimeNow(fOverrideTime);
        }

        //door
        if (fDuration <= 0 || bOverrideTime)
        {
            _UpdateModelSpeed_ByValAnim();
        }
    }

    public void TweenItemSize(float fItemSize, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
        ////////anim
        m_pItemSizeAnim.Animate(m_fItemSize, fItemSize, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.OLEASEINOUT : OlValueAnimator.eEASETYPE.OLEASELINEAR, fVal);

        //Override Time
        if (bOverrideTime)
        {
            m_pItemSizeAnim.SetTimeNow(fOverrideTime);
        }

        //door
        if (fDuration <= 0 || bOverrideTime)
        {
            _UpdateModelItemSize_ByValAnim();
        }
    }

    public void SetRandomColor(List<Color> pColors)
    {
        // With fewer than two colors random coloring turns off, but the array is still replaced.
        m_bRandomColor = pColors.Count >= 2;
        m_pColors = pColors.ToArray();
    }

    public void ResetRandomColor()
    {
        m_bRandomColor = false;
        // Start color goes back to white; colors already emitted keep theirs.
        m_particleSystem.startColor = Color.white;
    }

    public void SetPosition(Vector3 vPosition)
    {
        m_particleSystem.transform.localPosition = vPosition;
    }
   
    public void SetItemSize(float fSize)
    {
        // A running item-size tween will overwrite this value on the next Update.
        m_fItemSize = fSize;
        ParticleSystem.SizeOverLifetimeModule size = m_particleSystem.sizeOverLifetime;
        size.size = new ParticleSystem.MinMaxCurve(m_vInitSizeScalar.x * m_fItemSize, m_vInitSizeScalar.y * m_fItemSize);
    }

    public void SetEmmisisonRate(float fRate)
    {
        ParticleSystem.EmissionModule emitModule = m_particleSystem.emission;
        // A single constant rate replaces any curve set on the prefab.
        emitModule.rate = new ParticleSystem.MinMaxCurve(fRate);
    }

    public void SetShapeBox(Vector3 vSize)
    {
        ParticleSystem.ShapeModule shapeModule = m_particleSystem.shape;
        shapeModule.box = vSize;
    }

    public void SetTexture(int sIndex)
    {
        // Index must be within the list given to Init; the texture goes on the shared material.
        m_chachedRenderer.sharedMaterial.SetTexture(OlDef.s_SHADERPARAM_MAINTEX, m_pTextureList[sIndex]);
    }

    public void SetShader(eSHADER m_ShaderMode)
    {
        string strShaderName = (m_ShaderMode == eSHADER.ADDITIVE) ? OlDef.s_SHADERNAME_FALLINGPARTICLE_ADDITIVE : OlDef.s_SHADERNAME_FALLINGPARTICLE_ALPHABLEND;
        // The shader is looked up by name, choosing between the additive and alpha-blend names in
        // OlDef.
        Shader pShader = Shader.Find(strShaderName);
        m_chachedRenderer.sharedMaterial.shader = pShader;
    }

    public void Play()
    {
        if (m_particleSystem != null)
        {
            m_particleSystem.Play();
        }
    }

    public void Stop()
    {
        if (m_particleSystem != null)
        {
            m_particleSystem.Stop();
        }
    }

    /// <summary>
    /// Restores the defaults only while the system is not playing; a playing system is left
    /// untouched.
    /// </summary>
    public void Reset()
    {
        if (m_particleSystem == null)
        {
            return;
        }

        //check
        if (m_particleSystem.isPlaying == true)
        {
            return;
        }

        // Zero duration makes the white color apply at once.
        this.TweenColor(Color.white, 0.0f, false, 0.0f);
        this.SetTexture(0);
        this.SetShader(eSHADER.ADDITIVE);
        this.SetVelocityLifetimeCurve();
    }

    public bool CheckCreate()
    {
        bool bIsCreated = (m_particleSystem != null);
        return bIsCreated;
    }

    /// <summary>
    /// Builds a sideways sway and a downward drift for the particles' velocity over their lifetime.
    /// </summary>
    public void SetVelocityLifetimeCurve()
    {
        //생성
        float fEachBegin = 0.25f;
        int nKeyCount = 5;
        Keyframe[] keyFrames = new Keyframe[nKeyCount];
        for (int i = 0; i < nKeyCount; ++i)
        {
            // Keys sit at times 0, 0.25, 0.5, 0.75 and 1; cos of (i+1)π gives -1, 1, -1, 1, -1, so
            // the values are -0.5, 0.5, -0.5, 0.5, -0.5.
            float fTheta = ((float)i + 1) * Mathf.PI;
            keyFrames[i] = new Keyframe(i * fEachBegin, Mathf.Cos(fTheta) * 0.5f);
        }
        AnimationCurve animCurveSinWaveFlat = new AnimationCurve(keyFrames);
        AnimationCurve animCurveFlat = new AnimationCurve(
            new Keyframe(0.0f, 0.0f),
            new Keyframe(0.0f, 0.0f));
        // Multiplier 1 with two curves picks each particle's velocity at random between the flat
        // zero curve and the wave.
        ParticleSystem.MinMaxCurve minMaxCurveSinWaveFlat = new ParticleSystem.MinMaxCurve(1.0f,
            animCurveSinWaveFlat,
            animCurveFlat);

        //적용
        ParticleSystem.VelocityOverLifetimeModule velocity = m_particleSystem.velocityOverLifetime;
        // X and Z share the same curve, so the sideways sway follows the same wave on both axes.
        velocity.x = minMaxCurveSinWaveFlat;
        velocity.z = minMaxCurveSinWaveFlat;

        AnimationCurve animCurveDrop = new AnimationCurve(
            new Keyframe(0.0f, -0.3f),
            new Keyframe(1.0f, -0.3f));
        AnimationCurve animCurveDrop2 = new AnimationCurve(
            new Keyframe(0.0f, -1.0f),
            new Keyframe(1.0f, -1.0f));
        // Vertical velocity is a random constant between -0.3 and -1.0, so every particle falls at
        // its own steady speed.
        velocity.y = new ParticleSystem.MinMaxCurve(1.0f,
                animCurveDrop,
                animCurveDrop2);
    }

    public void SetVelocityLifetimeConst(Vector3 vPos)
    {
        //적용
        ParticleSystem.VelocityOverLifetimeModule velocity = m_particleSystem.velocityOverLifetime;
        // Replaces the sway curves with one fixed velocity on each axis.
        velocity.x = new ParticleSystem.MinMaxCurve(vPos.x);
        velocity.y = new ParticleSystem.MinMaxCurve(vPos.y);
        velocity.z = new ParticleSystem.MinMaxCurve(vPos.z);
    }

    public bool IsPlaying()
    {
        // Returns false before Create as well as when the system is stopped.
        return (m_particleSystem != null) && m_particleSystem.isPlaying;
    }
}
