/*
 * Plays one timed cut scene. _Init builds everything from one parameter object: a keyframed
 * camera, character and prop animations, an optional serif text animation, an optional 2D effect
 * and a sound-effect player. SetActive(true) rewinds and starts it all. The owner must then call
 * MainUpdate once per frame, because the camera, serif, audio and flow timer advance only there.
 * The flow timer counts up to the show duration and then switches to END, which IsEnd reports;
 * SetActive(false) stops everything, puts back the cached field of view and forces END.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class OlKizunaCut : MonoBehaviour
{
    /// <summary>
    /// Gates MainUpdate; it is assigned only at the end of SetActive, so nothing advances before
    /// SetActive(true).
    /// </summary>
    private bool m_bPlaying = false;

    // Some UI stuffs are to be hidden during play.
    public bool bHideStagesEtc = false;

    // For collecting cloth simulation.
    private List<OlClothManager> m_pClothManagers = new List<OlClothManager>();

    //------------------
    // Flow Parameters
    //------------------
    public enum eFLOW
    {
        SHOW_KIZUNA = 0,
        END
    }

    private eFLOW m_eFlow = eFLOW.SHOW_KIZUNA;  // FLOW tracking
    private eFLOW m_eFlowPrev = eFLOW.END;  // FLOW tracking, previous frame
    /// <summary>
    /// Elapsed seconds per flow, indexed by (int)eFLOW. Both arrays hold a single slot, so only
    /// SHOW_KIZUNA can be passed to _ProcessFlowTime.
    /// </summary>
    private float[] m_pCounter_Flow = new float[1];   // FLOW counter
    /// <summary>
    /// Seconds each timed flow lasts, filled from fDurShow in _Init.
    /// </summary>
    private float[] m_pDuration = new float[1];   // FLOW Duration info

    //------------------
    // Cameras
    //------------------
    private OlCameraCommon m_pCamKizuna = new OlCameraCommon();
    /// <summary>
    /// Field of view applied to the camera by SetActive(true).
    /// </summary>
    private float m_fCamKizunaPers = OlDef.s_fKIZUNA_CAMERAPERS;    // Picked camera perspective fOV value.
    //
    private float m_fCacheCamPers = OlDef.s_fKIZUNA_CAMERAPERS;              // For camera effect cache

    //------------------
    // Charas and Props
    //------------------
    private List<OlAnimation> m_pCharaPrefabs = new List<OlAnimation>();  // CharaAnim List
    private List<OlAnimation> m_pProps = new List<OlAnimation>();    // Prop List

    //------------------
    // Serif effect
    //------------------
    private OlDelayedAnimPrefab m_pSerifAnim = null;

    //------------------
    // 2D stuffs
    //------------------
    private Texture2D m_pTexForBG2D = null;
    /// <summary>
    /// Set only through SetFrustumBoardPointer; while it is null, SetActive never shows the
    /// background texture.
    /// </summary>
    private OlFrustumBoard m_pFrustBoardPointer = null;

    // Effect anims
    private OlAnimation m_pAnim2D = null;

    //------------------
    // Sound Effects
    //------------------
    private OlAudioPlayer m_pAudioSE = null;


    // Use this for initialization
    public void Start()
    {
    }

    public void OnDestroy()
    {
        // Unity calls OnDestroy, and this forwards to the explicit cleanup so the serif object and
        // the audio player go away with the cut.
        Destroy();
    }

    public void Destroy()
    {
        // Destroy serif anim prefab
        if (m_pSerifAnim != null)
        {
            // The serif object is parented under the 2D manager's root rather than this object, so
            // it must be destroyed here or it would outlive the cut.
            Destroy(m_pSerifAnim.gameObject);
        }
        m_pSerifAnim = null;

        // Destroy AudioPlayer
        if (m_pAudioSE != null)
        {
            Destroy(m_pAudioSE.gameObject);
            m_pAudioSE = null;
        }
    }


    public void MainUpdate()
    {
        // MainUpdate does nothing until SetActive(true) has run, and again after SetActive(false).
        if (!m_bPlaying)
        {
            return;
        }

        m_pCamKizuna.MainUpdate();

        // Update serif's animation
        if (m_pSerifAnim != null)
        {
            m_pSerifAnim.MainUpdate();
        }

        // Update sound effects
        if (m_pAudioSE != null)
        {
            // IsEnd is checked before _ProcessFlow runs below. The sound effects are therefore
            // stopped on the frame after the flow reaches END, and on every later frame while
            // still playing.
            if (IsEnd())
            {
                m_pAudioSE.Stop(OlAudioPlayer.eAUDIOTYPE.SE);
            }

            m_pAudioSE.MainUpdate();
        }

        _ProcessFlow();
    }

    //----------------------------
    // Private Functions
    //----------------------------
    private void _CollectClothManagerRecurse(GameObject pObj)
    {
        // This is a depth-first walk over the object and all of its descendants, including
        // inactive ones, because transform children are listed regardless of active state.
        // GetComponent finds only the first OlClothManager on each object. Results are appended to
        // m_pClothManagers, which is not cleared here.
        OlClothManager pCloth = pObj.GetComponent<OlClothManager>();
        if (pCloth != null)
        {
            m_pClothManagers.Add(pCloth);
        }

        Transform pTransf = pObj.transform;
        int sChildCount = pTransf.childCount;
        for (int i = 0; i < sChildCount; i++)
        {
            _CollectClothManagerRecurse(pTransf.GetChild(i).gameObject);
        }
    }

    private void _ForceUpdateClothSimulation()
    {
        // Characters are forced to their current pose first, so the cloth fix that follows works
        // from that pose rather than the previous frame's.
        for (int i = 0; i < m_pCharaPrefabs.Count; i++)
        {
            m_pCharaPrefabs[i].ForceUpdateAnim();
        }

        for (int i = 0; i < m_pClothManagers.Count; i++)
        {
            m_pClothManagers[i].ForceFixClothBonePos();
        }
    }


    // A proper 'HACK' to deal with complex AnimBlend scenario
    private void _FacialFixAnimClipNames(AnimationClip pClipMain, AnimationClip pClipFacial)
    {
        // Example: a main clip "Idle" and a facial clip "Idle" leave the facial clip named
        // "Idle_FACIAL", so both can be added to one animation and told apart by name. The clip
        // object itself is renamed.
        if (pClipMain.name == pClipFacial.name)
        {
            pClipFacial.name = pClipFacial.name + "_FACIAL";
        }
    }

    private void _FacialInit(List<AnimationClip> pFacialClips, string pFacialBoneName)
    {
        // Facial clips pair with characters by index, and nothing is set up when the counts
        // differ. _Init builds the list with one entry per character pack, so the counts match
        // there. A null entry leaves that character without a blender.
        if (pFacialClips.Count == m_pCharaPrefabs.Count)
        {
            for (int i = 0; i < pFacialClips.Count; ++i)
            {
                if (pFacialClips[i] != null)
                {
                    AnimationClip pMainMotionClip = m_pCharaPrefabs[i].GetAnimationComponent().clip;
                    AnimationClip pFacialMotionClip = pFacialClips[i];

                    // HACK: Append "_FACIAL" when pClipMain and pClipFacial shares the same name!
                    _FacialFixAnimClipNames(pMainMotionClip, pFacialMotionClip);

                    // The rename above has to happen before AddClip and the blender Init, since
                    // both use the facial clip's name.
                    m_pCharaPrefabs[i].AddClip(pFacialMotionClip, false);

                    OlAnimBlender pBlender = OlDef.GameObjectAddComponent<OlAnimBlender>(m_pCharaPrefabs[i].gameObject);
                    pBlender.Init(m_pCharaPrefabs[i], pMainMotionClip.name, pFacialMotionClip.name, pFacialBoneName);
                }
            }
        }
    }


    private OlAudioPlayer _AudioInit(HpAudioAcb pAudioAcb, List<OlAudioKey> pKeys, string pObjName = "AudioPlayer")
    {
        OlAudioPlayer pPlayer = null;

        // Returns null and creates nothing when either the cue bank or the key list is missing;
        // every later use of m_pAudioSE checks for null. Playback starts right away here, and
        // SetActive(true) calls Play again.
        if (pAudioAcb != null && pKeys != null)
        {
            GameObject pObj = new GameObject(pObjName);
            pPlayer = OlDef.GameObjectAddComponent<OlAudioPlayer>(pObj);
            // Parenting the player under this object means SetActive(false) deactivates it
            // together with the cut.
            pPlayer.transform.SetParent(transform, false);

            pPlayer.useMainUpdateInstead = true;
            pPlayer.autoPauseByTimeScale = true;

            pPlayer.audioKeyList = pKeys;
            pPlayer.Init(pAudioAcb);
            pPlayer.Play();
        }

        return pPlayer;
    }



    //-------------------------
    // FLOW 조절 functions
    //-------------------------
    private float _ProcessFlowTime(eFLOW eFlowToProcess)
    {
        // Example: with a duration of 3, a counter of 2.98 and a deltaTime of 0.033, the counter
        // reaches 3.013. The method returns 0.013 and clamps the counter back to 3. While the flow
        // is still running, the return value is negative.
        m_pCounter_Flow[(int)eFlowToProcess] += Time.deltaTime;

        float fTimeOver = m_pCounter_Flow[(int)eFlowToProcess] - m_pDuration[(int)eFlowToProcess];
        if (fTimeOver >= 0f)
        {
            m_pCounter_Flow[(int)eFlowToProcess] = m_pDuration[(int)eFlowToProcess];
        }

        return fTimeOver;
    }


    private void _ProcessFlow()
    {
        // The state is snapshotted before the switch, so m_eFlowPrev records where this frame
        // began even when the switch changes m_eFlow.
        eFLOW eFlowCurrent = m_eFlow;

        // ----------------------------
        // BEGIN flow processing
        // ----------------------------
        switch (m_eFlow)
        {
            // -----------------
            // SHOW KIZUNA FLOW
            // -----------------
            case eFLOW.SHOW_KIZUNA:
                {
                    // ------------------------------------------------
                    // Control for FLOW End
                    // ------------------------------------------------
                    {
                        float fTimeOver = _ProcessFlowTime(eFLOW.SHOW_KIZUNA);
                        if (fTimeOver >= 0f)
                        {
                            // Once the duration is reached the flow moves to END. The END case
                            // counts no time, so the counter stays clamped at the duration.
                            m_eFlow = eFLOW.END;
                        }
                    }
                }
                break;

            // ---------
            // END flow
            // ---------
            case eFLOW.END:
                break;
        };
        // ----------------------------
        // END flow processing
        // ----------------------------


        m_eFlowPrev = eFlowCurrent;
    }

    //---------------------------
    // Creation Related Functions
    //---------------------------
    public static OlKizunaCut Create(OlKizunaCutParam pParam, string pObjName = "[OlKizunaCut]")
    {
        GameObject pObj = new GameObject(pObjName);
        // Awake and Start are empty, so the component is ready only after _Init. The new object
        // stays active, with m_bPlaying false, until the caller uses SetActive.
        OlKizunaCut pInst = pObj.AddComponent<OlKizunaCut>() as OlKizunaCut;
        pInst._Init(pParam);

        return pInst;
    }

    private void _Init(OlKizunaCutParam pParam)
    {
        bHideStagesEtc = pParam.bHideStageEtc;

        // Set first FLOW
        m_eFlow = eFLOW.SHOW_KIZUNA;
        m_eFlowPrev = eFLOW.END;
        m_bPlaying = false;

        // Init(Reset) all FLOW counters
        for (int i = 0; i < m_pCounter_Flow.Length; i++)
        {
            // Zeroing the counters here and in SetActive(false) is the only place elapsed time is
            // reset.
            m_pCounter_Flow[i] = 0f;
        }

        // Init FLOW Duration info
        m_pDuration[(int)eFLOW.SHOW_KIZUNA] = pParam.fDurShow;

        {
            Camera pMainCam = null;
            // The live manager's camera is used when its instance exists; otherwise the scene's
            // main camera is used.
            if (OmniLiveManager.I != null)
            {
                pMainCam = OmniLiveManager.GetLiveCamera();
            }
            else
            {
                pMainCam = Camera.main;
            }

            // Init Cam
            m_pCamKizuna = new OlCameraCommon();
            m_pCamKizuna.Init_TypePos(pMainCam, pParam.pCamPrefab, pParam.pCamBoneName, OlCameraCommon.eANIMTYPE.DIGITAL_STANDARD);

            // Kizuna's main camera
            m_pCamKizuna.GetCameraAnimDigital().transform.SetParent(transform, false);

            // fOV
            m_fCamKizunaPers = pParam.fCamPers;
        }

        // Charas
        {
            // Each character pack's existing object gets an OlAnimation and is parented here
            // without keeping its world position. Its world position is then set to vPos.
            m_pCharaPrefabs = new List<OlAnimation>();
            for (int i = 0; i < pParam.pCharaPackList.Count; i++)
            {
                OlAnimation pSelAnimPrefab = OlDef.GameObjectAddComponent<OlAnimation>(pParam.pCharaPackList[i].charaAnim.gameObject);
                pSelAnimPrefab.transform.SetParent(transform, false);
                pSelAnimPrefab.transform.position = pParam.pCharaPackList[i].vPos;


                // Offset
                float fSkeletonSizeHack = pParam.pCharaPackList[i].fSkeletonSize - 1f;
                // Example: an fSkeletonSize of 1.2 raises the character by 0.2 on local y, while a
                // size of 1 adds no offset.
                Vector3 vOffset = new Vector3(0f, fSkeletonSizeHack, 0f);
                pSelAnimPrefab.transform.localPosition = pSelAnimPrefab.transform.localPosition + vOffset;

                m_pCharaPrefabs.Add(pSelAnimPrefab);

                // Search cloth recursively.
                _CollectClothManagerRecurse(pSelAnimPrefab.gameObject);

                // HACK mesh's bounding box issue
                List<Renderer> pCharaMeshRenderers = OlDef.ListUpRendererInsideGameObject(pSelAnimPrefab.gameObject);
                OlDef.HackMeshBounds(pCharaMeshRenderers, OlDef.s_vHACKMESHBOUND_SCALE.x, OlDef.s_vHACKMESHBOUND_SCALE.y, OlDef.s_vHACKMESHBOUND_SCALE.z);
                pCharaMeshRenderers.Clear();
            }

            _ForceUpdateClothSimulation();
        }

        // Props
        {
            for (int i = 0; i < pParam.pPropPrefabs.Count; i++)
            {
                // Props keep their prefab local transform, because SetParent is called with
                // worldPositionStays false and no position is assigned.
                OlAnimation pSelAnimPrefab = OlDef.GameObjectAddComponent<OlAnimation>(pParam.pPropPrefabs[i].gameObject);
                pSelAnimPrefab.transform.SetParent(transform, false);

                m_pProps.Add(pSelAnimPrefab);

                // HACK mesh's bounding box issue
                List<Renderer> pPropMeshRenderers = OlDef.ListUpRendererInsideGameObject(pSelAnimPrefab.gameObject);
                OlDef.HackMeshBounds(pPropMeshRenderers, OlDef.s_vHACKMESHBOUND_SCALE.x, OlDef.s_vHACKMESHBOUND_SCALE.y, OlDef.s_vHACKMESHBOUND_SCALE.z);
                pPropMeshRenderers.Clear();
            }
        }


        // Serif TextAnim
        {
            OlKizunaParamSerifAnim pSerifAnimParam = pParam.pSerifAnim;

            // The serif animation is built only when the 2D manager exists and a text texture is
            // given; otherwise m_pSerifAnim stays null and every later serif call is skipped.
            if (Ol2DManager.I != null)
            {
                if (pSerifAnimParam.pTextTex != null)
                {
                    m_pSerifAnim = OlDelayedAnimPrefab.Create(pSerifAnimParam.pAnimPrefab, pSerifAnimParam.pTextTex, pSerifAnimParam.pTextObjName,
                                                              pSerifAnimParam.fDelay, "KizunaSerifAnim");
                    // Serif frames then advance only through the m_pSerifAnim.MainUpdate call in
                    // this class's MainUpdate.
                    m_pSerifAnim.useMainUpdateInsteadOfUpdate = true;
                    m_pSerifAnim.transform.SetParent(Ol2DManager.I.rootPERFORMANCE.transform);
                    m_pSerifAnim.transform.localPosition = Vector3.zero;
                    m_pSerifAnim.transform.localScale = Vector3.one;
                }
            }
        }

        // Fx 2D
        if (pParam.pFx2D != null && Ol2DManager.I != null)
        {
            // The 2D effect is parented under the 2D manager's root, outside this object, which is
            // why SetActive toggles its GameObject directly.
            m_pAnim2D = OlDef.GameObjectAddComponent<OlAnimation>(pParam.pFx2D.gameObject);
            m_pAnim2D.transform.SetParent(Ol2DManager.I.rootPERFORMANCE.transform, false);
        }

        // Texture : BG2D
        if (pParam.pTexForBG2D != null)
        {
            m_pTexForBG2D = pParam.pTexForBG2D;
        }

        // Setup facial anims
        List<AnimationClip> pFacialClips = new List<AnimationClip>();
        // One facial entry per character pack, null where a pack has none, which keeps the indices
        // aligned with m_pCharaPrefabs.
        for (int i = 0; i < pParam.pCharaPackList.Count; i++)
        {
            pFacialClips.Add(pParam.pCharaPackList[i].charaFacial);
        }
        _FacialInit(pFacialClips, pParam.pFacialBoneName);


        // Play sounds
        {
            m_pAudioSE = _AudioInit(pParam.pSeAcb, pParam.pSeKeys, "AudioPlayer-SE");
        }
    }


    //------
    // Function for connecting UI and Play
    //------
    public void SetActive(bool bON)
    {
        // 내용 설정
        if (bON)
        {
            // The flow is rewound, but the counters are not reset here; they are zeroed only by
            // _Init and SetActive(false), so a replay needs SetActive(false) in between.
            m_eFlow = eFLOW.SHOW_KIZUNA;
            m_eFlowPrev = eFLOW.END;

            // Camera related

            // Cache camera effect, overwrite fOV
            m_fCacheCamPers = m_pCamKizuna.GetCamera().fieldOfView;
            // The current field of view is cached just above before being replaced, which lets
            // SetActive(false) restore it.
            m_pCamKizuna.SetCameraFieldOfView(m_fCamKizunaPers);

            m_pCamKizuna.GetCameraAnimDigital().Play(0f);

            // Character anim : Play!
            for (int i = 0; i < m_pCharaPrefabs.Count; i++)
            {
                // Characters start from time 0, and the cloth fix right after the loop snaps the
                // cloth to that first pose.
                if (m_pCharaPrefabs[i] != null)
                {
                    m_pCharaPrefabs[i].Play(0f);
                }
            }

            // Fix cloth position.
            _ForceUpdateClothSimulation();

            // Prop Anim : Play!
            for (int i = 0; i < m_pProps.Count; i++)
            {
                if (m_pProps[i] != null)
                {
                    m_pProps[i].Play(0f);
                }
            }

            // Serif anim
            if (m_pSerifAnim != null)
            {
                m_pSerifAnim.SetVisibiility(true);
                m_pSerifAnim.Play();
            }

            // 2D Effect anim
            if (m_pAnim2D != null)
            {
                m_pAnim2D.gameObject.SetActive(true);
                m_pAnim2D.Play(0f);
            }

            // FrustumBoard
            if (m_pTexForBG2D != null && m_pFrustBoardPointer != null)
            {
                // The background board is shown only when both a texture and a board pointer are
                // set, so SetFrustumBoardPointer has to come before SetActive(true).
                m_pFrustBoardPointer.SetTexture(m_pTexForBG2D);
                m_pFrustBoardPointer.billboardDist = OlDef.s_FRUSTUMBOARD_DIST;

                m_pFrustBoardPointer.SetQuadVisibility(true);
            }

            // SE
            if (m_pAudioSE != null)
            {
                m_pAudioSE.Play();
            }
        }
        // 내용 초기화
        else
        {
            // This restores the field of view cached by SetActive(true).
            m_pCamKizuna.SetCameraFieldOfView(m_fCacheCamPers);

            m_pCamKizuna.GetCameraAnimDigital().Stop();

            // Character Anim : Stop!
            for (int i = 0; i < m_pCharaPrefabs.Count; i++)
            {
                if (m_pCharaPrefabs[i] != null)
                {
                    m_pCharaPrefabs[i].Stop();
                }
            }

            // Prop Anim : Stop!
            for (int i = 0; i < m_pProps.Count; i++)
            {
                if (m_pProps[i] != null)
                {
                    m_pProps[i].Stop();
                }
            }

            // Serif anim
            if (m_pSerifAnim != null)
            {
                m_pSerifAnim.SetVisibiility(false);
                m_pSerifAnim.Stop();
            }

            // Flow : reset all counters
            for (int i = 0; i < m_pCounter_Flow.Length; i++)
            {
                m_pCounter_Flow[i] = 0f;
            }

            // Forcing END makes IsEnd return true while the cut is off.
            m_eFlow = eFLOW.END;
            m_eFlowPrev = eFLOW.END;


            // 2D Effect anim
            if (m_pAnim2D != null)
            {
                // The serif and the 2D effect sit under the 2D manager's root, so they are hidden
                // explicitly. Characters, props and the audio player are children of this object
                // and go inactive with it at the end of this method.
                m_pAnim2D.gameObject.SetActive(false);
                m_pAnim2D.Stop();
            }

            // FrustumBoard
            if (m_pTexForBG2D != null && m_pFrustBoardPointer != null)
            {
                m_pFrustBoardPointer.SetQuadVisibility(false);
            }

            // SE
            if (m_pAudioSE != null)
            {
                m_pAudioSE.Stop(OlAudioPlayer.eAUDIOTYPE.SE);
            }
        }

        m_bPlaying = bON;

        // Cam update ON/OFF
        m_pCamKizuna.EnableCamUpdate(bON);

        // This will set all children
        this.transform.gameObject.SetActive(bON);
    }

    // Set proper Frustum board pointer
    public void SetFrustumBoardPointer(OlFrustumBoard pFrustBoard)
    {
        // The pointer has to be set before SetActive(true) for the background texture to appear.
        m_pFrustBoardPointer = pFrustBoard;
    }

    public bool IsEnd()
    {
        // This is false after Create, because _Init starts in SHOW_KIZUNA.
        return (m_eFlow == eFLOW.END);
    }

    public Texture2D GetTexForBG2D()
    {
        return m_pTexForBG2D;
    }
}
