/*
 * Drives the back screen's materials from a stage controller. It uses a tweened tint colour and,
 * on the normal path, a mask brightness that can depend on camera distance. Init must run first:
 * it fills the renderer list through the base class and switches every material to the back screen
 * shader. It also binds either the render textures passed in or, on low spec hardware, textures
 * pulled from the camera render controller. MainUpdate then advances the colour tween each frame
 * and writes it out on the path that matches the hardware spec. OnDestroy puts back a replaced
 * shader and resets the written parameters.
 */
using UnityEngine;

public class OlStageControllerBackscreen : OlStageControllerBase
{
    /// <summary>
    /// When true, _UpdateShader writes a distance-based mask brightness, and _ResetShader writes
    /// the minimum brightness back on teardown.
    /// </summary>
    bool m_bCheckCamDist;
    /// <summary>
    /// Holds a shader that was swapped out for the back screen shader, so _ResetShader can put it
    /// back; each swap overwrites it.
    /// </summary>
    Shader m_pResetShader;
    /// <summary>
    /// Set only by _InitShader_LowSpec; the low spec path in MainUpdate does nothing while it is
    /// null.
    /// </summary>
    OlCameraControllerRT m_pCameraRT;



    Color m_ColorNow = Color.white;
    Vector2 m_vFilterTiling = new Vector2(1f, 1f);


    /// <summary>
    /// Last low-res texture bound to _MainTex, so the texture is rebound only when the camera
    /// controller hands out a different one.
    /// </summary>
    Texture2D m_pLowTexPrev;




    public void Start()
    {

    }

    public override void ErrorCheckShader()
    {
        _ErrorCheckShader(new string[] { OlDef.s_SHADERNAME_BACKSCREEN });
    }

    public override void OnDestroy()
    {
        _ResetShader();
    }

    public void Update()
    {
        MainUpdate();
    }


    /// <summary>
    /// The tween is stepped only while it runs, so m_ColorNow keeps its final value after the tween
    /// ends.
    /// </summary>
    public override void MainUpdate()
    {
        if (!m_pValAnim.IsEnd())
        {
            m_pValAnim.MainUpdate();

            _UpdateModelColor_ByValAnim();
        }



        // Low spec binds the camera controller's textures directly each frame instead of the
        // render textures given to Init.
        if (OlDef.IsHardwareSpec_LOW())
        {
            // LOWスペックだとリアルタイム更新を行うと
            // GPUがパンク気味＆モバイルと比較して秒間の映像ＦＰＳが低くなり
            //  レンダーターゲット側とアンマッチが起こるので直接ハードコードでパスをつなげる

            if (m_pCameraRT != null)
            { _UpdateShader_LowSpec(m_pCameraRT.GetActiveLowResTex(), m_pCameraRT.GetFilterTex()); }
        }
        else
        {
            _UpdateShader(m_bCheckCamDist);
        }
    }






    /// <summary>
    /// Maps camera distance linearly from the distance range onto the brightness range. Example
    /// with a distance range of (10,30) and a brightness range of (0.2,1): a distance of 20 gives
    /// mag 0.5 and a result of 0.6.
    /// </summary>
    float _ComputeScreenMaskBrightness_BasedOnCameraDistance()
    {
        // マスク量をカメラの距離をもとに計算する

        Camera pCamera = OmniLiveManager.GetLiveCamera();
        Vector3 vCamPos = pCamera.transform.position;

        Vector3 vBSPos = transform.position;

        // Holds the plain distance (magnitude), not its square.
        float sqCamDist = (vCamPos - vBSPos).magnitude;


        float diff = OlDef.s_BACKSCREEN_CAMERADIST_MINMAX.y - OlDef.s_BACKSCREEN_CAMERADIST_MINMAX.x;
        // An empty or inverted distance range gives mag 0, which yields the minimum brightness.
        float mag = diff <= 0f ? 0f : (sqCamDist - OlDef.s_BACKSCREEN_CAMERADIST_MINMAX.x)/diff;


        // ↓計算結果が０．０ｆまで落ちないことがあるのでClamp
        mag = Mathf.Clamp(mag,0, 1);


        float diff2 = OlDef.s_BACKSCREEN_MASKBRIGHT_MINMAX.y - OlDef.s_BACKSCREEN_MASKBRIGHT_MINMAX.x;
        
        
        
        float fResult = OlDef.s_BACKSCREEN_MASKBRIGHT_MINMAX.x + mag * diff2;



        // ↓設定値をミスったときに予期せず範囲外の値にならないようにするためにClamp
        fResult = Mathf.Clamp(fResult, 0f, 1f);

        return fResult;
    }


    /// <summary>
    /// Writes to sharedMaterials, so every renderer that shares one of these materials picks up the
    /// change.
    /// </summary>
    void _UpdateShader(bool bComputeCameraDist)
    {
        float fMaskBright = 0f;
        if (bComputeCameraDist)
        {
            fMaskBright = _ComputeScreenMaskBrightness_BasedOnCameraDistance();
        }


        // The mask brightness is computed once above and reused for every material in this loop.
        for (int lp = 0; lp < m_pRendererList.Count; ++lp)
        {
            Material[] pMats = m_pRendererList[lp].sharedMaterials;
            for (int lp2 = 0; lp2 < pMats.Length; ++lp2)
            {
                if (OlDef.CheckNullMaterial(m_pRendererList[lp], pMats[lp2])) { continue; }


                if (bComputeCameraDist)
                { pMats[lp2].SetFloat(OlDef.s_SHADERPARAM_MASKBRIGHT, fMaskBright);}


                pMats[lp2].SetColor(OlDef.s_SHADERPARAM_COLOR, m_ColorNow);
            }
        }
    }

    /// <summary>
    /// Used on the normal spec path only; it binds the main and mask render textures with the mask
    /// tiling reset to 1x1.
    /// </summary>
    void _InitShader(RenderTexture pTexMain, RenderTexture pTexFilter)
    {
        for (int lp = 0; lp < m_pRendererList.Count; ++lp)
        {
            Material[] pMats = m_pRendererList[lp].sharedMaterials;
            for (int lp2 = 0; lp2 < pMats.Length; ++lp2)
            {
                if (OlDef.CheckNullMaterial(m_pRendererList[lp], pMats[lp2])) { continue; }


                // Only materials not already using the back screen shader are switched, and the
                // shader they had is kept for restoring later.
                if (pMats[lp2].shader.name != OlDef.s_SHADERNAME_BACKSCREEN)
                {
                    m_pResetShader = pMats[lp2].shader;
                    pMats[lp2].shader = Shader.Find(OlDef.s_SHADERNAME_BACKSCREEN);
                }

                pMats[lp2].SetTexture("_MainTex", pTexMain);

                pMats[lp2].SetTexture("_MaskTex", pTexFilter);

                pMats[lp2].SetTextureScale("_MaskTex", new Vector2(1f, 1f));
            }
        }
    }

    /// <summary>
    /// The kept shader is reassigned on the first non-null material reached and then cleared, so
    /// later materials keep their current shader.
    /// </summary>
    void _ResetShader()
    {
        for (int lp = 0; lp < m_pRendererList.Count; ++lp)
        {
            Material[] pMats = m_pRendererList[lp].sharedMaterials;
            for (int lp2 = 0; lp2 < pMats.Length; ++lp2)
            {
                if (OlDef.CheckNullMaterial(m_pRendererList[lp], pMats[lp2])) { continue; }


                if (m_pResetShader != null)
                {
                    pMats[lp2].shader = m_pResetShader;
                    m_pResetShader = null;
                }


                if (m_bCheckCamDist)
                { pMats[lp2].SetFloat(OlDef.s_SHADERPARAM_MASKBRIGHT, OlDef.s_BACKSCREEN_MASKBRIGHT_MINMAX.x); }


                pMats[lp2].SetColor(OlDef.s_SHADERPARAM_COLOR, Color.white);
            }
        }
    }






    /// <summary>
    /// Writes the colour every call, but rebinds _MainTex only when the texture differs from the
    /// previous call. A first call with a non-null texture always binds it, because the field
    /// starts null.
    /// </summary>
    void _UpdateShader_LowSpec(Texture2D pLowTex, Texture2D pFilterTex)
    {
        bool bNoticeChanged = false;
        if (m_pLowTexPrev != pLowTex)
        {
            m_pLowTexPrev = pLowTex;
            bNoticeChanged = true;
        }


        for (int lp = 0; lp < m_pRendererList.Count; ++lp)
        {
            Material[] pMats = m_pRendererList[lp].sharedMaterials;
            for (int lp2 = 0; lp2 < pMats.Length; ++lp2)
            {
                if (OlDef.CheckNullMaterial(m_pRendererList[lp], pMats[lp2])) { continue; }

                // 低スペック時のみ毎フレーム更新するパラメータ
                pMats[lp2].SetColor(OlDef.s_SHADERPARAM_COLOR, m_ColorNow);


                // 以下静的更新
                if (pMats[lp2].shader.name != OlDef.s_SHADERNAME_BACKSCREEN)
                {
                    m_pResetShader = pMats[lp2].shader;
                    pMats[lp2].shader = Shader.Find(OlDef.s_SHADERNAME_BACKSCREEN);
                }

                if (bNoticeChanged)
                {    pMats[lp2].SetTexture("_MainTex", pLowTex);}


                pMats[lp2].SetTexture("_MaskTex", pFilterTex);
                pMats[lp2].SetTextureScale("_MaskTex", m_vFilterTiling);
            }
        }
    }

    /// <summary>
    /// The mask tiling is the manager's filter material scale times a multiplier. The first texture
    /// binding happens here at once, so the screen does not wait for the first MainUpdate.
    /// </summary>
    void _InitShader_LowSpec(OlCameraControllerRT pCamRT)
    {
        m_pCameraRT = pCamRT;


        Material pMat = OmniLiveManager.I.matFilter;
        if (pMat != null)
        {
            m_vFilterTiling = pMat.mainTextureScale * OlDef.s_BACKSCREEN_FILTER_TILING_MULTIPLIER;
        }


        if (m_pCameraRT != null)
        {
            _UpdateShader_LowSpec(m_pCameraRT.GetActiveLowResTex(), m_pCameraRT.GetFilterTex());
        }
    }








    /// <summary>
    /// Copies the tween's current Vec4 into m_ColorNow; the shader receives it on the next write
    /// pass.
    /// </summary>
    void _UpdateModelColor_ByValAnim()
    {
        Vector4 vColor = m_pValAnim.GetResultVec4();

        m_ColorNow = OlDef.Vec4ToColor(vColor);
    }









    // ================================================================
    // public common functions.
    // ================================================================
    public override void Init(GameObject pStagePrefab, params object[] pArgs)
    {
        // The base Init must run first, because it fills m_pRendererList, which every shader pass
        // here walks.
        base.Init(pStagePrefab);


        m_eType = OlDef.eSTAGETYPE.BACKSCREEN;


        // Arguments in order: main RenderTexture, filter RenderTexture, OlCameraControllerRT. The
        // casts throw InvalidCastException on wrong types.
        if (pArgs.Length >= 3)
        {
            RenderTexture pTexMain = (RenderTexture)pArgs[0];
            RenderTexture pTexFilter = (RenderTexture)pArgs[1];
            OlCameraControllerRT pCamRT = (OlCameraControllerRT)pArgs[2];

            m_pResetShader = null;


            if (OlDef.IsHardwareSpec_LOW())
            { _InitShader_LowSpec(pCamRT); }
            else
            {_InitShader(pTexMain, pTexFilter);}
        }
        else
        {
            // With too few arguments no shader setup happens; only an error text listing the
            // expected arguments is built.
            string[] pArgName =
            {
                "RenderTexture Main",
                "RenderTexture Filter",
                "OlCameraControllerRT"
            };

            string pErrorMessage = "[OlStageControllerBackscreen] Need " + pArgName.Length + "Arguments :\n";

            for (int lp = 0; lp < pArgName.Length; ++lp)
            {
                pErrorMessage = pErrorMessage + pArgName[lp] + "\n";
            }
        }




    }




    /// <summary>
    /// The tween starts from the current colour, so a new tween continues smoothly from a running
    /// one.
    /// </summary>
    public void TweenColor(Color pDstColor, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
    {
        Vector4 vColorOld = OlDef.ColorToVec4(m_ColorNow);
        Vector4 vColorNew = OlDef.ColorToVec4(pDstColor);


        m_pValAnim.AnimateVec4(vColorOld, vColorNew, fDuration, bEaseInOut? OlValueAnimator.eEASETYPE.EASEINOUT :  OlValueAnimator.eEASETYPE.LINEAR, fVal);
        if (bOverrideTime){m_pValAnim.SetTimeNow(fOverrideTime);}


        // A zero duration or a forced time writes the colour at once instead of waiting for the
        // next Update. It passes false so the mask brightness is left unchanged.
        if (fDuration <= 0f || bOverrideTime)
        {
            _UpdateModelColor_ByValAnim();
            _UpdateShader(false);
        }
    }

    // ================================================================
    // public variables.
    // ================================================================
    // none.





    // ================================================================
    // private variables.
    // ================================================================
    // none.





    // ================================================================
    // hook or override functions.
    // ================================================================
    // none.





    // ================================================================
    // private functions.
    // ================================================================
    // none.

    public Color GetColorNow()
    {
        return m_ColorNow;
    }
}
