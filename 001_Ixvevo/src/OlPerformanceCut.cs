/*
 * Plays a short cut-in for a fixed duration: a camera animation, several animated objects,
 * optional facial blends, a 2D effect, a background texture and audio. Create makes a GameObject,
 * adds this component and runs _Init, which parents the camera rig and objects under it, gathers
 * cloth managers, wires up facial blenders and audio, and applies the camera offset.
 * SetActive(true) starts every part from time zero, and SetActive(false) stops them and restores
 * the camera's field of view. The owner must call MainUpdate each frame; it drives the camera, the
 * audio and the counter that IsEnd compares against the duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パフォーマンスカットインの情報設定用パラメータ
/// パラメータをコードで用意できますｗ
/// </summary>
public class OlPerformanceCutParam
{
	public	bool				bHideStage;
	public	bool				bHideOtherChara;
	public	float				fDuration;
	public	float				fCamPers;
	/// <summary>
	/// Required and non-null. pObjSkeletonSize and pFacialAnimClip are read at the same indices.
	/// </summary>
	public	List<Animation>		pObjAnim			= null;
	/// <summary>
	/// Needs an entry for every pObjAnim; each value minus 1 is added to that object's local
	/// height.
	/// </summary>
	public	List<float>			pObjSkeletonSize	= null;					// Prefab64などの調整用
	/// <summary>
	/// Used only when its count equals pObjAnim's count; a null entry skips that object.
	/// </summary>
	public	List<AnimationClip>	pFacialAnimClip		= null;
	public	string				pCamBoneName		= "BoneCamera";
	public	Animation			pCamAnim			= null;
	public	Animation			pFx2D				= null;
	public	Texture2D			pTexForBG2D			= null;
	public	HpAudioAcb			pAudioAcb			= null;
	public	List<OlAudioKey>	pAudioKeyList		= null;

	public	string				pFacialBoneName		= string.Empty;
	public	bool				bCamOffsetEnable	= false;		// カメラの位置オフセットを使用するか
	/// <summary>
	/// Index into pObjAnim. Values outside its range fall back to a zero offset.
	/// </summary>
	public	int					sCamOffsetObjId		= 0;			// カメラの位置オフセットの位置参照するオブジェのID
	public	float				fCamOffsetHeightScale	= 1f;		// 高さ調整
}

/// <summary>
/// パフォーマンス(ムービーカットの様な物)機能
/// </summary>
public class OlPerformanceCut : MonoBehaviour
{
	public bool		bHideStagesEtc				= false;
	public bool		bHideOtherCharas			= false;

	private	OlCameraCommon			m_pCamAnim				= null;	// とりあえずアップのみ
	private	float					m_fDuration				= 0f;
	private List<OlAnimation>		m_pObjAnims				= new List<OlAnimation>();	// パフォーマンスで割り当てるオブジェクトアニメ
	/// <summary>
	/// Can be shorter than m_pObjAnims, because objects without a facial clip get no blender, so
	/// the indices do not line up.
	/// </summary>
	private List<OlAnimBlender>		m_pAnimBlends			= new List<OlAnimBlender>();
	private OlAnimation				m_pAnim2D				= null;
	private Texture2D				m_pTexForBG2D			= null;
	private	OlFrustumBoard			m_pFrustBoardPointer	= null;	// 2D(emblem)用
	private	OlAudioPlayer			m_pAudioPlayer			= null;
	private	bool					m_bCamOffsetEnable		= false;
	private	int						m_sCamOffsetTargetId	= 0;
	private	float					m_fCamOffsetHeightScale	= 1f;


	private bool	m_bPlaying			= false;
	private float	m_fCounter			= 0f;	// 再生用カウンタ
	/// <summary>
	/// Field of view saved by SetActive(true) and restored by SetActive(false). It stays 0 until
	/// the first true call.
	/// </summary>
	private float	m_fCacheCamPers		= 0f;

	public	float							fCameraPers						= OlDef.s_CAMERAPERS;
	private	List<OlClothManager>			m_pClothManagers				= new List<OlClothManager>();



	#region MonoBehaviour
	public void Start()
	{

	}

	public void MainUpdate()
	{
		// Without a camera rig or any object nothing advances, so the counter and IsEnd keep their
		// values.
		if (m_pCamAnim == null || m_pObjAnims.Count <= 0)
		{
			return;
		}

		_ProcessCameraOffset();

		m_pCamAnim.MainUpdate();

		if (m_pAudioPlayer != null)
		{
			// IsEnd is checked before the counter moves, and the SE stop repeats every frame once
			// the end is reached.
			if (IsEnd())
			{
				m_pAudioPlayer.Stop(OlAudioPlayer.eAUDIOTYPE.SE);
			}
			m_pAudioPlayer.MainUpdate();
		}

		if (m_bPlaying)
		{
			m_fCounter += Time.deltaTime;
			// E.g. with a duration of 3.0, a counter of 2.98 plus 0.05 gives 3.0 rather than 3.03,
			// and IsEnd turns true.
			m_fCounter = Mathf.Min(m_fCounter, m_fDuration);	// アニメーションと同期の為に終了時間まで強制
		}
	}
	#endregion // MonoBehaviour



	#region public
	/// <summary>
	/// とりあえずシーンが始まった時の一情報が出て、もう中では同じトランスフォームだという見方で大丈夫。
	/// 回転軸移動したいとかは影響せず好きにしていいよ！
	/// </summary>
	/// <param name="pParam">情報準備</param>
	public static OlPerformanceCut Create(OlPerformanceCutParam pParam, string pObjName="[OlPerformanceCut]")
	{
		GameObject obj		= new GameObject(pObjName);
		OlPerformanceCut cut = obj.AddComponent<OlPerformanceCut>();
		cut._Init(pParam);
		return cut;
	}

	/// <summary>
	/// 外部から設定する用
	/// </summary>
	/// <param name="pParam"></param>
	private void _Init(OlPerformanceCutParam pParam)
	{
		m_fDuration			= pParam.fDuration;
		fCameraPers			= pParam.fCamPers;
		bHideStagesEtc		= pParam.bHideStage;
		bHideOtherCharas	= pParam.bHideOtherChara;

		// Uses the live camera when the live manager exists, otherwise the main camera.
		Camera liveCam		= (OmniLiveManager.I != null) ? OmniLiveManager.GetLiveCamera() : Camera.main;

		m_pCamAnim = new OlCameraCommon();
		m_pCamAnim.Init_TypePos(liveCam, pParam.pCamAnim, pParam.pCamBoneName, OlCameraCommon.eANIMTYPE.DIGITAL_STANDARD);
		// Parenting with false keeps the rig's local transform, so it moves with wherever this
		// object is placed.
		m_pCamAnim.GetCameraAnimDigital().transform.SetParent(this.transform, false);
		
		m_pObjAnims = new List<OlAnimation>();

		for (int ii=0; ii < pParam.pObjAnim.Count; ii++)
		{
			OlAnimation objAnim	= OlDef.GameObjectAddComponent<OlAnimation>(pParam.pObjAnim[ii].gameObject);
			objAnim.transform.SetParent(this.transform, false);
			// E.g. a size of 1.2 raises the object by 0.2 units, while a size of 1 leaves it in
			// place.
			float offsetHeight = pParam.pObjSkeletonSize[ii] - 1f;
			Vector3 compensateOffset = new Vector3(0f, offsetHeight, 0f);
			objAnim.transform.localPosition += compensateOffset;	// ちょっとオフセットして補正
			m_pObjAnims.Add(objAnim);

			// Cloth managers are gathered from the whole hierarchy so that
			// _ForceUpdateClothSimulation can reach all of them.
			_CollectClothManagerRecurse(pParam.pObjAnim[ii].gameObject);

			// メッシュのバウンディングボックスを調整
			List<Renderer> rends = OlDef.ListUpRendererInsideGameObject(pParam.pObjAnim[ii].gameObject);
			OlDef.HackMeshBounds(rends, OlDef.s_vHACKMESHBOUND_SCALE.x, OlDef.s_vHACKMESHBOUND_SCALE.y, OlDef.s_vHACKMESHBOUND_SCALE.z);
			rends.Clear();
		}
		// Runs once after every object exists, so their first pose is settled before any SetActive
		// call.
		_ForceUpdateClothSimulation();

		if (pParam.pFx2D != null && Ol2DManager.I != null)
		{
			m_pAnim2D = OlDef.GameObjectAddComponent<OlAnimation>(pParam.pFx2D.gameObject);
			// The 2D effect goes under the 2D manager's performance root rather than this object,
			// so SetActive shows and hides it separately.
			m_pAnim2D.transform.SetParent(Ol2DManager.I.rootPERFORMANCE.transform, false);
		}
		else {
		}

		if (pParam.pTexForBG2D != null)
		{
			m_pTexForBG2D = pParam.pTexForBG2D;
		}

		// Must run after the object loop, because it matches facial clips to m_pObjAnims by index.
		_FacialInit(pParam.pFacialAnimClip, pParam.pFacialBoneName);
		_AudioInit(pParam.pAudioAcb, pParam.pAudioKeyList);

		m_bCamOffsetEnable		= pParam.bCamOffsetEnable;
		m_sCamOffsetTargetId	= pParam.sCamOffsetObjId;
		m_fCamOffsetHeightScale	= pParam.fCamOffsetHeightScale;
		// Applied once here so the camera has its offset before the first MainUpdate.
		_ProcessCameraOffset();
	}

	public void SetActive(bool bON)
	{
		if (bON)
		{
			// Cached before the override so that SetActive(false) can put the earlier view back.
			m_fCacheCamPers = m_pCamAnim.GetCamera().fieldOfView;	// 一旦現在の画角を保存
			m_pCamAnim.SetCameraFieldOfView(fCameraPers);	// 再生中は設定した画角を使用する
			
			for(int ii=0; ii < m_pObjAnims.Count; ii++)
			{
				m_pObjAnims[ii].Play(0f);
			}
			m_pCamAnim.GetCameraAnimDigital().Play(0f);
			m_pCamAnim.EnableCamUpdate(true);

			// Play呼出後。強制的にシミュレーションを実施する事で、再生開始フレーム0でもResetしたような見た目になるようにする。
			// Updateが始まる前。Awakeの後に呼ばないと破綻するっぽいので修正
			_ForceUpdateClothSimulation();

			gameObject.SetActive(true);

			if (m_pAnim2D != null)
			{
				m_pAnim2D.gameObject.SetActive(true);
				m_pAnim2D.Play(0f);
			}

			// Needs both a texture and a board passed in through SetFrustumBoardPointer before
			// this call.
			if (m_pTexForBG2D != null && m_pFrustBoardPointer != null)
			{
				m_pFrustBoardPointer.SetTexture(m_pTexForBG2D);
				m_pFrustBoardPointer.billboardDist = OlDef.s_FRUSTUMBOARD_DIST;
				m_pFrustBoardPointer.SetQuadVisibility(true);
			}
			else {
				// emblemMngに生成していないかもしれない。
			}

			// 音声を再開
			if (m_pAudioPlayer != null)
			{
				m_pAudioPlayer.Play();
			}
		}
		else {
			m_pCamAnim.SetCameraFieldOfView(m_fCacheCamPers);
			for (int ii=0; ii < m_pObjAnims.Count; ii++)
			{
				m_pObjAnims[ii].Stop();
			}
			for (int ii=0; ii < m_pAnimBlends.Count; ii++)
			{
				m_pAnimBlends[ii].Stop();
			}
			m_pCamAnim.GetCameraAnimDigital().Stop();
			m_pCamAnim.EnableCamUpdate(false);

			gameObject.SetActive(false);

			if (m_pAnim2D != null)
			{
				m_pAnim2D.gameObject.SetActive(false);
				m_pAnim2D.Stop();
			}

			if (m_pTexForBG2D != null && m_pFrustBoardPointer != null)
			{
				m_pFrustBoardPointer.SetQuadVisibility(false);
			}

			if (m_pAudioPlayer != null)
			{
				m_pAudioPlayer.Stop(OlAudioPlayer.eAUDIOTYPE.SE);
			}
		}

		// m_bPlaying gates the counter in MainUpdate.
		m_bPlaying			= bON;
		m_fCounter			= 0f;	// 常時リセットして始める
	}

	/// <summary>
	/// 四角形の板ポリにビルボードで使わせるカメラ情報の設定
	/// </summary>
	public void SetFrustumBoardPointer(OlFrustumBoard pFrustBoard)
	{
		this.m_pFrustBoardPointer = pFrustBoard;
	}

	/// <summary>
	/// リリース行えるように取り回す
	/// </summary>
	/// <returns></returns>
	public Texture2D GetTexForBG2D()
	{
		return m_pTexForBG2D;
	}

	/// <summary>
	/// 再生が終わればtrueを返す
	/// </summary>
	public bool IsEnd()
	{
		// With a duration of 0 this is true right away.
		return m_fCounter >= m_fDuration;
	}

	#endregion // public



	#region private

	/// <summary>
	/// OlC_AnimBlender:OlAnimationで表情アニメをブレンドさせる
	/// AnimationClip名の参照により、借りたAnimationで衝突を起こしたときを想定し、
	/// clip名が衝突した場合に、リグのClip名をリネームする"_FACIAL"を付けます.
	/// 二重に"_FACIAL"などはつけないですｗ
	/// </summary>
	/// <param name="pClipMain"></param>
	/// <param name="pClipFacial"></param>
	private void _FacialFixAnimClipNames(AnimationClip pClipMain, AnimationClip pClipFacial)
	{
		if (pClipMain.name == pClipFacial.name)
		{
			// Renames the clip object itself, e.g. "dance" becomes "dance_FACIAL".
			// OlAnimBlender.Init ignores equal names, and both clips would otherwise share one
			// name on the same Animation.
			pClipFacial.name += "_FACIAL";	// 扇情的にｗ
		}
	}

	private void _FacialInit(List<AnimationClip> pFacialClips, string pFacialBoneName)
	{
		m_pAnimBlends = new List<OlAnimBlender>();

		// A null list or a count mismatch skips facial setup entirely.
		if (pFacialClips != null && pFacialClips.Count == m_pObjAnims.Count)
		{
			for (int ii=0; ii < pFacialClips.Count; ii++)
			{
				if (pFacialClips[ii] != null)
				{
					AnimationClip clipMain		= m_pObjAnims[ii].GetAnimationComponent().clip;
					AnimationClip clipFacial	= pFacialClips[ii];
					_FacialFixAnimClipNames(clipMain, clipFacial);
					m_pObjAnims[ii].AddClip(clipFacial, false);

					// 各要素毎に、ブレンド受け取りコンポーネントを追加
					OlAnimBlender animBlend	= OlDef.GameObjectAddComponent<OlAnimBlender>(m_pObjAnims[ii].gameObject);
					// clipFacial.name is read after the rename, so the blender uses the name that
					// was actually added.
					animBlend.Init(m_pObjAnims[ii], clipMain.name, clipFacial.name, pFacialBoneName);
					m_pAnimBlends.Add(animBlend);
				}
			}
		}
		else {
			// 整合が取れてないけど、表情アニメーションが登録されていないなら特に処理しないで良いですｗ
		}
	}

	private void _AudioInit(HpAudioAcb pAudioAcb, List<OlAudioKey> pKeys)
	{
		m_pAudioPlayer = null;
		if (pAudioAcb != null && pKeys != null)
		{
			GameObject pAudioObj = new GameObject("AudioPlayer");
			m_pAudioPlayer = OlDef.GameObjectAddComponent<OlAudioPlayer>(pAudioObj);
			m_pAudioPlayer.transform.SetParent(this.transform, false);
			// This component's MainUpdate drives the player, and the player pauses with the time
			// scale.
			m_pAudioPlayer.useMainUpdateInstead = true;
			m_pAudioPlayer.autoPauseByTimeScale = true;
			m_pAudioPlayer.audioKeyList = pKeys;
			m_pAudioPlayer.Init(pAudioAcb);
			// Starts right away, and SetActive(true) calls Play again when the cut is shown.
			m_pAudioPlayer.Play();
		}
	}

	private void _CollectClothManagerRecurse(GameObject pObj)
	{
		// Depth-first over pObj and all its descendants, so nested cloth managers are included.
		OlClothManager compClothManager = pObj.GetComponent<OlClothManager>();
		if (compClothManager != null)
		{
			// OlClothManagerを持っていたら情報収集
			m_pClothManagers.Add(compClothManager);
		}

		// 下の子クラスへのリカーシブ
		Transform xf = pObj.transform;
		for (int ii=0; ii < xf.childCount; ii++)
		{
			_CollectClothManagerRecurse(xf.GetChild(ii).gameObject);
		}
	}

	/// <summary>
	/// うにメッシュとかのシュミレーションを、強制的に更新させる。
	/// Animationを開始して、最初のUpdate前に呼び出しておかないと腕or尻尾などのAnimationに影響するモノがReset扱いになって現れないので、
	/// 画面の開始一発目に現れない時に使ってくだされｗ
	/// </summary>
	private void _ForceUpdateClothSimulation()
	{
		// SetActive(true)で始めて最初のフレームの初期時点でReset判定になっている為、Resetにならないように一回だけUpdateして状態を修正してあげる必要がある
		for (int ii=0; ii < m_pObjAnims.Count; ii++)
		{
			// Animations are forced first so the cloth bones are then fixed against the updated
			// pose.
			m_pObjAnims[ii].ForceUpdateAnim();
		}


		for (int ii=0; ii < m_pClothManagers.Count; ii++)
		{
			m_pClothManagers[ii].ForceFixClothBonePos();
		}
	}

	private void _ProcessCameraOffset()
	{
		Vector3 vPos	= Vector3.zero;
		float	fScale	= 1f;
		// Only an enabled offset with an index inside m_pObjAnims uses that object's world
		// position and the height scale. E.g. index 2 with two objects falls back to a zero
		// position and scale 1.
		if (m_bCamOffsetEnable && m_sCamOffsetTargetId >= 0 && m_sCamOffsetTargetId < m_pObjAnims.Count)
		{
			if (m_pObjAnims[m_sCamOffsetTargetId] != null)
			{
				vPos	= m_pObjAnims[m_sCamOffsetTargetId].transform.position;
				fScale	= m_fCamOffsetHeightScale;
			}
			else {
			}
		}
		else {
		}
		// The enable flag is passed on as set, even when the target was rejected.
		m_pCamAnim.SetCameraOffsetParam(m_bCamOffsetEnable, vPos, fScale);
	}

	#endregion // private
}
