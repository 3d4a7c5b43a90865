/*
 * Shows a full-screen cut-in for an idol asking for a specific work: portrait, frame colour,
 * request line, names and an optional voice. Initialize starts asynchronous loads through the
 * shared load helper. It requests one standing sprite per idol, and for every idol and work pair a
 * chain from character work type to words record to voice clip. Callbacks store results in arrays
 * indexed by idol and work position, so SetUp only looks them up by index. SetUp therefore needs
 * those loads to have completed, and PlayVoice uses the words chosen by the last SetUp that got
 * past its checks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// アイドルの要望カットイン演出
/// </summary>
public class HpRequestingIdolCutIn : HpFullScreenPerformance
{
	// ====================================================================================================
	// 変数(SerializeField)
	// ====================================================================================================
	[SerializeField]
	private Image imageIdol;

	[SerializeField]
	private Image imageFrame;

	[SerializeField]
	private Text textIdolName;

	[SerializeField]
	private Text textIdolNameRoman;
	
	[SerializeField]
	private Text textIdolSerif;

	[SerializeField]
	private UnityEngine.Color[] spriteColor = null;


	// ====================================================================================================
	// 変数(HpPrivate)
	// ====================================================================================================
	private HpWorkPartAsyncLoadHelper mbrAsyncLoadHelper;

	/// <summary>
	/// Their array positions give the row and column indices of mbrIdolSprites and mbrMstWords.
	/// </summary>
	private HpWorkPartIdolModel[] mbrIdolModels;
	private HpWorkPartWorkModel[] mbrWorkModels;
	
	private Sprite[] mbrIdolSprites;
	/// <summary>
	/// Filled by OnLoadMstWords as each request finishes; a cell stays null until its load
	/// completes.
	/// </summary>
	private HpMasterWords[,] mbrMstWords;

	// 現在アニメ中のセリフ
	private HpMasterWords mbrCurrentMstWords;

	// 演出が始まるまでに再生用のロードが完了したもの
	private List<string> mbrVoiceFiles;

	// ====================================================================================================
	// HpシーンPublic関数群
	// ====================================================================================================
	
	/// <summary>
	/// 初期化(シーンを開いた時点で一回呼ばれる)
	/// </summary>
	public void Initialize()
	{
		mbrAsyncLoadHelper = HpScreenWorkGroup.I.GetAsyncLoadHelper();

		mbrIdolModels = HpScreenWorkGroup.I.GetIdolModels();
		mbrWorkModels = HpScreenWorkGroup.I.GetWorkModels();

		// ボイスデータロード準備
		mbrVoiceFiles = new List<string>(mbrIdolModels.Length * mbrWorkModels.Length);

		// 立ち絵読み込み
		mbrIdolSprites = new Sprite[mbrIdolModels.Length];
		for (int i = 0; i < mbrIdolSprites.Length; ++i) {
			// ロード完了を引っかけるのに i が不安定だからコピー
			var iCopy = i;

			// idol i の立ち絵のロード
			HpMasterCharacter mstIdol = mbrIdolModels[i].GetMstChara();
			mstIdol.GetSpriteStanding(mbrAsyncLoadHelper.Register<Sprite>((pSprite) =>
			{
				// スプライトの受け取り
				mbrIdolSprites[iCopy] = pSprite;
			}));
		}

		// 要望マスデータ読み込み
		mbrMstWords = new HpMasterWords[mbrIdolModels.Length, mbrWorkModels.Length];
		for (int i = 0; i < mbrIdolModels.Length; ++i) {
			for (int j = 0; j < mbrWorkModels.Length; ++j) {
				// ロード完了を引っかけるのに i, j が不安定だからコピー
				var iCopyIdol = i;
				var iCopyWork = j;

				// Both ids are read when the request is issued; only the indices are carried into
				// the callback.
				int sCharaId = (int)mbrIdolModels[iCopyIdol].GetMstChara().keyId;
				int sWorkType = mbrWorkModels[iCopyWork].GetMstWork().workType;

				// キャラワークタイプデータ読み込み
				HpMasterCharacterWorkType.FindAsync(sCharaId, sWorkType, mbrAsyncLoadHelper.Register<HpMasterCharacterWorkType>((pMstWorkType) => 
				{
					// The chain continues in OnLoadMstCharaWorkType, which requests the words
					// record for this pair.
					OnLoadMstCharaWorkType(pMstWorkType, iCopyIdol, iCopyWork);
				}));
			}
		}
	}

	/// <summary>
	/// セットアップ(シーンを開くたびに呼ばれる)
	/// </summary>
	public void SetUp(HpWorkPartIdolModel pRequestingIdolModel)
	{
		// 0番の時とかはそもそもここに来れない
		if (pRequestingIdolModel == null || pRequestingIdolModel.GetDesiredWorkModel() == null) {
			// Returning here skips base.SetUp and leaves the images and texts from any earlier
			// SetUp untouched.
			return;
		}

		// 再生必須の項目でエラーになったらここで止まる
		base.SetUp();

		// GetIndex values index the arrays filled in Initialize, so the sprite and words for this
		// pair must already be loaded. spriteColor needs an entry for each work index.
		int sIndexIdol = pRequestingIdolModel.GetIndex();
		int sIndexWork = pRequestingIdolModel.GetDesiredWorkModel().GetIndex();

		HpMasterCharacter mstChara = pRequestingIdolModel.GetMstChara();
		
		// 要望セリフさがす
		mbrCurrentMstWords = mbrMstWords[sIndexIdol, sIndexWork];

		// スプライトいれて
		imageIdol.sprite = mbrIdolSprites[sIndexIdol];
		imageFrame.color = spriteColor[sIndexWork];

		// セリフ入れて
		textIdolSerif.text = mbrCurrentMstWords.words;

		// 名前入れて
		textIdolName.text = mstChara.name;
		// The romanised name is shown in capitals.
		textIdolNameRoman.text = mstChara.nameRoman.ToUpper();
	}

	/// <summary>
	/// 要望アイドルのボイスを再生する
	/// </summary>
	public void PlayVoice()
	{
		// Null until the first SetUp that passes its checks; after a SetUp that returns early, the
		// previous idol's words remain.
		if(mbrCurrentMstWords != null) {
			HpUIAudioPlayer.PlayVoice(mbrCurrentMstWords.fileName, mbrCurrentMstWords.cueName);
		}
	}

	// ====================================================================================================
	// HpシーンPrivate関数群
	// ====================================================================================================
	private void OnLoadMstCharaWorkType(HpMasterCharacterWorkType pMstCharaWorkType, int sIndexIdol, int sIndexWork)
	{
		// キャラワークデータで取得したワードIDを使って要望マスデータの取得
		HpMasterManager.GetMasterDataSingleAsync<HpMasterWords>(pMstCharaWorkType.wordId, mbrAsyncLoadHelper.Register<HpMasterWords>((pMstWords) =>
		{
			// The indices travel through each callback, so loads that finish out of order still
			// land in the right cell.
			OnLoadMstWords(pMstWords, sIndexIdol, sIndexWork);
		}));
	}

	private void OnLoadMstWords(HpMasterWords pMstWords, int sIndexIdol, int sIndexWork)
	{
		// 読み込んだセリフデータをメンバにコピーを残して...
		mbrMstWords[sIndexIdol, sIndexWork] = pMstWords;

		// ボイス音源のロード要求(これが最後に走る処理)
		HpUIAudioPlayer.RequestVoice(
			pMstWords.fileName,
			mbrAsyncLoadHelper.Register(() => 
			{
				// A file name is added only when its voice request reports completion.
				mbrVoiceFiles.Add(pMstWords.fileName);
			}),
			name);
	}
}
