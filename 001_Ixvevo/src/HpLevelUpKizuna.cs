/*
 * Full-screen performance for a pair's bond level-up. Initialize starts loading one chibi
 * character per idol model through the async load helper, and each callback stores its chibi at
 * the matching index with animation off. SetUp hides all of them under the common parent. Play
 * places the two idols of the given bond model on the left and right anchors, shows the level
 * numbers and starts the base performance. The other methods play or stop animation on whichever
 * chibis are active. SetUp and later calls read every slot, so all loads must have completed
 * first.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// ユニット絆レベルアップ演出.
/// </summary>
public class HpLevelUpKizuna : HpFullScreenPerformance
{
	//-------------------------------------------------------------------------
	// Public
	//-------------------------------------------------------------------------
	public void Initialize()
	{
		mbrAsyncLoadHelper = HpScreenWorkGroup.I.GetAsyncLoadHelper();
		mbrIdolModels = HpScreenWorkGroup.I.GetIdolModels();
		// Slots stay null until each load callback fills them.
		mbrChibiCharas = new HpChibiChara[mbrIdolModels.Length];
		for (int i = 0; i < mbrIdolModels.Length; i++) {
			HpMasterCharacter pMstChara = mbrIdolModels[i].GetMstChara();
			// Copying i gives each callback its own index rather than the loop's last value.
			int sIndex = i;
			HpChibiChara.Load(
				gameObjectChibiCharaParent,
				pMstChara,
				mbrAsyncLoadHelper.Register<HpChibiChara>(
					(HpChibiChara pChibiChara) => {
						mbrChibiCharas[sIndex] = pChibiChara;
						mbrChibiCharas[sIndex].SetAnimEnabled(false);
					})
			);
		}
	}

	public override void SetUp()
	{
		base.SetUp();

		// Every chibi goes back under the shared parent and is hidden, which undoes a previous
		// Play's left and right placement.
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			mbrChibiCharas[i].transform.SetParent(gameObjectChibiCharaParent.transform, false);
			mbrChibiCharas[i].gameObject.SetActive(false);
		}
	}

	public override void MainUpdate()
	{
		base.MainUpdate();

		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			mbrChibiCharas[i].MainUpdate();
		}
	}

	public void Play(HpWorkPartKizunaModel pKizunaModel)
	{
		mbrKizunaModel = pKizunaModel;

		int iCount = 0;
		// Array order, not the idol1/idol2 order, decides the side: the first match goes left and
		// the second right. Any further match is ignored.
		for (int i = 0; i < mbrIdolModels.Length; i++) {
			if (mbrIdolModels[i] == mbrKizunaModel.GetIdolModel1() ||
				mbrIdolModels[i] == mbrKizunaModel.GetIdolModel2())
			{
				if (iCount == 0) {
					mbrChibiCharas[i].transform.SetParent(gameObjectChibiCharaParentLeft.transform, false);
					mbrChibiCharas[i].transform.localPosition = Vector3.zero;
					mbrChibiCharas[i].gameObject.SetActive(true);
					mbrChibiCharas[i].SetAnimEnabled(true);
					mbrChibiCharas[i].Stop(true);
					iCount++;
				}
				else if (iCount == 1) {
					mbrChibiCharas[i].transform.SetParent(gameObjectChibiCharaParentRight.transform, false);
					mbrChibiCharas[i].transform.localPosition = Vector3.zero;
					mbrChibiCharas[i].gameObject.SetActive(true);
					mbrChibiCharas[i].SetAnimEnabled(true);
					mbrChibiCharas[i].Stop(true);
					iCount++;
				}
			}
		}

		// Only the new level is read, and the before value is one less. For example, new level 5
		// shows 4 and 5.
		int iNewLevel = mbrKizunaModel.GetUserKizuna().GetLevel();
		textLevelBefore.text = (iNewLevel - 1).ToString();
		textLevelAfter.text = iNewLevel.ToString();

		Play();
	}

	/// <summary>
	/// チビキャラスキル発動演出再生.
	/// </summary>
	public void PlayHightTouch()
	{
		// This needs Play to have set mbrKizunaModel. With the same ordering, the left chibi plays
		// HIGHTOUCH_RIGHT_IN and the right chibi HIGHTOUCH_LEFT_IN.
		int iCount = 0;
		for (int i = 0; i < mbrIdolModels.Length; i++) {
			if (mbrIdolModels[i] == mbrKizunaModel.GetIdolModel1() ||
				mbrIdolModels[i] == mbrKizunaModel.GetIdolModel2()) {
				if (iCount == 0) {
					mbrChibiCharas[i].Play(eCHIBICHARA_ANIM.HIGHTOUCH_RIGHT_IN, null, WrapMode.Once);
					iCount++;
				}
				else if (iCount == 1) {
					mbrChibiCharas[i].Play(eCHIBICHARA_ANIM.HIGHTOUCH_LEFT_IN, null, WrapMode.Once);
					iCount++;
				}
			}
		}
	}

	/// <summary>
	/// チビキャラ演出再生.
	/// </summary>
	public void PlayChibiChara(eCHIBICHARA_ANIM eAnim)
	{
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			// Being active marks the chibis that Play chose, so hidden ones are skipped.
			if (mbrChibiCharas[i].gameObject.activeSelf) {
				mbrChibiCharas[i].Play(eAnim, null, WrapMode.Loop);
			}
		}
	}

	/// <summary>
	/// チビキャラ演出停止.
	/// </summary>
	public void StopChibiChara()
	{
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			if (mbrChibiCharas[i].gameObject.activeSelf) {
				mbrChibiCharas[i].Stop(true);
			}
		}
	}

	/// <summary>
	/// チビキャラ演出停止.指定フレーム後に実行.
	/// </summary>
	/// <param name="sFrame">フレーム数</param>
	public void StopChibiCharaAfter(int sFrame)
	{
		// Whether a chibi is active is checked now, not when the wait ends, and each closure keeps
		// its own index.
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			if (mbrChibiCharas[i].gameObject.activeSelf) {
				int sIndex = i;
				HpWait.WaitFrame(sFrame, () => {
					mbrChibiCharas[sIndex].Stop(true);
				});
			}
		}
	}

	//-------------------------------------------------------------------------
	// Private
	//-------------------------------------------------------------------------
	[SerializeField] private GameObject gameObjectChibiCharaParent;
	[SerializeField] private GameObject gameObjectChibiCharaParentLeft;
	[SerializeField] private GameObject gameObjectChibiCharaParentRight;
	[SerializeField] private TextMeshProUGUI textLevelBefore;
	[SerializeField] private TextMeshProUGUI textLevelAfter;

	private HpWorkPartAsyncLoadHelper mbrAsyncLoadHelper;
	private HpWorkPartKizunaModel mbrKizunaModel;
	private HpWorkPartIdolModel[] mbrIdolModels;
	private HpChibiChara[] mbrChibiCharas;
}
