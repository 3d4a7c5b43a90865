/*
 * Drives one idol's draggable magnet on the work screen. Initialize takes the idol model and
 * motivation gauge for an index from HpScreenWorkGroup, spawns both feeling icons and records the
 * rest positions of the magnet parts. SetUp then reads the model to choose the starting state,
 * frame colour, icons and gauge values. MainUpdate runs each frame as a small state machine:
 * DRAGGABLE forwards updates to the HpGeo drag handler, and MOVING steps a value animator toward
 * the goal given to Move until it reaches MOVE_END. Initialize must come before SetUp, and SetUp
 * before MainUpdate or Move, because SetUp creates the animator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイドル磁石.
/// </summary>
public class HpIdolMagnet : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// Public
	//-------------------------------------------------------------------------
	public void Initialize(int sIndex, RectTransform pBorder)
	{
		mbrMotivationGauge = HpScreenWorkGroup.I.GetMotivationGauge(sIndex);
		mbrIdolModel = HpScreenWorkGroup.I.GetIdolModel(sIndex);
		HpMasterCharacter pMstChara = mbrIdolModel.GetMstChara();

		// 好調アイコン
		mbrFeelingIconSpecial = Instantiate(prefabFeelingSpecial).GetComponent<HpHappyIcon>();
		mbrFeelingIconSpecial.transform.SetParent(gameObjectFeelingParent.transform, false);
		mbrFeelingIconSpecial.Initialize(canvasFeelings);
		mbrFeelingIconSpecial.gameObject.SetActive(false);

		mbrFeelingIconGood = Instantiate(prefabFeelingGood).GetComponent<HpHappyIcon>();
		mbrFeelingIconGood.transform.SetParent(gameObjectFeelingParent.transform, false);
		mbrFeelingIconGood.Initialize(canvasFeelings);
		mbrFeelingIconGood.gameObject.SetActive(false);

		// 磁石
		geoMagnet.Initialize(null);
		geoMagnet.SetDragBorder(pBorder);

		// アイドルフェイス
		mbrIdolFaceSprites = new Sprite[HpDef.GetEnumItemCount<HpDef.eIDOL_FEELING>()];
		// Only the normal face is applied to the image when it arrives. The null check skips an
		// image reference that is not assigned.
		pMstChara.GetSpriteThumbnailNormal((Sprite sprite) => {
			mbrIdolFaceSprites[(int)HpDef.eIDOL_FEELING.NORMAL] = sprite;
			if( imageIdolFace != null ) {
				imageIdolFace.sprite = sprite;
			}
		});
		pMstChara.GetSpriteThumbnailGood((Sprite sprite) => {
			mbrIdolFaceSprites[(int)HpDef.eIDOL_FEELING.GOOD] = sprite;
		});
		pMstChara.GetSpriteThumbnailSpecial((Sprite sprite) => {
			mbrIdolFaceSprites[(int)HpDef.eIDOL_FEELING.SPECIAL] = sprite;
		});

		// ドラッグ移動の演出
		mbrDefaultPosParts = new Vector3[gameObjectsMagnetParts.Length];
		for (int i = 0; i < mbrDefaultPosParts.Length; i++) {
			mbrDefaultPosParts[i] = gameObjectsMagnetParts[i].transform.localPosition;
		}

		ErrorCheck();
	}

	public void SetUp()
	{
		// 位置補正
		bool bCurrentWorkSelected = mbrIdolModel.GetIsSelected();
		// Only the selected idol snaps back to defaultPos. The others keep their current position.
		if (bCurrentWorkSelected) {
			transform.localPosition = defaultPos;
		}

		// 好調アイコン
		HpDef.eIDOL_FEELING pFeeling = mbrIdolModel.GetFeeling();
		mbrFeelingIconSpecial.gameObject.SetActive(pFeeling == HpDef.eIDOL_FEELING.SPECIAL);
		mbrFeelingIconGood.gameObject.SetActive(pFeeling == HpDef.eIDOL_FEELING.GOOD);
		// Only the icon for the current feeling is shown and played, and NORMAL hides both.
		if (pFeeling == HpDef.eIDOL_FEELING.SPECIAL) {
			mbrFeelingIconSpecial.PlayIcon(1);
		}
		else if (pFeeling == HpDef.eIDOL_FEELING.GOOD) {
			mbrFeelingIconGood.PlayIcon(1);
		}

		// モチベーションゲージ
		mbrMotivationGauge.transform.SetParent(gameObjectGaugeParent.transform, false);
		mbrMotivationGauge.SetCurrentMotivation(mbrIdolModel.GetMotivation());
		mbrMotivationGauge.SetFeatureMotivation(mbrIdolModel.GetMotivationNext());
		mbrMotivationGauge.gameObject.SetActive(true);
		mbrMotivationGauge.SetUp(HpMotivationGauge.eMODE.LOOP);

		// 磁石
		geoMagnet.SetEnableDrag(bCurrentWorkSelected);
		// Only the selected idol starts DRAGGABLE, the others start IDLE, and the geo's drag flag
		// is set the same way.
		if (bCurrentWorkSelected) {
			mbrState = eSTATE.DRAGGABLE;
		}
		else {
			mbrState = eSTATE.IDLE;
		}
		// A fresh animator per SetUp drops any move left over from an earlier round.
		mbrValueAnimator = new HpValueAnimator();

		// フレーム
		HpWorkPartWorkModel pDesiredWorkModel = mbrIdolModel.GetDesiredWorkModel();
		// The frame uses the desired work's main colour only when the idol is selected and a
		// desired work exists. Otherwise it uses colorDefault.
		if (bCurrentWorkSelected && pDesiredWorkModel != null) {
			imageFrame.color = pDesiredWorkModel.GetMainColor();
		}
		else {
			imageFrame.color = colorDefault;
		}
		// エフェクト
		imageFrameEff.gameObject.SetActive(mbrIdolModel.GetFeeling() == HpDef.eIDOL_FEELING.SPECIAL);

		// ドラッグ感演出
		imageDrag.gameObject.SetActive(bCurrentWorkSelected);
	}

	public void MainUpdate()
	{
		// A drag counts only while the geo reports one and the state is DRAGGABLE, so drags in
		// other states change neither the parts nor the sounds.
		bool bIsDragging = geoMagnet.GetIsDragging() && mbrState == eSTATE.DRAGGABLE;

		// ドラッグ移動演出
		if (mbrIdolModel.GetIsSelected()) {
			// While dragging, every part moves by diffDragging from its rest position and takes
			// scaleDragging. For example, rest (0,10,0) with diff (0,5,0) gives (0,15,0). On
			// release, each part returns to its rest position and unit scale.
			if (bIsDragging) {
				for (int i = 0; i < gameObjectsMagnetParts.Length; i++) {
					gameObjectsMagnetParts[i].transform.localPosition = mbrDefaultPosParts[i] + diffDragging;
					gameObjectsMagnetParts[i].transform.localScale = scaleDragging;
				}
			}
			else {
				for (int i = 0; i < gameObjectsMagnetParts.Length; i++) {
					gameObjectsMagnetParts[i].transform.localPosition = mbrDefaultPosParts[i];
					gameObjectsMagnetParts[i].transform.localScale = Vector3.one;
				}
			}
		}

		if (mbrState == eSTATE.DRAGGABLE) {
			geoMagnet.MainUpdate();
		}
		else if (mbrState == eSTATE.MOVING) {
			mbrValueAnimator.MainUpdate();
			transform.localPosition = mbrValueAnimator.GetResultVec3();
			// The state then stays MOVE_END until EnableToDrag or SetUp changes it.
			if (mbrValueAnimator.IsEnd()) {
				mbrState = eSTATE.MOVE_END;
			}
		}

		// Sounds are checked before the flags below shift, so they compare this frame with the two
		// frames before it.
		PlaySeIfNecessary();

		// 更新
		mbrIsDraggingPrev2 = mbrIsDraggingPrev;
		mbrIsDraggingPrev = bIsDragging;
		mbrIsMovingPrev = mbrState == eSTATE.MOVING;
	}

	public HpGeo GetGeo()
	{
		return geoMagnet;
	}

	public HpWorkPartIdolModel GetIdolModel()
	{
		return mbrIdolModel;
	}

	public bool GetIsDraggingPrev()
	{
		return mbrIsDraggingPrev;
	}

	/// <summary>
	/// ドラッグ可能にする.
	/// </summary>
	public void EnableToDrag()
	{
		// The call is ignored during a move so the animation finishes. From IDLE or MOVE_END the
		// state becomes DRAGGABLE.
		if (mbrState != eSTATE.MOVING) {
			mbrState = eSTATE.DRAGGABLE;
		}
	}

	/// <summary>
	/// ドラッグ終了で戻る状態かどうか.
	/// </summary>
	/// <returns>True if ドラッグ終了で戻る状態</returns>
	public bool Movable()
	{
		// Returns false while moving, after a move has ended, or while a drag is still held.
		return (mbrState == eSTATE.IDLE || mbrState == eSTATE.DRAGGABLE) && !geoMagnet.GetIsDragging();
	}

	public void Move(Vector3 pGoalPos, float fDuration) 
	{
		// The move starts from the current local position, so calling Move during a move restarts
		// from wherever the magnet is now.
		mbrValueAnimator.AnimateVec3(transform.localPosition, pGoalPos, fDuration, HpAnimPlayer.eEASETYPE.EASE_OUT, 4);
		mbrState = eSTATE.MOVING;
	}

	public void MoveToDefaultPos(float fDuration)
	{
		Move(defaultPos, fDuration);
	}

	public bool IsMoveEnd()
	{
		return mbrState == eSTATE.MOVE_END;
	}

	/// <summary>
	/// 現在ゲージの表示を更新する.
	/// スキル発動時に呼ばれる.
	/// </summary>
	public void UpdateCurrentMotivaiton()
	{
		mbrMotivationGauge.SetCurrentMotivation(mbrIdolModel.GetMotivation());
	}

	/// <summary>
	/// 次の進行ゲージ見積もり表示の開始.
	/// </summary>
	public void ShowNextMotivation()
	{
		mbrMotivationGauge.SetFeatureMotivation(mbrIdolModel.GetMotivationNext());
		mbrMotivationGauge.Play();
	}

	/// <summary>
	/// 次の進行ゲージ見積もり表示の終了.
	/// </summary>
	public void HideNextMotivation()
	{
		mbrMotivationGauge.Stop();
	}

	/// <summary>
	/// 効果音のオン.
	/// </summary>
	public void SetSound(bool bSoundOn)
	{
		mbrMotivationGauge.SetSound(bSoundOn);
	}

	//-------------------------------------------------------------------------
	// Private
	//-------------------------------------------------------------------------
	[SerializeField] private GameObject prefabFeelingSpecial;
	[SerializeField] private GameObject prefabFeelingGood;
	[SerializeField] private GameObject gameObjectFeelingParent;
	[SerializeField] private GameObject[] gameObjectsMagnetParts;
	[SerializeField] private GameObject gameObjectGaugeParent;
	[SerializeField] private Canvas canvasFeelings;
	// フレーム表面
	[SerializeField] private Image imageIdolFace;
	// フレーム色
	[SerializeField] private Image imageFrame;
	// フレームエフェクト
	[SerializeField] private Image imageFrameEff;
	[SerializeField] private Image imageDrag;
	[SerializeField] private HpGeo geoMagnet;
	[SerializeField] private Color colorDefault = Color.white;
	[SerializeField] private Vector3 defaultPos = Vector3.zero;
	[SerializeField] private Vector3 diffDragging = Vector3.zero;
	[SerializeField] private Vector3 scaleDragging = Vector3.one;

	private enum eSTATE
	{
		IDLE,
		DRAGGABLE,
		MOVING,
		MOVE_END,
	}

	private Sprite[] mbrIdolFaceSprites;
	private HpHappyIcon mbrFeelingIconSpecial;
	private HpHappyIcon mbrFeelingIconGood;
	private HpMotivationGauge mbrMotivationGauge;
	private HpValueAnimator mbrValueAnimator;
	private HpWorkPartIdolModel mbrIdolModel;
	private Vector3[] mbrDefaultPosParts;
	private eSTATE mbrState;
	private bool mbrIsDraggingPrev;
	private bool mbrIsDraggingPrev2;
	private bool mbrIsMovingPrev;

	private void ErrorCheck()
	{

	}

	private void PlaySeIfNecessary()
	{
		// 選択中のアイドル以外からはSEを鳴らさない
		if (!mbrIdolModel.GetIsSelected()) {
			return;
		}

		// ドラッグSE
		bool bIsDragging = geoMagnet.GetIsDragging() && mbrState == eSTATE.DRAGGABLE;
		// The pickup cue plays on the first frame of a drag, when the previous frame was not
		// dragging and this one is.
		if (!mbrIsDraggingPrev && bIsDragging && mbrState == eSTATE.DRAGGABLE) {
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PRODU_004_A);
		}
		// The release cue needs dragging two frames ago and no dragging last frame or now. So it
		// plays one frame after the release rather than on the release frame.
		if (mbrIsDraggingPrev2 && !mbrIsDraggingPrev && !bIsDragging && mbrState == eSTATE.DRAGGABLE) {
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PRODU_004);
		}

		// 元の位置に戻るSE
		if (mbrIsMovingPrev && mbrState == eSTATE.MOVE_END) {
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PRODU_004);
		}
	}
}
