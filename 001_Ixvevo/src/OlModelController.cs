/*
 * Drives one character model per instance. Create parents the character prefab under a new
 * controller object, and Init collects the prefab's renderers, cloth managers and an
 * OlAnimationLive wrapper; InitAnimClip then registers a dance clip and an optional facial clip,
 * and must run before MainUpdate because the facial step indexes m_pAnimClips. MainUpdate is not a
 * Unity message, so its owner must call it. Each call repairs cloth after show, visibility or
 * height changes, layers the facial clip over the dance clip, advances the color tween, matches
 * shader color to the global perform state and ticks the performance cuts. PlayPerformance
 * switches from dance to an outro, skill or kizuna cut and moves the model and its shadow;
 * StopPerformance, or the automatic end check, reverses that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モデルコントローラ
/// </summary>
public class OlModelController : MonoBehaviour
{

    /// <summary>
    /// Values index m_pAnimClips, and MAX is the number of slots InitAnimClip fills.
    /// </summary>
    public enum eCLIPTYPE
    {
        DANCE = 0,      // 0 - FOR DANCE
        FACIAL,         // 1 - FOR FACIAL

        MAX,
    };

    /// <summary>
    /// Added to the prefab in Init only when the prefab carries an Animation component.
    /// </summary>
    private OlAnimationLive m_pAnimation = null;
    private OlModelShadow m_pShadows = null;

    /// <summary>
    /// Both offsets are stored by PlayDanceAnim; _ProcessBlendFacialAnim adds the facial one to the
    /// dance time on every call.
    /// </summary>
    private float m_fOffsetTimeDance = 0f;
    private float m_fOffsetTimeFacial = 0f;

    private List<Renderer> m_pRendererList = new List<Renderer>();  // このコントローラに属する全レンダラ
    /// <summary>
    /// Color tween; its Vector4 result becomes m_ColorNow in _UpdateModelColor_ByValAnim.
    /// </summary>
    private OlValueAnimator m_pValAnim = new OlValueAnimator();
    private List<OlClothManager> m_pClothManagers = new List<OlClothManager>();

    /// <summary>
    /// Holds the enabled flag of the first renderer from the previous MainUpdate, so
    /// _FixClothOnShowHide can detect a false-to-true edge.
    /// </summary>
    private bool m_bShown = false;          // 見えているか
    /// <summary>
    /// Holds the isVisible flag of the first renderer from the previous MainUpdate.
    /// </summary>
    private bool m_bOnVisibleCalled = false;
    /// <summary>
    /// Rounded world Y from the previous MainUpdate, compared in _FixClothOnPerformanceState.
    /// </summary>
    private int m_sYPos = 0;
    /// <summary>
    /// Set when the show fix has already forced a cloth simulation, so the visibility fix skips a
    /// second one for the same appearance.
    /// </summary>
    private bool m_bClothFixedOnShow = false;

    private float m_fSkeletonScale = 1f;    // ボーンのスケール
    private float m_fHeightScale = 1f;      // 身長のスケール

    /// <summary>
    /// Latest tween color, reapplied to the renderers whenever the model returns to dance.
    /// </summary>
    private Color m_ColorNow = Color.white;
    private Transform m_pFacialBone = null;
    /// <summary>
    /// Ensures AddMixingTransform is registered on the facial state only once.
    /// </summary>
    private bool m_pFacialMixOnce = false;


    private Vector3 m_vWorldBasePos = new Vector3(); //　床に投影されたキャラクターの元の座標

    private OlDef.ePERFORMSTATE m_eState = OlDef.ePERFORMSTATE.DANCE;
    /// <summary>
    /// Starts at MAX, so the first global DANCE frame counts as a change and applies m_ColorNow.
    /// </summary>
    private OlDef.ePERFORMSTATE m_eGlobalStatePrev = OlDef.ePERFORMSTATE.MAX;
    private List<OlPerformanceCut> m_pPerfomOUTRO = null;
    private List<OlPerformanceCut> m_pPerformSKILL = null;
    /// <summary>
    /// The cut chosen by _ProcessPlayPerformance; StopPerformance leaves this reference set.
    /// </summary>
    private OlPerformanceCut m_pActivePerform = null;

    private OlKizunaCut m_pPerformKIZUNA = null;
    private OlKizunaCut m_pActiveKizuna = null;

    /// <summary>
    /// Empty until InitAnimClip runs; Init clears it.
    /// </summary>
    private List<AnimationClip> m_pAnimClips = new List<AnimationClip>();


    /// <summary>
    /// Starts at -1 so the first real facial time is never treated as a rewind.
    /// </summary>
    private float m_fFacialTimePrev = -1f;  // フェイシャルアニメが巻き戻ったことを検出するための前回時間
    private bool m_bAutoResetState = true;  // パフォーマンス終了時に自動的にダンスモードに復帰するかどうか（どの状態からでも終了条件を満たすと戻るようにする）

    /// <summary>
    /// 初期化
    /// </summary>
    public void Start()
    {

    }

    /// <summary>
    /// SetColor writes to shared materials, so the tint would stay on materials that other
    /// renderers also use; resetting to white undoes that.
    /// </summary>
    public void OnDestroy()
    {
        // シェーダを元に戻す
        _ResetModelShader();
    }
    
    /// <summary>
    /// メイン更新
    /// </summary>
    public void MainUpdate()
    {
        // パフォーマンス状態でのクロス位置壊れ防止
        _FixClothOnPerformanceState();

        // 表示済みフラグを更新、クロスのシミュレーションを強制計算、の処理
        _FixClothOnShowHide();

        //  遅すぎるOnBecameVisibleの弥縫策
        _FixClothOnBecameVisible_whichTooDamnLate();

        // フェイシャル合成
        _ProcessBlendFacialAnim();

        // 色アニメ
        if (!m_pValAnim.IsEnd())
        {
            // The tween advances here, before _ProcessAnimationState reads its result, so the
            // color pushed to the renderers in this frame is the current one.
            m_pValAnim.MainUpdate();
        }

        // 踊りとパフォーマンスの制御
        _ProcessAnimationState();

        // パフォーマンスの各カットの更新
        _UpdatePerformanceCut();

        _UpdateKizunaCut();
    }

    /// <summary>
    /// GameObjectの下にある全レンダラをリストアップする
    /// </summary>
    private void _ListUpRendererInsideParent(GameObject pParent)
    {
        // Replaces the list instead of appending to it.
        m_pRendererList = OlDef.ListUpRendererInsideGameObject(pParent);
    }

    /// <summary>
    /// 色更新
    /// </summary>
    private void _UpdateModelColor_ByValAnim(bool bApplyToRenderer)
    {
        Vector4 vRes = m_pValAnim.GetResultVec4();
        // m_ColorNow is updated even when bApplyToRenderer is false, so the color is ready to
        // reapply once the model is back in dance.
        m_ColorNow = OlDef.Vec4ToColor(vRes);

        if (bApplyToRenderer)
        {
            _UpdateModelShader(m_ColorNow);
        }
    }

    /// <summary>
    /// このコントローラに属する全て（？）のレンダラに色を適用する
    /// </summary>
    private void _UpdateModelShader(Color pColor)
    {
        for (int i = 0; i < m_pRendererList.Count; i++)
        {
            // sharedMaterials is used, so SetColor changes the materials themselves rather than
            // per-renderer copies, and every renderer sharing a material gets the color.
            Material[] mtls = m_pRendererList[i].sharedMaterials;
            for (int j = 0; j < mtls.Length; j++)
            {
                // NULLはいる
                if (OlDef.CheckNullMaterial(m_pRendererList[i], mtls[j]))
                {
                    // Skips only the slot flagged by CheckNullMaterial; the other materials of the
                    // same renderer are still colored.
                    continue;
                }

                mtls[j].SetColor(OlDef.s_SHADERPARAM_COLOR, pColor);
            }
        }
    }

    /// <summary>
    /// シェーダ設定を元に戻す
    /// </summary>
    private void _ResetModelShader()
    {
        // m_ColorNow is reset as well, so a later reapplication also uses white.
        m_ColorNow = Color.white;
        _UpdateModelShader(m_ColorNow);
    }

    /// <summary>
    /// Renderのオンオフをもとにやる
    /// マネキンに服を着せる事がそのうちあったら、Startの時にやったほうが
    /// いいかもしれない
    /// 
    /// 初回描画のタイミングで物理挙動が強制計算されるので、何もしないでいるとそよ風が
    /// 吹き抜けて見えてしまうため
    /// 
    /// ふと考えたが、騎乗状態でぐるぐる状態になるのはたぶん仕様です
    /// </summary>
    private void _FixClothOnShowHide()
    {
        if (m_pRendererList.Count > 0)
        {
            // The first renderer stands for the whole model, because SetVisibility toggles every
            // renderer together.
            bool bEnab = m_pRendererList[0].enabled;

            if (bEnab && !m_bShown)
            {
                // This fires on a rising edge only: for example, a frame with the renderer
                // disabled stores false, and when SetVisibility(true) runs, the next call forces
                // the simulation once.
                _ForceUpdateClothSimulation();

                m_bClothFixedOnShow = true;
            }

            m_bShown = bEnab;
        }
    }

    /// <summary>
    /// DASH曲に入るときの対応
    /// </summary>
    private void _FixClothOnBecameVisible_whichTooDamnLate()
    {
        // Runs after _FixClothOnShowHide in MainUpdate, so a forced simulation done there in the
        // same frame has already set m_bClothFixedOnShow.
        if (m_pRendererList.Count > 0)
        {
            // isVisible turns true only once a camera actually renders the renderer, which can be
            // later than the enabled flag.
            bool bEnab = m_pRendererList[0].isVisible;

            if (bEnab && !m_bOnVisibleCalled)
            {
                if (!m_bClothFixedOnShow)
                {
                    // The show fix did not run for this appearance, so the simulation is forced
                    // here instead.
                    _ForceUpdateClothSimulation();
                }
                else
                {
                    // このフレームで一致したのでフラグ解除、次回から通常
                    m_bClothFixedOnShow = false;
                }
            }

            m_bOnVisibleCalled = bEnab;
        }
    }

    /// <summary>
    /// パフォーマンス状態でのクロス位置壊れ防止
    /// </summary>
    private void _FixClothOnPerformanceState()
    {
        Vector3 vPos = this.transform.position;
        // Rounding ignores small movements: 0.4 and 0.0 both give 0, so they count as the same
        // height.
        int sYPos = Mathf.RoundToInt(vPos.y);
        if (sYPos != m_sYPos)
        {
            // This triggers only on the frame the model leaves OlDef.s_PERFORMANCE_HEIGHT;
            // arriving at that height does not force a simulation.
            if (m_sYPos == OlDef.s_PERFORMANCE_HEIGHT)
            {
                _ForceUpdateClothSimulation();
            }

        }

        m_sYPos = sYPos;
    }

    /// <summary>
    /// アニメをSample(0)して、それから物理挙動を強制計算してようやく
    /// クロスがそれなりの見た目になる
    /// 
    /// AnimationComponentを使用している状態でないとやる意味ない
    /// </summary>
    private void _ForceUpdateClothSimulation()
    {
        // Skipped if no Animation component was found in Init, since m_pAnimation stays null then.
        if (m_pAnimation == null)
        {
            return;
        }
        // The pose is sampled first, so the cloth bones are fixed against the current animation
        // pose rather than the previous one.
        m_pAnimation.ForceUpdateAnim();

        for (int i = 0; i < m_pClothManagers.Count; i++)
        {
            m_pClothManagers[i].ForceFixClothBonePos();
        }
    }


    /// <summary>
    /// パフォーマンス・カットの更新
    /// </summary>
    private void _UpdatePerformanceCut()
    {
        //
        // OUTRO
        //
        if (m_pPerfomOUTRO != null)
        {
            // Every registered cut is ticked each frame, including inactive ones, so each cut
            // handles its own active flag.
            for (int i = 0; i < m_pPerfomOUTRO.Count; i++)
            {
                m_pPerfomOUTRO[i].MainUpdate();
            }
        }

        //
        // パフォーマンス
        //
        if (m_pPerformSKILL != null)
        {
            for (int i = 0; i < m_pPerformSKILL.Count; i++)
            {
                m_pPerformSKILL[i].MainUpdate();
            }
        }
    }



    private void _UpdateKizunaCut()
    {
        
    }


    /// <summary>
    /// ダンスアニメとパフォーマンスアニメの切り替え
    /// </summary>
    private void _ProcessAnimationState()
    {
        //
        // 状態リセット
        //
        if (m_eState != OlDef.ePERFORMSTATE.DANCE && m_bAutoResetState)
        {
            // A missing active cut counts as ended, so a non-dance state with nothing to wait for
            // returns to dance on the next MainUpdate.
            bool bEnd = false;

            if (m_eState == OlDef.ePERFORMSTATE.KIZUNA)
            {
                bEnd = m_pActiveKizuna != null ? m_pActiveKizuna.IsEnd() : true;
            }
            else
            {
                bEnd = (m_pActivePerform != null ? m_pActivePerform.IsEnd() : true);
            }

            if (bEnd)
            {
                // false avoids an extra tick because outro and skill cuts are ticked later in this
                // same MainUpdate by _UpdatePerformanceCut.
                StopPerformance(false);
            }
        }

        // The global state comes from OmniLiveManager and is separate from this model's own
        // m_eState.
        OlDef.ePERFORMSTATE eStateNow = OmniLiveManager.GetPerformState();
        if (eStateNow == OlDef.ePERFORMSTATE.DANCE)
        {
            // 初回のみ適用＝＞上の方でStopPerformanceが走るとMATERIALが生成されちゃって
            // 死ぬので
            if (m_eGlobalStatePrev != OlDef.ePERFORMSTATE.DANCE)
            {
                _UpdateModelShader(m_ColorNow);
            }


            // 色変アニメ進行中だった場合は更新
            if (!m_pValAnim.IsEnd())
            {
                // While the tween runs during global dance, each frame's color goes straight to
                // the renderers.
                _UpdateModelColor_ByValAnim(true);
            }
        }
        else
        {
            // 色変アニメ進行中だった場合は更新
            if (!m_pValAnim.IsEnd())
            {
                // Outside global dance the tween keeps updating m_ColorNow without touching the
                // renderers, which are forced to white every frame below.
                _UpdateModelColor_ByValAnim(false);
            }

            _UpdateModelShader(Color.white);
        }

        m_eGlobalStatePrev = eStateNow;
    }

    private void _FixAnimClipNames()
    {
        // Needs both slots; before InitAnimClip the list is empty and nothing happens.
        if (m_pAnimClips.Count > 1)
        {
            AnimationClip clip_dance = m_pAnimClips[(int)eCLIPTYPE.DANCE];
            AnimationClip clip_facial = m_pAnimClips[(int)eCLIPTYPE.FACIAL];

            if (clip_dance != null && clip_facial != null)
            {
                if (clip_dance.name==clip_facial.name)
                {
                    // The Animation component looks up states by clip name, so a facial clip named
                    // like the dance clip, for example X and X, becomes X_FACIAL. This renames the
                    // clip asset itself.
                    clip_facial.name += "_FACIAL";
                }
            }
        }
    }


    /// <summary>
    /// コントローラを作って、アタッチして、初期化して
    /// </summary>
    public static OlModelController Create(float fSkeletonScale, float fHeightScale, GameObject pCharaPrefab, OlModelShadow pShadow)
    {
        // 自分を生成
        GameObject pObjSelf = new GameObject("[MC]-"+pCharaPrefab.name);
        // The new object is named "[MC]-" followed by the prefab name.
        OlModelController pSelf = OlDef.GameObjectAddComponent<OlModelController>(pObjSelf);

        // 一撃必殺：スケールだけを最終的に反映する
        // （これがやらないと、色んな意味で面倒くさくなる）
        pCharaPrefab.transform.SetParent(pSelf.transform, false);
        // SetParent with false keeps the prefab's local values; the prefab is then lifted by
        // skeleton scale minus one, for example 1.1 gives about 0.1 and 1.0 gives 0.
        float fOffsetY = fSkeletonScale - 1f;
        Vector3 vPos = new Vector3(0f, fOffsetY, 0f);
        pCharaPrefab.transform.localPosition = vPos;

        // 初期化
        pSelf.Init(pCharaPrefab, fSkeletonScale, fHeightScale, pShadow);
        return pSelf;
    }

  

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(GameObject pCharaPrefab, float fSkelScale, float fHeightScale, OlModelShadow pShadow)
    {
        // SetVisibility checks the shadow for null, but performance switching calls it directly.
        m_pShadows = pShadow;

        _ListUpRendererInsideParent(pCharaPrefab);

        // Cloth managers come from the same prefab subtree as the renderers;
        // _ForceUpdateClothSimulation iterates them.
        m_pClothManagers = OlDef.CollectClothManagerInsideGameObject(pCharaPrefab);

        // Applied to every renderer just collected, using the three components of
        // OlDef.s_vHACKMESHBOUND_SCALE.
        OlDef.HackMeshBounds(m_pRendererList, OlDef.s_vHACKMESHBOUND_SCALE.x, OlDef.s_vHACKMESHBOUND_SCALE.y, OlDef.s_vHACKMESHBOUND_SCALE.z);

        // アニメーターは必須でもない（がないと色々面倒が増えるので）
        Animation pAnim = pCharaPrefab.GetComponent<Animation>();
        if (pAnim != null)
        {
            // The wrapper is added to the prefab itself, next to its Animation component.
            m_pAnimation = OlDef.GameObjectAddComponent<OlAnimationLive>(pCharaPrefab);
        }


        // Resetting these flags makes a re-initialized model register its mixing transform again
        // and treat its first facial time as moving forward.
        m_pFacialMixOnce = false;
        m_fFacialTimePrev = -1f;

        m_fSkeletonScale = fSkelScale;
        m_fHeightScale = fHeightScale;

        // 状態リセット
        m_pAnimClips.Clear();
    }

 

    public OlAnimationLive GetOlAnimation()
    {
        return m_pAnimation;
    }
    

    /// <summary>
    /// モデルの影の設定を返す
    /// </summary>
    public OlModelShadow GetShadowComponent()
    {
        return m_pShadows;
    }


    /// <summary>
    /// モデルの表示、非表示を切り替える
    /// </summary>
    public void SetVisibility(bool bON)
    {
        // _FixClothOnShowHide watches the first renderer of this same list, so showing the model
        // here triggers the cloth fix on the next MainUpdate.
        for (int i = 0; i < m_pRendererList.Count; i++)
        {
            m_pRendererList[i].enabled = bON;
        }

        if (m_pShadows != null)
        {
            // Shadow quads follow the model's visibility when a shadow component is present.
            m_pShadows.SetVisibility(bON);
        }
    }

    /// <summary>
    /// 投影されて初期位置になった座標を登録する
    /// 各種演出処理では、元の位置を推定できないので、ここで登録しておく
    /// </summary>
    public void SetBasePosition(Vector3 vPos)
    {
        // Only stored here; GetBasePosition returns it unchanged.
        m_vWorldBasePos = vPos;
    }

    /// <summary>
    /// 投影されて初期位置になった座標を返す
    /// </summary>
    public Vector3 GetBasePosition()
    {
        return m_vWorldBasePos;
    }

    /// <summary>
    /// このコントローラで管理している全レンダラを渡す
    /// </summary>
    public List<Renderer> GetRenderers()
    {
        // Returns the live list, so changes made by callers affect coloring and visibility.
        return m_pRendererList;
    }

    /// <summary>
    /// ダンスアニメーションと、オーバーレイするフェイシャルアニメーションを指定する
    /// ダンスアニメーションは必須
    /// フェイシャルアニメーションは任意
    /// </summary>
    public void InitAnimClip(AnimationClip pClip_DANCE, AnimationClip pClip_FACIAL, string pFacialBone = "head")
    {
        // すべて無しで初期化
        for (int i = 0; i < (int)eCLIPTYPE.MAX; i++)
        {
            // The list is padded to MAX entries so that the slot assignments below can index it.
            m_pAnimClips.Add(null);
        }

        // 設定
        m_pAnimClips[(int)eCLIPTYPE.DANCE] = pClip_DANCE;
        m_pAnimClips[(int)eCLIPTYPE.FACIAL] = pClip_FACIAL;

        // The rename happens before AddClip, so the Animation component registers two distinct
        // names.
        _FixAnimClipNames();

        if (m_pAnimation != null)
        {
            m_pAnimation.AddClip(pClip_DANCE, true);
            if (pClip_FACIAL != null)
            {
                m_pAnimation.AddClip(pClip_FACIAL, true);

                // The bone is searched by name under the animated object, "head" by default; if it
                // is not found, no mixing transform is added and the facial layer blends over
                // every transform the clip animates.
                GameObject pFacialBoneObj = OlDef.GameObjectFind(m_pAnimation.gameObject, pFacialBone);
                m_pFacialBone = (pFacialBoneObj != null) ? pFacialBoneObj.transform : null;
            }

            // 自動再生するクリップのみ
            m_pAnimation.SetActiveClip(m_pAnimClips[(int)eCLIPTYPE.DANCE].name);

            // The state is set here only when an animation wrapper exists.
            m_eState = OlDef.ePERFORMSTATE.DANCE;
        }
    }

    /// <summary>
    /// パフォーマンスアニメを登録
    /// </summary>
    public void SetPerformances(List<OlPerformanceCut> pPerfomOutro, List<OlPerformanceCut> pPerformSkill)
    {
        //
        // OUTROが最初にできていて上書きなし
        //
        m_pPerfomOUTRO = pPerfomOutro;
        // Both lists must be non-null, because Count is read without a check. Every cut starts
        // inactive.
        for (int i = 0; i < m_pPerfomOUTRO.Count; i++)
        {
            m_pPerfomOUTRO[i].SetActive(false);
        }

        //
        // PERFORMANCE
        //
        m_pPerformSKILL = pPerformSkill;
        for (int i = 0; i < m_pPerformSKILL.Count; i++)
        {
            m_pPerformSKILL[i].SetActive(false);
        }
    }


    public void SetPerformanceKIZUNA(OlKizunaCut pPerformKizuna)
    {
        // Null is allowed; a later KIZUNA play then fails.
        m_pPerformKIZUNA = pPerformKizuna;
        if (m_pPerformKIZUNA != null)
        {
            m_pPerformKIZUNA.SetActive(false);
        }
    }


    private bool _ProcessPlayPerformance(OlDef.ePERFORMSTATE eState, int sRankOrId)
    {
        bool bSucceeded = true;
        int sPerformancNumMax = 0;
        // Both active references are cleared first, so a failed selection leaves no cut active.
        m_pActivePerform = null;
        m_pActiveKizuna = null;

        // フレームごとカットの指定
        // NumMaxは単なるメッセージ用
        if (eState == OlDef.ePERFORMSTATE.OUTRO)
        {
            // The index must lie in 0..Count-1: with three outro cuts, 2 selects the last one and
            // 3 fails.
            if (sRankOrId>=0 && sRankOrId < m_pPerfomOUTRO.Count)
            {
                m_pActivePerform = m_pPerfomOUTRO[sRankOrId];
            }
            else
            {
                bSucceeded = false;
                sPerformancNumMax = m_pPerfomOUTRO.Count;
            }
        }
        else if (eState == OlDef.ePERFORMSTATE.PERFORMANCE)
        {
            if (sRankOrId >= 0 && sRankOrId < m_pPerformSKILL.Count)
            {
                m_pActivePerform = m_pPerformSKILL[sRankOrId];
            }
            else
            {
                bSucceeded = false;
                sPerformancNumMax = m_pPerformSKILL.Count;
            }
        }
        else if (eState == OlDef.ePERFORMSTATE.KIZUNA)
        {
            // 絆点カットのようす
            if (m_pPerformKIZUNA != null)
            {
                m_pActiveKizuna = m_pPerformKIZUNA;
            }
            else
            {
                bSucceeded = false;
            }
        }
        else 
        {
            // Any other state, including DANCE, is rejected.
            bSucceeded = false;
        }

        if (bSucceeded)
        {
            // 切り替えOK＝＞ パフォーマンスを登録
            if (m_pActivePerform != null)
            {
                m_pActivePerform.SetActive(true);
            }

            if (m_pActiveKizuna != null)
            {
                m_pActiveKizuna.SetActive(true);
            }

            // m_eState changes only on success; until it returns to DANCE, PlayPerformance refuses
            // new requests. On success the shadow also switches to FOLLOW_BONE.
            m_eState = eState;

            //
            // パフォーマンス中はキャラを演技用の位置に動かす
            //
            OlMover pMover = this.transform.GetComponent<OlMover>();
            if (pMover != null)
            {
                // The move happens only if an OlMover sits on the controller's own object.
                pMover.SetPos(OlDef.s_PERFORMANCE_POS, true, false);
            }

            // 影の座標計算モードの変更
            m_pShadows.SetYPosMode(OlModelShadow.eYPOS_MODE.FOLLOW_BONE, true);
        }

        return bSucceeded;
    }


    public void StopPerformance(bool bUpdatePerformanceImmediate = true)
    {
        if (m_pActivePerform != null)
        {
            m_pActivePerform.SetActive(false);


            // An immediate tick lets the cut act on its deactivation now; the auto reset passes
            // false because the regular tick follows in the same frame.
            if (bUpdatePerformanceImmediate)
            {
                m_pActivePerform.MainUpdate();
            }
        }


        // 絆
        if (m_pActiveKizuna != null)
        {
            m_pActiveKizuna.SetActive(false);

            if (bUpdatePerformanceImmediate)
            {
                m_pActiveKizuna.MainUpdate();
            }
        }

        // Nothing changes when no cut was active. The active references are not cleared, so the
        // getters keep returning the stopped cut until the next _ProcessPlayPerformance.
        if (m_pActivePerform != null || m_pActiveKizuna!=null)
        {
            m_eState = OlDef.ePERFORMSTATE.DANCE;

            // The renderers were forced to white during the performance, so the tween color is
            // restored here.
            _UpdateModelShader(m_ColorNow);

            // 元の位置に戻す
            OlMover pMover = this.transform.GetComponent<OlMover>();
            if (pMover != null)
            {
                // With an OlMover present, the model moves back and the shadow returns to the
                // constant-floor mode.
                pMover.ResetPos();
            }

            // 影の座標計算モードの変更
            m_pShadows.SetYPosMode(OlModelShadow.eYPOS_MODE.CONST_FLOOR, true);
        }
    }


    /// <summary>
    /// 登録済みのパフォーマンス状態を切り替える
    /// </summary>
    public bool PlayPerformance(OlDef.ePERFORMSTATE eState, int sRankOrId, bool bAutoResetState = true)
    {
        bool bSucceed = false;
        // Play requests are accepted only from dance; a request in any other state returns false
        // and leaves m_bAutoResetState unchanged.
        if (m_eState==OlDef.ePERFORMSTATE.DANCE)
        {
            bSucceed = _ProcessPlayPerformance(eState, sRankOrId);
            // The auto-reset flag is stored even when the selection fails.
            m_bAutoResetState = bAutoResetState;
        }

        return bSucceed;
    }
    
    /// <summary>
    /// 登録してあるダンスアニメを開始する
    /// </summary>
    public void PlayDanceAnim(float fStartTime=0f, float fOffsetTimeDance = 0f, float fOffsetTimeFacial = 0f)
    {
        if (m_eState == OlDef.ePERFORMSTATE.DANCE) 
        {
            // For example, a start of 10 with a dance offset of 0.5 and a facial offset of 0.2
            // gives 10.5 and 10.2.
            float fDanceStartTime = fStartTime + fOffsetTimeDance;
            float fFacialStartTime = fStartTime + fOffsetTimeFacial;

            m_fOffsetTimeDance = fOffsetTimeDance;
            m_fOffsetTimeFacial = fOffsetTimeFacial;

            m_pAnimation.SetAnimationTimeOffset(fOffsetTimeDance);
            // Play receives the raw start time; the dance offset is handed to the wrapper
            // separately on the line above.
            m_pAnimation.Play(fStartTime);

            // タイムが0じゃないときはアニメを1コマありがとして進める
            if (fDanceStartTime!=0.0f)
            {
                // A nonzero start is sampled at once so the pose matches before the next frame; a
                // start of 0 with offset 0 skips this.
                m_pAnimation.ForceUpdateAnim();
            }

            // This also updates m_fFacialTimePrev, so the rewind check in _ProcessBlendFacialAnim
            // does not treat the jump as a rewind.
            _SetFacialAnimTime(fFacialStartTime);
        }
    }

    public float GetOffsetAnimTime_DANCE()
    {
        return m_fOffsetTimeDance;
    }

    public float GetOffsetAnimTime_FACIAL()
    {
        return m_fOffsetTimeFacial;
    }


    public OlDef.ePERFORMSTATE GetPerformState()
    {
        return m_eState;
    }

    public bool IsAnimEnd()
    {
        return m_pAnimation.IsActiveClipEnd();
    }

    /// <summary>
    /// [INTERNAL] 自動状態解除を強制的に設定する
    /// </summary>
    public void InternalSetAutoResetState(bool bON)
    {
        // Overrides the value PlayPerformance stored, for example to keep a finished cut from
        // returning to dance automatically.
        m_bAutoResetState = bON;
    }


    /// <summary>
    /// パフォーマンス用のOlPerformaceを返す
    /// </summary>
    /// <returns></returns>
    public OlPerformanceCut GetActivePerformanceCut()
    {
        return m_pActivePerform;
    }

    /// <summary>
    /// 絆Ｐ用のOlKizunaCutを返す
    /// </summary>
    /// <returns></returns>
    public OlKizunaCut GetActiveKizunaCut()
    {
        return m_pActiveKizuna;
    }

    /// <summary>
    /// 絆Ｐ用のOlKizunaCutを返す
    /// </summary>
    /// <returns></returns>
    public OlKizunaCut GetKizunaCut()
    {
        return m_pPerformKIZUNA;
    }

    /// <summary>
    /// 顔アニメの時間を設定
    /// </summary>
    private void _SetFacialAnimTime(float fTime)
    {
        // Does nothing when no facial clip was registered.
        if (m_pAnimClips[(int)eCLIPTYPE.FACIAL]==null)
        {
            return;
        }

        Animation pAnimCmp = m_pAnimation.GetAnimationComponent();
        string pFacialAnimName = m_pAnimClips[(int)eCLIPTYPE.FACIAL].name;
        // The state is looked up by clip name, which is why _FixAnimClipNames keeps the two names
        // distinct.
        pAnimCmp[pFacialAnimName].time = fTime;

        m_fFacialTimePrev = fTime;
    }

    /// <summary>
    /// フェイシャルのアニメを合成する
    /// </summary>
    private void _ProcessBlendFacialAnim()
    {
        if (m_pAnimClips[(int)eCLIPTYPE.FACIAL] == null)
        {
            // FACIALモーションなし
            return;
        }

        // The facial layer is driven only while the active dance clip has not ended.
        if (!m_pAnimation.IsActiveClipEnd())
        {
            Animation pAnimCmp = m_pAnimation.GetAnimationComponent();
            string pFacialAnimName = m_pAnimClips[(int)eCLIPTYPE.FACIAL].name;
            // Placing the facial state on its own layer lets it blend over the dance clip instead
            // of competing with it.
            pAnimCmp[pFacialAnimName].layer = OlDef.s_FACIALANIMLAYER;

            // マスクグループにフェイシャル用ボーンを登録する
            if (!m_pFacialMixOnce)
            {
                if (m_pFacialBone != null)
                {
                    pAnimCmp[pFacialAnimName].AddMixingTransform(m_pFacialBone);
                }

                // The flag is set even when no bone was found, so the lookup is not retried.
                m_pFacialMixOnce = true;
            }

            // NOTE
            // TEST : FACIALアニメのwrapmodeをオンにするとベースアニメが戻るときにうまく合成できないという仕様を調べる
            if (pAnimCmp[pFacialAnimName].wrapMode== WrapMode.Loop)
            {
                // The facial state blends to full weight at once, and its time is locked to the
                // dance time plus the facial offset, for example 12.0 + 0.5 = 12.5.
                pAnimCmp.Blend(pFacialAnimName, 1.0f, 0.0f);
                pAnimCmp[pFacialAnimName].blendMode = AnimationBlendMode.Blend;

                // 合成する
                float fTime = m_pAnimation.GetActiveAnimTime();
                fTime += m_fOffsetTimeFacial;
                pAnimCmp[pFacialAnimName].time = fTime;
            }
            else 
            {
                // WrapMode==Ping、アニメ再生中に時間が巻き戻るとAnimationがオートで止まってしまうので
                // それを止める回避をする（ダサい
                if(m_fFacialTimePrev> pAnimCmp[pFacialAnimName].time)
                {
                    // The facial time is below the last recorded value, meaning it went backwards,
                    // so it is pinned to the clip length. For example, a previous time of 30.0 and
                    // a current time of 0.2 pins it to the length.
                    pAnimCmp[pFacialAnimName].time = pAnimCmp[pFacialAnimName].length;
                }
                else
                {
                    pAnimCmp.Blend(pFacialAnimName, 1.0f, 0.0f);
                    pAnimCmp[pFacialAnimName].blendMode = AnimationBlendMode.Blend;

                    // 合成する
                    float fTime = m_pAnimation.GetActiveAnimTime();
                    fTime += m_fOffsetTimeFacial;
                    pAnimCmp[pFacialAnimName].time = fTime;

                    // The written time is recorded so the next call can detect a rewind.
                    m_fFacialTimePrev = pAnimCmp[pFacialAnimName].time;
                }
            }
        }
    }

    /// <summary>
    /// 色を一定時間かけて移行させる
    /// </summary>
    public void TweenColor(Color pDstColor, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
    {
        Vector4 vSrc = OlDef.ColorToVec4(m_ColorNow);
        Vector4 vDst = OlDef.ColorToVec4(pDstColor);
        // The tween always starts from the current m_ColorNow, so a new tween continues from
        // wherever a running one had reached.
        m_pValAnim.AnimateVec4(vSrc, vDst, fDuration, (bEaseInOut ? OlValueAnimator.eEASETYPE.LINEAR : OlValueAnimator.eEASETYPE.EASE_OUT), fVal);

        if (bOverrideTime)
        {
            // This jumps the tween to fOverrideTime instead of starting from its beginning.
            m_pValAnim.SetTimeNow(fOverrideTime);
        }

        if (fDuration<=0f || bOverrideTime)
        {
            // A zero or negative duration, or a time override, is applied at once instead of
            // waiting for MainUpdate. The renderers change only while this model is in dance.
            _UpdateModelColor_ByValAnim(m_eState == OlDef.ePERFORMSTATE.DANCE);
        }
    }

    public float GetSkeletonScale()
    {
        return m_fSkeletonScale;
    }

    public float GetHeightScale()
    {
        return m_fHeightScale;
    }
}
