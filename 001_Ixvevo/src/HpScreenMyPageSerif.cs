/*
 * Drives one speech bubble on the my page screen. The static LoadSerif picks one of five prefabs
 * by window type, clones it under a parent and starts it at zero width. Callers then fill it
 * through SetMainCutSerifData or SetSubCutSerifData, which both place it from the talk layout and
 * run SetData, build its animation keys with SetSerifAnim, and play the pop or close animation.
 * For voice, a button release stops any auto-played voice through the stored callback and calls
 * PlayVoice, while Update polls the audio source and calls EndVoice when the voice finishes. The
 * static s_BUTTON_CLICKING flag is shared by every bubble.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
public class HpScreenMyPageSerif : MonoBehaviour
{
	#region variable, const
	//---------------------------------------------------------
	//定数.
	//---------------------------------------------------------
	public const string c_SERIF_CENTER 			= "Prefab/MyPageSerifCenter";
	/// <summary>
	/// Resource paths of the bubble prefabs chosen in LoadSerif; each string must match the
	/// resource name exactly as written.
	/// </summary>
	public const string c_SERIF_RIGHT_BOTTOM 	= "Prefab/MyPageSerifRightButtom";
	public const string c_SERIF_LEFT_BOTTOM 	= "Prefab/MyPageSerifLeftButtom";
	public const string c_SERIF_RIGHT_UP 		= "Prefab/MyPageSerifRightUp";
	public const string c_SERIF_LEFT_UP 		= "Prefab/MyPageSerifLeftUp";
	/// <summary>
	/// Seconds to wait before EndVoice when the word's voice is not loaded; used only by the
	/// fallback set up in SetData.
	/// </summary>
	public const float c_DEFAULT_PUPUP_TIME = 2.5f;
	//---------------------------------------------------------
	//変数.
	//---------------------------------------------------------
	/// <summary>
	/// 背景.
	/// </summary>
	public Image selfImage;
	/// <summary>
	/// 背景ノズル.
	/// </summary>
	public Image serifNozzleImage;

	/// <summary>
	/// キャラクター名.
	/// </summary>
	public Text V_CHARACTER_NAME;
	/// <summary>
	/// 台詞.
	/// </summary>
	public Text V_MESSAGE;

	/// <summary>
	/// ランク.
	/// </summary>
	public Image rarityImage;

	/// <summary>
	/// Rarity画像.
	/// リストID 0 --> R
	/// リストID 1 --> SR
	/// リストID 2 --> SSR
	/// カード要素[0]=未覚醒状態の画像 
	/// カード要素[1]=覚醒状態の画像 
	/// </summary>
	[Serializable]
	public class Rarities
    {
		/// <summary>
		/// Sprites for one rarity: index 0 is used when the card is not changed and index 1 when
		/// cardData.isChanged is true (see SetData).
		/// </summary>
		public List<Sprite> rarities = new List<Sprite>();
    }
	/// <summary>
	/// Indexed directly by the master card's rarity value, so it needs an entry for every rarity
	/// value the master data can hold.
	/// </summary>
	public List<Rarities> rarityList = new List<Rarities>();

	/// <summary>
	/// 音声再生アイコン.
	/// </summary>
	public Image voicePlayIcon;
	/// <summary>
	/// 音声再生ボタン.
	/// </summary>
	public HpButtonEX btnPlayVoice;
	/// <summary>
	/// ポップアニメ.
	/// </summary>
	public HpAnimPlayer popUpAnim;
	/// <summary>
	/// クローズアニメ.
	/// </summary>
	public HpAnimPlayer closeAnim;

	/// <summary>
	/// Played by PlayVoice; EndVoice switches to voiceEndAnim only while this is still the last
	/// animation played.
	/// </summary>
	public HpAnimPlayer voicePlayAnim;
	/// <summary>
	/// Played by EndVoice; like the other three players, it is reset by every InternalPlayAnimation
	/// call.
	/// </summary>
	public HpAnimPlayer voiceEndAnim;

	/// <summary>
	/// 台詞が突然増える演出の場合の背景.
	/// </summary>
	public Sprite singleSerifSprite;
	/// <summary>
	/// 台詞が突然増える演出の場合の背景.(ノズル部.
	/// </summary>
	public Sprite singleSerifNozzleSprite;
	/// <summary>
	/// 台詞が会話で増える演出の場合の背景.
	/// </summary>
	public Sprite talkSerifSprite;
	/// <summary>
	/// 台詞が会話で増える演出の場合の背景.(ノズル部.
	/// </summary>
	public Sprite talkSerifNozzleSprite;

	
	#endregion


    #region event
	/// <summary>
	/// 音声再生停止処理.
	/// </summary>
	private Action cbStopAutoVoice;

	//これを押されている間はボリューム自動更新しない.
	public static bool s_BUTTON_CLICKING = false;
    #endregion

    #region private variable    
	/// <summary>
	/// セリフカットイン情報.
	/// </summary>
	private HpScreenMyPageCutinData mbrCutinData;
	/// <summary>
	/// マスターカードデータ.
	/// </summary>
	private HpMasterCard mbrMasterCard;
	/// <summary>
	/// 音声.
	/// </summary>
	private HpAudioSource mbrAudioSource = null;
	/// <summary>
	/// 最後に行われたアニメ.
	/// </summary>
	private HpAnimPlayer mbrLastAnim;
	/// <summary>
	/// ボイス再生済み.
	/// </summary>
	private bool mbrIsPlayVoice = false;

	/// <summary>
	/// ウィンドウ初期化サイズ.
	/// 0にしないと適用される.
	/// </summary>
	public static Vector3 s_INIT_SCALE = new Vector3(0, 1, 1);
	#endregion
	#region MonoBehavior function
	/// <summary>
	/// Clears the shared press flag, then hooks the voice button's down and up events.
	/// </summary>
	private void Start()
	{
		s_BUTTON_CLICKING = false;

		/* 押している感覚を取る. */
		btnPlayVoice.OnClickDown(()=>{
				// Stays true until the up handler below or any mouse-up seen in Update clears it.
				s_BUTTON_CLICKING = true;
			});

		btnPlayVoice.OnClickUp(()=>{
				s_BUTTON_CLICKING = false;
				/* 自動で流れてるサウンドを止める. */
				if(cbStopAutoVoice != null){
					// Stopping the auto voice first keeps it from overlapping the voice that
					// PlayVoice starts next.
					cbStopAutoVoice();
				}
				PlayVoice();
			});
	}
	private void Update()
	{
		// A release anywhere clears the flag, which also covers a press that ends outside the
		// button.
		if (Input.GetMouseButtonUp(0)){
			s_BUTTON_CLICKING = false;
		}
		// Checked every frame; once the voice has ended EndVoice is called again on each frame,
		// but its mbrIsPlayVoice guard makes the repeats do nothing.
		if (this.mbrAudioSource != null && this.mbrAudioSource.IsPlayEndVoice())
		{
			EndVoice();
		}
	}
	#endregion

	#region private function
	/// <summary>
	/// セリフ情報を入力
	/// </summary>
	/// <param name="pCutinData">カットイン情報</param>
	/// <param name="vWordPosition">カットイン座標</param>
	/// <param name="eWordType"></param>
	private void SetData(HpScreenMyPageCutinData pCutinData, Vector2 vWordPosition, 
		HpScreenMyPageCutinSelectManager.eWORD_TYPE eWordType, Action pCbStopAutoVoice, int fFontSize, float fFontLineSpacing)
	{
		// Kept for PlayVoice, which reads the voice file and cue names from it.
		this.mbrCutinData = pCutinData;
		// Card master entry keyed by cardId; it supplies the name and the rarity used to pick the
		// rarity sprite.
		this.mbrMasterCard = HpMasterManager.GetMasterDataCard()[pCutinData.cardData.cardId];
		//名前と台詞情報を設定.
		this.V_CHARACTER_NAME.text = mbrMasterCard.GetSplitNames(pCutinData.cardData.isChanged)[1];
		// Wrapping width comes from commentLineLength (default 11), so that field must be set
		// before SetData runs to take effect.
		this.V_MESSAGE.text = pCutinData.characterWord.GetText(commentLineLength, true);

		//セリフカットインポジション移動.
		base.transform.localPosition = vWordPosition;

		//セリフカットイン背景画像変更.
		if(eWordType == HpScreenMyPageCutinSelectManager.eWORD_TYPE.WORD_SINGLE){
			// WORD_SINGLE gets the single-bubble sprites; any other word type falls to the talk
			// sprites.
			this.selfImage.sprite = singleSerifSprite;
			this.serifNozzleImage.sprite = singleSerifNozzleSprite;
		}
		else{
			this.selfImage.sprite = talkSerifSprite;
			this.serifNozzleImage.sprite = talkSerifNozzleSprite;
		}


		// Whether the word's voice file is loaded decides the play button, the play icon and the
		// timed fallback below.
		bool isLoaded = HpUIAudioPlayer.IsLoadedVoice(pCutinData.characterWord.fileName);

		//音声プレイボタン許可設定.
		//チュートリアル中は無効.
		this.btnPlayVoice.enabled = isLoaded && !HpTutorialManager.IsInTutorial();

		// Without a loaded voice, EndVoice gets a timed trigger instead of the audio-end check in
		// Update: when all keys of voicePlayAnim end, it waits c_DEFAULT_PUPUP_TIME (2.5 s).
		if(!isLoaded){
			this.voicePlayAnim.SetOnEndAll(()=>{
				HpWait.WaitSeconds(c_DEFAULT_PUPUP_TIME, EndVoice);
				});
		}

		//音声プレイボタンオブジェクトを非表示にする
		this.voicePlayIcon.gameObject.SetActive(isLoaded);

		// フォントサイズ＆行間隔設定
		this.V_MESSAGE.fontSize = fFontSize;
		// Font size and line spacing are set per bubble from the caller's values, replacing the
		// prefab's Text settings.
		this.V_MESSAGE.lineSpacing = fFontLineSpacing;


		// Changed cards use the second sprite of their rarity entry. Example: rarity 1 with
		// isChanged true selects rarityList[1].rarities[1].
		int j = pCutinData.cardData.isChanged? 1: 0;//カード変化状態.

		//レアリティ画像設定.
		this.rarityImage.sprite = this.rarityList[this.mbrMasterCard.rarity].rarities[j];
		// The image takes the chosen sprite's native size rather than the prefab's rect.
		this.rarityImage.SetNativeSize();

		// The voice button's up handler in Start calls this before PlayVoice.
		this.cbStopAutoVoice = pCbStopAutoVoice;
	}

	public const float DEFAULT_WORD_MGN_X = 30.0f;
	public const float DEFAULT_WORD_MGN_Y = 20.0f;
	/// <summary>
	/// セリフ1行の大体文字数.
	/// </summary>
	public int commentLineLength = 11;

	/// <summary>
	/// セリフアニメを設定.
	/// </summary>
	private void SetSerifAnim(HpAnimPlayer pAnimation,List<HpScreenMyPageTemplateSerifAnimParam> pSerifAnimParam)
	{
		// Clearing first makes each call replace, not append to, the keys from an earlier call.
		pAnimation.animKeys.Clear();

		// One key per parameter entry, each targeting this bubble's own GameObject; an empty list
		// leaves the player with no keys.
		for(int i=0;i< pSerifAnimParam.Count;++i)
		{
			HpAnimKey a_animkey = new HpAnimKey();
			a_animkey.theObject = base.gameObject;
			a_animkey.animDelay = pSerifAnimParam[i].animDelay;
			a_animkey.animDuration = pSerifAnimParam[i].animDuration;
			a_animkey.animEase = pSerifAnimParam[i].animEase;
			a_animkey.animType = pSerifAnimParam[i].animType;
			a_animkey.easeType = pSerifAnimParam[i].easeType;
			a_animkey.tweenFrom = pSerifAnimParam[i].tweenFrom;
			a_animkey.tweenTo = pSerifAnimParam[i].tweenTo;
			pAnimation.animKeys.Add(a_animkey);
		}

	}
	/// <summary>
	/// 指定アニメを返却.
	/// </summary>
	/// <param name="eAnimType">返却するアニメのタイプ.</param>
	/// <returns>指定アニメ.</returns>
	private HpAnimPlayer GetAnimation(eSERIF_ANIM_TYPE eAnimType)
	{
		// Only TYPE_POPUP maps to popUpAnim; TYPE_CLOSE and any other value return closeAnim.
		switch(eAnimType)
		{
		case eSERIF_ANIM_TYPE.TYPE_POPUP:	return popUpAnim;
		}
		return closeAnim;
	}
	/// <summary>
	/// アニメ再生処理.
	/// </summary>
	/// <param name="pAnim">アニメ.</param>
	private void InternalPlayAnimation(HpAnimPlayer pAnim)
	{
		// All four players are reset before playing, so starting one clears the state of the
		// others; mbrLastAnim then records which one ran, for EndVoice.
		ResetAnimation();
		pAnim.PlayAll();
		mbrLastAnim = pAnim;
	}
	/// <summary>
	/// アニメーションをリセット.
	/// </summary>
	private void ResetAnimation()
	{
		this.popUpAnim.ResetAll();
		this.closeAnim.ResetAll();
		this.voicePlayAnim.ResetAll();
		this.voiceEndAnim.ResetAll();
	}
	#endregion

	#region public function
	/// <summary>
	/// 指定アニメを再生.
	/// </summary>
	/// <param name="eAnimType">アニメタイプ.</param>
	public void PlayAnimation(eSERIF_ANIM_TYPE eAnimType)
	{
		// Goes through InternalPlayAnimation so the other players are reset and mbrLastAnim is
		// updated.
		InternalPlayAnimation(GetAnimation(eAnimType));
	}

	/// <summary>
	/// メインカットインセリフ情報登録処理
	/// </summary>
	/// <param name="pCutinData">カットイン情報</param>
	public void SetMainCutSerifData(HpScreenMyPageCutinData pCutinData, 
		HpMasterCardTalkLayouts pTalkLayout, 
		HpScreenMyPageCutinSelectManager.eWORD_TYPE eWordType, 
		Action pCbStopAutoVoice, int fFontSize, float fFontLineSpacing)
	{
		//メインカットイン座標に連動
		Vector2 vMainCutWordPosition = pTalkLayout.GetMainCutWordPosition();

		// Main bubble: the position comes from the layout's main cut-in word position.
		SetData(pCutinData, vMainCutWordPosition, eWordType, pCbStopAutoVoice, fFontSize, fFontLineSpacing);
	}

	/// <summary>
	/// サブカットインセリフ情報登録処理
	/// </summary>
	/// <param name="pCutinData">カットイン情報</param>
	public void SetSubCutSerifData(HpScreenMyPageCutinData pCutinData, 
		HpMasterCardTalkLayouts pTalkLayout,
		int sCutinIndex,
		HpScreenMyPageCutinSelectManager.eWORD_TYPE eWordType, 
		Action pCbStopAutoVoice, int fFontSize, float fFontLineSpacing)
	{
		//見切れカットイン座標に連動
		Vector2 vSubCutWordPosition = pTalkLayout.GetSubCutinWordPosition(sCutinIndex);

		// Sub bubble: the position is looked up by sCutinIndex among the layout's sub cut-in
		// positions.
		SetData(pCutinData, vSubCutWordPosition, eWordType, pCbStopAutoVoice, fFontSize, fFontLineSpacing);
	}

	/// <summary>
	/// アニメーションの演出時間を足し算(あくまで数値を足すだけで、アニメ時間が伸びるわけではない).
	/// </summary>
	/// <param name="eAnimType">設定するアニメタイプ.</param>
	/// <param name="fAddDelay">追加する演出時間.</param>
	/// <returns>演出時間最大値(アニメーター終了後に呼ぶ前提).</returns>
	public float AddSerifAnimDelay(eSERIF_ANIM_TYPE eAnimType, float fAddDelay){
		// Tracks the latest end time (delay plus duration) over all keys after the shift; stays 0
		// when the player has no keys.
		float fMaxDur = 0;

		HpAnimPlayer anim = GetAnimation(eAnimType);
		for(int i=0;i<anim.animKeys.Count;++i){
			// The delay is written into the key itself, so repeated calls add up until
			// SetSerifAnim rebuilds the keys. Example: keys (delay 0, duration 0.3) and (delay
			// 0.1, duration 0.4) plus 0.5 give end times 0.8 and 1.0, so 1.0 is returned.
			anim.animKeys[i].animDelay += fAddDelay;

			if(fMaxDur <= anim.animKeys[i].animDuration + anim.animKeys[i].animDelay){
				fMaxDur = anim.animKeys[i].animDuration + anim.animKeys[i].animDelay;
			}
		}

		return fMaxDur;
	}

	/// <summary>
	/// セリフアニメーションを設定する処理
	/// </summary>
	public void SetSerifAnim()
	{
		// Rebuilds the keys of all four players from the parameter lists on HpScreenMyPage.I; run
		// this before PlayAnimation, PlayVoice or AddSerifAnimDelay so they act on current keys.
		SetSerifAnim(this.popUpAnim, HpScreenMyPage.I.paramSerifAnimParamList);
		SetSerifAnim(this.closeAnim, HpScreenMyPage.I.paramSerifReverseAnimParamList);
		SetSerifAnim(this.voicePlayAnim, HpScreenMyPage.I.paramVoicePlayAnimParamList);
		SetSerifAnim(this.voiceEndAnim,HpScreenMyPage.I.paramVoiceEndAnimParamList);
	}
	/// <summary>
	/// アニメーション再生終了.
	/// </summary>
	/// <returns>The end of animation.</returns>
	public bool IsEndAnimation()
	{
		// True only when none of the four players is still running.
		return popUpAnim.IsEnd() && closeAnim.IsEnd() && voicePlayAnim.IsEnd() && voiceEndAnim.IsEnd();
	}

	/// <summary>
	/// 音声再生.
	/// </summary>
	/// <returns>再生する音声再生者.うまく再生できない場合はNULL.</returns>
	public HpAudioSource PlayVoice()
	{
		// Starts the word's voice from time 0 with no fade and as a single voice; the returned
		// source is kept for the end check in Update.
		this.mbrAudioSource = HpUIAudioPlayer.PlayVoice(
			this.mbrCutinData.characterWord.fileName, 
			this.mbrCutinData.characterWord.cueName,
			bIsMultiVoice:false, lStartTime:0, fFadeTime:0,
			eEaseType: HpAnimPlayer.eEASETYPE.EASE_OUT);

		// Playing voicePlayAnim resets the other three players and makes it mbrLastAnim, which
		// EndVoice checks later.
		this.InternalPlayAnimation(this.voicePlayAnim);
		// Set whether or not a source came back, so EndVoice, through Update or the timed
		// fallback, is what clears it.
		this.mbrIsPlayVoice = true;
		return this.mbrAudioSource;
	}
	/// <summary>
	/// ボイス再生停止処理.
	/// </summary>
	public void EndVoice()
	{
		// Acts only while a voice is marked as playing, so calls after the first one do nothing.
		if(mbrIsPlayVoice){
			//再生中で.
			if(this.mbrLastAnim == this.voicePlayAnim){
				//最後の音声プレイアニメなら.
				this.InternalPlayAnimation(this.voiceEndAnim);
			}
			// If another animation, such as close, played after the voice animation, the end
			// animation is skipped, but the flag is still cleared.
			this.mbrIsPlayVoice = false;
		}
	}

	/// <summary>
	/// ボイス再生終了.
	/// </summary>
	/// <returns>ボイス再生終了:true,再生中:false.</returns>
	public bool IsEndVoice()
	{
		// Reflects the flag only, not the state of the audio source.
		return !mbrIsPlayVoice;
	}
	#endregion
	#region セリフの種類

	/// <summary>
	/// セリフ情報を読み込む.
	/// </summary>
	/// <param name="pPath">セリフのPrefabパス</param>
	/// <param name="pParent">セリフのPrefab親</param>
	/// <returns>セリフ情報のスクリプトクラス</returns>
	private static HpScreenMyPageSerif LoadSerif(string pPath, Transform pParent)
	{
		// Loads the prefab by path, clones it, activates the clone and parents it without keeping
		// its world position, so its local transform values apply under pParent.
		GameObject serifObject = HpResourceManager.LoadResource<GameObject>(pPath) as GameObject;
		GameObject serif = MonoBehaviour.Instantiate(serifObject) as GameObject;
		serif.SetActive(true);
		serif.transform.SetParent(pParent, false);
		// Starts at s_INIT_SCALE (0,1,1): zero width until an animation changes the scale.
		serif.transform.localScale = s_INIT_SCALE;
		// The prefab must carry this component, or this returns null.
		return serif.GetComponent<HpScreenMyPageSerif>();
	}
	/// <summary>
	/// 台詞カットインの★を読み込む.
	/// </summary>
	/// <param name="pParent">空のゲームオブジェクト.セリフの親.EventObjecrTable参照.</param>
	/// <returns>returns serif star.</returns>
	private static HpScreenMyPageSerif LoadSerifCenter(Transform pParent)
	{
		// Center prefab; the public LoadSerif also uses it for the bottom window and as its
		// fallback.
		return LoadSerif(c_SERIF_CENTER, pParent);
	}
	/// <summary>
	/// 画面右下寄りの台詞カットインを読み込む.
	/// </summary>
	/// <param name="pParent">空のゲームオブジェクト.セリフの親.EventObjecrTable参照.</param>
	/// <returns>returns serif star.</returns>
	private static HpScreenMyPageSerif LoadSerifRightBottom(Transform pParent)
	{
		return LoadSerif(c_SERIF_RIGHT_BOTTOM, pParent);
	}
	/// <summary>
	/// 画面左下寄りの台詞カットインを読み込む.
	/// </summary>
	/// <param name="pParent">空のゲームオブジェクト.セリフの親.EventObjecrTable参照.</param>
	/// <returns>returns serif star.</returns>
	private static HpScreenMyPageSerif LoadSerifLeftBottom(Transform pParent)
	{
		return LoadSerif(c_SERIF_LEFT_BOTTOM, pParent);
	}
	/// <summary>
	/// 画面右上寄りの台詞カットインを読み込む.
	/// </summary>
	/// <param name="pParent">空のゲームオブジェクト.セリフの親.EventObjecrTable参照.</param>
	/// <returns>returns serif star.</returns>
	private static HpScreenMyPageSerif LoadSerifRightUp(Transform pParent)
	{
		return LoadSerif(c_SERIF_RIGHT_UP, pParent);
	}
	/// <summary>
	/// 画面左上寄りの台詞カットインを読み込む.
	/// </summary>
	/// <param name="pParent">空のゲームオブジェクト.セリフの親.EventObjecrTable参照.</param>
	/// <returns>returns serif star.</returns>
	private static HpScreenMyPageSerif LoadSerifLeftUp(Transform pParent)
	{
		return LoadSerif(c_SERIF_LEFT_UP, pParent);
	}

	/// <summary>
	/// セリフの状態を読み込む関数.
	/// </summary>
	/// <param name="eWindowType">ウィンドウタイプ.</param>
	/// <param name="pParent">セリフの親.</param>
	/// <returns>読み込まれたウィンドウ.</returns>
	public static HpScreenMyPageSerif LoadSerif(eSERIF_WINDOW_TYPE eWindowType, Transform pParent)
	{
	 	// TYPE_BOTTOM_WINDOW maps to the center prefab; every other member maps to its matching
	 	// corner prefab.
	 	switch(eWindowType)
		{
		case eSERIF_WINDOW_TYPE.TYPE_BOTTOM_WINDOW:			 return LoadSerifCenter(pParent);
		case eSERIF_WINDOW_TYPE.TYPE_RIGHT_BOTTOM_WINDOW:	 return LoadSerifRightBottom(pParent);
		case eSERIF_WINDOW_TYPE.TYPE_LEFT_BOTTOM_WINDOW:	 return LoadSerifLeftBottom(pParent);
		case eSERIF_WINDOW_TYPE.TYPE_RIGHT_UP_WINDOW:		 return LoadSerifRightUp(pParent);
		case eSERIF_WINDOW_TYPE.TYPE_LEFT_UP_WINDOW:		 return LoadSerifLeftUp(pParent);
		}
		// Values outside the five enum members fall back to the center prefab.
		return LoadSerifCenter(pParent);
	}

	/// <summary>
	/// セリフアニメの種類.
	/// </summary>
	public enum eSERIF_ANIM_TYPE
	{
		/// <summary>
		/// GetAnimation tests only this member, so any other value selects the close animation.
		/// </summary>
		TYPE_POPUP = 0, /*&< 台詞ポップアニメ.*/
		TYPE_CLOSE, /*&< 台詞クローズアニメ.*/
	};

	/// <summary>
	/// セリフの場所の種類
	/// </summary>
	public enum eSERIF_WINDOW_TYPE
	{
		TYPE_BOTTOM_WINDOW = 0, /*&< 真ん中下側の台詞ウィンドウ.*/
		TYPE_RIGHT_BOTTOM_WINDOW,/*&< 右下側の台詞ウィンドウ.*/
		TYPE_LEFT_BOTTOM_WINDOW, /*&< 左下側の台詞ウィンドウ.*/

		TYPE_RIGHT_UP_WINDOW, /*&< 右上側の台詞ウィンドウ.*/
		TYPE_LEFT_UP_WINDOW, /*&< 左上側の台詞ウィンドウ.*/
	};
	#endregion
}
