/*
 * Applies a depth of field effect from the camera's image callback. It blurs the source into a
 * downsampled texture in a horizontal pass and then a vertical pass. A DOF material then combines
 * the sharp source with that blurred texture, using focal distance and hardness. Materials are
 * created lazily by Init on first render and destroyed once on OnDestroy. The base class's
 * OnEnable, OnDisable and OnPreCull are overridden as empty, so this effect makes no linear depth
 * camera.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class OmniDepthOfField : OmniPostprocess
{
    [Header("Depth of Field")]
    public float focalDistance;
    public float hardness = 4.0f;

    [Header("Blur:")]
    [Range(0.0f, 8.0f)]
    public int blurDownsample;
    [Range(0.0f, 2.0f)]
    public float maxBlurRadius = 1.0f;
    

    //shader相关
    private Material m_blurMaterial;
    private Material m_dofMaterial;
    private bool m_bInitialized;
    


    /// <summary>
    /// Safe to call every frame: the guard flag means the depth texture flag is set and the
    /// materials are created once.
    /// </summary>
    public void Init()
    {
        if (!m_bInitialized)
        {
            if (_camera != null)
            {
                _camera.depthTextureMode |= DepthTextureMode.Depth;
            }

            CreateMaterialsIfNeeded();
            m_bInitialized = true;
        }
    }

    public void Destroy()
    {
        if (m_bInitialized)
        {
            DestroyMaterials();
            m_bInitialized = false;
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    void OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// Left empty so enabling does not create materials; Init does that on the first render.
    /// </summary>
    public override void OnEnable()
    {

    }

    public override void OnDisable()
    {
     
    }


    /// <summary>
    /// Left empty so the base class's linear depth render does not run for this effect.
    /// </summary>
    protected override void OnPreCull()
    {
        
    }

    /// <summary>
    /// blurDownsample adds 1 to make a divisor; for example, 1 on a 1920x1080 source gives 960x540
    /// targets. The texel offsets are still based on the full source size.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Init();
        UpdateMaterialsPublicProperties();

        int rtDownSample = blurDownsample + 1;
        int rtW = source.width / rtDownSample;
        int rtH = source.height / rtDownSample;

        RenderTexture rt1 = _GetTemporaryRT(rtW, rtH);
        RenderTexture rt2 = _GetTemporaryRT(rtW, rtH);
        rt2.filterMode = FilterMode.Trilinear;

        m_blurMaterial.SetVector("_TexelOffsetScale", new Vector4(maxBlurRadius / source.width, 0, 0, 0));
        Graphics.Blit(source, rt1, m_blurMaterial);

        m_blurMaterial.SetVector("_TexelOffsetScale", new Vector4(0, maxBlurRadius / source.height, 0, 0));
        Graphics.Blit(rt1, rt2, m_blurMaterial);

        // rt1 is released once the vertical pass has read it. rt2 must stay alive until the DOF
        // blit samples it.
        RenderTexture.ReleaseTemporary(rt1);
        
        m_dofMaterial.SetTexture("_BlurTex", rt2);
        Graphics.Blit(source,  destination, m_dofMaterial);
        
        RenderTexture.ReleaseTemporary(rt2);


    }


    /// <summary>
    /// Each material is created only if missing and hidden from saving, so repeated calls reuse
    /// them.
    /// </summary>
    protected override void CreateMaterialsIfNeeded()
    {
        if (m_blurMaterial == null)
        {
            m_blurMaterial = new Material(Shader.Find("omni/GaussBlurFast"));
            m_blurMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        if (m_dofMaterial == null)
        {
            m_dofMaterial = new Material(Shader.Find("omni/DOF"));
            m_dofMaterial.hideFlags = HideFlags.HideAndDontSave;
        }



    }

    protected override void DestroyMaterials()
    {
        if (m_blurMaterial != null) DestroyImmediate(m_blurMaterial);
        if (m_dofMaterial != null) DestroyImmediate(m_dofMaterial);

        m_blurMaterial = null;
        m_dofMaterial = null;

    }

    /// <summary>
    /// Only the DOF material has per-frame inputs; the blur material gets its offsets in
    /// OnRenderImage.
    /// </summary>
    protected override void UpdateMaterialsPublicProperties()
    {
        if (m_dofMaterial)
        {
            m_dofMaterial.SetFloat("_focalDist", focalDistance);
            m_dofMaterial.SetFloat("_hardness", hardness);

        }
    }


}
