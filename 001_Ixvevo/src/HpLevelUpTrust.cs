/*
 * Full-screen performance for one idol's trust level-up. Initialize loads one chibi per idol model
 * asynchronously into an array in the same order. Play shows only the chibi whose index equals the
 * given model's GetIndex, fills the before and after trust level text and starts the base
 * performance. Chibis are never reparented and stay under the parent they were loaded into.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// 絆レベルアップ演出.
/// </summary>
public class HpLevelUpTrust : HpFullScreenPerformance
{
	//-------------------------------------------------------------------------
	// Public
	//-------------------------------------------------------------------------
	public void Initialize()
	{
		HpWorkPartIdolModel[] pIdolModels = HpScreenWorkGroup.I.GetIdolModels();
		mbrAsyncLoadHelper = HpScreenWorkGroup.I.GetAsyncLoadHelper();
		mbrChibiCharas = new HpChibiChara[pIdolModels.Length];
		for (int i = 0; i < pIdolModels.Length; i++) {
			HpMasterCharacter pMstChara = pIdolModels[i].GetMstChara();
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

	public override void MainUpdate()
	{
		base.MainUpdate();

		// Every slot is updated, hidden ones included, so all loads must finish before the first
		// update.
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			mbrChibiCharas[i].MainUpdate();
		}
	}

	public void Play(HpWorkPartIdolModel pIdolModel)
	{
		int iIdolModelIndex = pIdolModel.GetIndex();
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			// Every chibi has animation enabled and is stopped, but only the matching index stays
			// active. For example, index 2 of 4 shows slot 2 alone.
			mbrChibiCharas[i].gameObject.SetActive(i == iIdolModelIndex);
			mbrChibiCharas[i].SetAnimEnabled(true);
			mbrChibiCharas[i].Stop(true);
		}

		// The before value is the new trust level minus one.
		int iNewTrustLevel = pIdolModel.GetUserCharacter().GetTrustLevel();
		textLevelBefore.text = (iNewTrustLevel - 1).ToString();
		textLevelAfter.text = iNewTrustLevel.ToString();

		Play();
	}

	/// <summary>
	/// チビキャラ演出再生.
	/// </summary>
	public void PlayChibiChara(eCHIBICHARA_ANIM eAnim)
	{
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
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
		for (int i = 0; i < mbrChibiCharas.Length; i++) {
			if (mbrChibiCharas[i].gameObject.activeSelf) {
				int sIndex = i;
				// The stop runs after the wait, but whether the chibi is active is checked when it
				// is scheduled, not when it runs.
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
	[SerializeField] private TextMeshProUGUI textLevelBefore;
	[SerializeField] private TextMeshProUGUI textLevelAfter;

	private HpWorkPartAsyncLoadHelper mbrAsyncLoadHelper;
	private HpChibiChara[] mbrChibiCharas;
}
