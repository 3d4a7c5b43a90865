/*
 * Applies a two-pass Gaussian blur from the camera's image callback. A horizontal pass writes into
 * one downsampled temporary texture, and a vertical pass writes straight into the destination. The
 * base class's OnPreCull makes a linear depth texture each frame; it is bound to the blur material
 * when present and released at the end of the callback.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class OmniGaussBlur : OmniPostprocess
{
    [Header("Param:")]
    [Range(0.0f, 8.0f)]
    public int blurDownsample;
    [Range(0.0f, 2.0f)]
    public float maxBlurRadius = 1.0f;

    private Material _blurMaterial;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        CreateMaterialsIfNeeded();
        UpdateMaterialsPublicProperties();


        FilterMode filterMode = FilterMode.Trilinear;
     

        // The depth texture comes from the base class's OnPreCull in the same frame.
        if (_linearDepthTexture)
        {
            _blurMaterial.SetTexture("_LinearDepthTex", _linearDepthTexture);
        }


        int rtDownSample = blurDownsample + 1;
        int rtW = source.width / rtDownSample;
        int rtH = source.height / rtDownSample;

        // A single temporary texture is enough, because the second pass writes straight into the
        // destination.
        RenderTexture rt1 = _GetTemporaryRT(rtW, rtH);
        rt1.filterMode = filterMode;


      
        _blurMaterial.SetVector("_TexelOffsetScale", new Vector4(maxBlurRadius / source.width, 0, 0, 0));
        Graphics.Blit(source, rt1, _blurMaterial);
   



        _blurMaterial.SetVector("_TexelOffsetScale", new Vector4(0, maxBlurRadius / source.height, 0, 0));
        Graphics.Blit(rt1, destination, _blurMaterial);




        RenderTexture.ReleaseTemporary(rt1);
        // Releases the depth texture obtained in OnPreCull, which pairs each frame's GetTemporary
        // with a release.
        RenderTexture.ReleaseTemporary(_linearDepthTexture);
    }





    protected override void CreateMaterialsIfNeeded()
    {
        if (_blurMaterial == null)
        {
            _blurMaterial = new Material(Shader.Find("omni/GaussBlur"));
            _blurMaterial.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    protected override void DestroyMaterials()
    {
        DestroyImmediate(_blurMaterial);
        _blurMaterial = null;
    }

    protected override void UpdateMaterialsPublicProperties()
    {
    }
}
