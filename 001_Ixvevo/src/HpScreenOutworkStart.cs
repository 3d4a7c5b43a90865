/*
 * Shows the expedition start screen. It loads one chibi character per user card while the loading
 * screen runs, then places them on a centered list and plays a title animation, followed by an
 * optional speech bubble. Cards come in through the static SetInputParameter before Awake, which
 * moves them into the instance and clears the static. CbLoading, run by the loading manager, fixes
 * the loading total up front, and each background or chibi load counts toward it through
 * UpdateLoading until that ends the loading screen. Start staggers the chibis' greetings with
 * HpWait timers and enables touch only after the opening animations; OnDestroy stops pending
 * timers and unloads the chibis.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [SD5.0] 遠征開始画面.
/// </summary>
public class HpScreenOutworkStart : MonoBehaviour
{
	#region Const/Static
	/// <summary>
	/// 背景画像のパス.
	/// </summary>
	private const string c_BG_SPRITE_PATH = "99_System/01_UI/Outwork/outworkBG_004.png";

	/// <summary>
	/// ユーザカードリスト.
	/// </summary>
	private static HpUserCard[] s_USER_CARDS = null;
	#endregion Const/Static

	#region Editor
	/// <summary>
	/// この画面自体の情報.
	/// </summary>
	public HpScreen thisScreen = null;

	/// <summary>
	/// アニメーションの親.
	/// </summary>
	public Transform animationParent = null;

	/// <summary>
	/// タイトルアニメPrefab.
	/// </summary>
	public GameObject titleAnimPrefab = null;

	/// <summary>
	/// セリフアニメPrefab.
	/// </summary>
	public GameObject serifAnimPrefab = null;

	/// <summary>
	/// 画面タッチボタン.
	/// </summary>
	public HpButtonEX tapScreen = null;

	/// <summary>
	/// センタリングスクロール用オブジェクト.
	/// </summary>
	public HpCenteredList centeredList = null;

	/// <summary>
	/// タッチ拒否用オブジェクト.
	/// </summary>
	public GameObject touchObj = null;
	#endregion Editor

	#region Private
	/// <summary>
	/// ユーザカードリスト.
	/// </summary>
	private HpUserCard[] mbrUserCards = null;

	/// <summary>
	/// チビキャラのリスト.
	/// </summary>
	private HpChibiChara[] mbrChibiCharaList = null;

	/// <summary>
	/// 待機トークンコレクション.
	/// </summary>
	private HpWaitToken[] mbrWaitTokens = null;

	/// <summary>
	/// 現在のローディング全体数.
	/// </summary>
	private int mbrMaxLoadingCount = 0;

	/// <summary>
	/// 現在のローディングカウンタ.
	/// </summary>
	private int mbrLoadingCount = 0;
	#endregion Private

	/// <summary>
	/// Awake.
	/// </summary>
	private void Awake()
	{
		// 画面起動情報のセット
		this.mbrUserCards = s_USER_CARDS;
		// Clearing the static makes each parameter set serve one screen instance; a later instance
		// without a new SetInputParameter gets null.
		s_USER_CARDS = null;

		// ローディング画面の取得
		HpLoadingManager.SetLoadingProcessOnAwake( this.CbLoading, true );
	}

    /// <summary>
    /// OnDestroy.
    /// </summary>
    private void OnDestroy()
	{
		// 滞留しているWaitの停止
		if ( this.mbrWaitTokens != null )
		{
			// Stopping the tokens keeps CbWaitEnd from running against chibis that are about to be
			// unloaded.
			foreach ( var pWaitToken in this.mbrWaitTokens )
			{
				HpWait.Stop( pWaitToken );
			}
		}

		// チビキャラのアンロード
		for ( var sCnt = 0; sCnt < this.mbrChibiCharaList.Length; sCnt++ )
		{
			this.mbrChibiCharaList[ sCnt ].Unload();
		}

		// 背景画像の非表示
		HpCommonBgManager.I.HideImageBackground();
	}

	/// <summary>
	/// Start.
	/// </summary>
	private void Start()
	{
        ErrorCheck();

        // 戻るボタン付与（何もしない）
        this.thisScreen.OnBackKeyPressed( ( ) => { } );

		// 背景表示
		HpSpriteManager.RequestSprite( c_BG_SPRITE_PATH, HpCommonBgManager.I.ShowImageBackground, "ScreenOutworkStart", "ScreenOutworkStart" );

		// 画面タッチボタン
		this.tapScreen.OnClickUp( ( ) =>
		{
			// ローディング画面を挟みつつ、画面と遷移する
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.OUTWORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		} );

        // 全員表示時間のリストアップ
		this.mbrWaitTokens = new HpWaitToken[ this.mbrUserCards.Length ];

		// 想定表示時間(センターにきた時と被らないように注意)
		var pWaitList = new float[] { 0.0f, 0.1f, 0.2f, 0.3f, 0.4f };

		// ユーザーカード数に足りない分は削る
		pWaitList = pWaitList.Take( this.mbrUserCards.Length ).ToArray();

		// 順番はランダム
		pWaitList = pWaitList.OrderBy( _ => UnityEngine.Random.value ).ToArray();

        // センタリングスクロール
		this.centeredList.itemNum = this.mbrUserCards.Length;
		// Builds one list item per user card; the loop below uses one index for the items,
		// mbrChibiCharaList and the wait times, so all three counts must match.
		this.centeredList.Create();

		// Delays are the first N of 0.0 to 0.4 in random order; with 3 cards the chibis greet at
		// 0.0, 0.1 and 0.2 in a shuffled assignment.
		for ( var sCnt = 0; sCnt < this.centeredList.GetListItems().Count; sCnt++ )
		{
			// チビキャラの親はセンターにくるアイテム
			var pParent = this.centeredList.GetListItems()[ sCnt ].gameObject;

			// チビキャラ
			var pChibiChara = this.mbrChibiCharaList[ sCnt ];
			// Passing false keeps the chibi's local position, rotation and scale relative to its
			// new item instead of keeping its world position.
			pChibiChara.transform.SetParent( pParent.transform, false );

            // 全員表示の待機セット
			this.mbrWaitTokens[ sCnt ] = HpWait.WaitSeconds(
				pWaitList[ sCnt ],
				( ) => { this.CbWaitEnd( pChibiChara ); } );
		}

        // 画面タッチ不可
		this.touchObj.SetActive( false );

        ////////////////////////////////////////////////////////////////////////////////////////////
        // 開始演出

        // タイトルアニメーション開始
        var pTitleAnim = HpDef.Create<HpAnimSkipController>( this.titleAnimPrefab, this.animationParent );
		// When the title ends, a random chibi is picked and the first OUTWORK, CHARACTER-type line
		// whose targetId equals that character's keyId is used; with no such line, no bubble
		// appears and touch is enabled at once.
		pTitleAnim.Play( ( ) =>
		{
			// アニメーション終了
			pTitleAnim.gameObject.SetActive( false );

			// セリフ対象となるキャラクタ
			var pIndex = UnityEngine.Random.Range( 0, this.mbrChibiCharaList.Length );
			var pSerifCharacter = this.mbrChibiCharaList[ pIndex ].GetMasterCharacter();

			// セリフ一覧
			var pWordsList = HpMasterManager.GetMasterData<HpMasterWords>().Values.ToArray();
            var pWords = pWordsList.Where( pWord => pWord.EqualsScene( HpMasterWords.eSCENE.OUTWORK ) && pWord.EqualsTargetType( HpMasterWords.eTARGET_TYPE.CHARACTER ) ).ToArray();
			var pSerif = pWords.FirstOrDefault( pWord => pWord.targetId == pSerifCharacter.keyId );

            // With no line for that character the bubble is never shown, and touch is allowed
            // at once.
            if ( pSerif != null )
			{
				// 検索キャラがみつかれば、吹き出しを画面に表示
				var pSerifAnim = HpDef.Create<HpScreenOutworkStartSerif>( this.serifAnimPrefab, this.animationParent );

				// 意味もなくY座標はオフセットを考慮する（付け根のY座標とキャラ座標のY座標の再現をしている）
				var pPosition = pSerifAnim.transform.position;
				// Only x follows the chibi; y and z stay as the prefab created them.
				pPosition.x = this.mbrChibiCharaList[ pIndex ].transform.position.x;
				pSerifAnim.transform.position = pPosition;

                // セリフ
				pSerifAnim.SetData( pSerif.GetText( 30 ) );

                // 表示
                pSerifAnim.Play( ( ) =>
				{
					// タッチ許可
					this.touchObj.SetActive( true );
				} );
			}
			else
			{
				// タッチ許可
				this.touchObj.SetActive( true );
			}
		} );
	}

	/// <summary>
	/// Update.
	/// </summary>
	private void Update()
	{
		var pMaxCount = this.mbrChibiCharaList.Length;
		for ( var sCnt = 0; sCnt < pMaxCount; sCnt++ )
		{
			var pChibiChara = this.mbrChibiCharaList[ sCnt ];
			// Unity's overloaded == also treats destroyed objects as null, so this runs MainUpdate
			// only for loaded, live chibis; slots stay null until their load callback fills them.
			if ( pChibiChara == null == false )
			{
				pChibiChara.MainUpdate();
			}
		}
	}

	/// <summary>
	/// データの設定.
	/// </summary>
	public static void SetInputParameter( HpUserCard[] pUserCards )
	{
		// Must run before the screen's Awake, which consumes and clears this value.
		s_USER_CARDS = pUserCards;
	}

	#region Private
    /// <summary>
    /// ErrorCheck
    /// </summary>
    private void ErrorCheck()
    {
    }

    /// <summary>
    /// ローディング処理コールバック.
    /// </summary>
    private void CbLoading()
	{
		// カウントアップ
		this.mbrMaxLoadingCount++;
		// チビキャラ終了後に処理するので、この時点で想定人数分足しておく（ローディング中にチビキャラ読み込みをしても、ローディング演出を完走させるため）
		this.mbrMaxLoadingCount += this.mbrUserCards.Length;

		// 背景表示
		HpSpriteManager.RequestSprite( c_BG_SPRITE_PATH, ( pSprite ) =>
		{
			// 現状では、Resources経由なので、不要
			UnityEngine.Object.Destroy( pSprite.texture );
			// This request only counts toward progress: the loaded sprite and its texture are
			// destroyed, and Start requests the same path again for display.
			UnityEngine.Object.Destroy( pSprite );

			// カウントアップ
			this.UpdateLoading();
		}, "ScreenOutworkStart", "ScreenOutworkStart" );

		// リストをフィルタリングしつつ、ソートしたリストを取得
		var pTable = new int[] { 3, 1, 0, 2, 4 };
		// The fixed order is filtered to valid card indexes: with 3 cards it becomes [1, 0, 2], so
		// slot 0 shows card 1. The loading total is then 1 + 3 = 4 steps.
		var pTable2 = pTable.Where( sIndex => ( sIndex < this.mbrUserCards.Length ) ).ToList();

        // チビキャラロードリストア
        this.mbrChibiCharaList = new HpChibiChara[ this.mbrUserCards.Length ];
		for ( var sCnt = 0; sCnt < this.mbrChibiCharaList.Length; sCnt++ )
		{
			// A copy per iteration is needed because a for loop variable is shared, so every
			// callback would otherwise see the final counter value.
			var sItemIndex = sCnt;
            
			// 見る順番を変更
			var sTableIndex = pTable2[ sCnt ];
            
            // カードに紐づく、キャラ情報の取得
			var pCard = this.mbrUserCards[ sTableIndex ].GetMasterCard();
			var pCharacterId = pCard.characterId;
			var pMasterCharacter = HpMasterManager.GetMasterData<HpMasterCharacter>()[ pCharacterId ];

            HpChibiChara.Load( this.gameObject, pMasterCharacter, ( pChibiChara ) =>
			{
				this.mbrChibiCharaList[ sItemIndex ] = pChibiChara;
				// Each chibi stays stopped until its wait timer from Start plays the greeting.
				this.mbrChibiCharaList[ sItemIndex ].Stop( true );

				// チビキャラ生成は毎回内部で同期しているので、ここで適当に取得しないと、処理中にUpdateLoadingが呼ばれ、プログレスバーの表示がおかしくなる
				// カウントアップ
				this.UpdateLoading();
			}, true, true );
		}
	}

	/// <summary>
	/// チビロード演出作成.
	/// </summary>
	private void UpdateLoading()
	{
		// ロードの進行状態の更新
		this.mbrLoadingCount++;
		// When the count reaches the total, progress is forced to 1 and loading ends; with 3 cards
		// this happens on the fourth callback.
		HpLoadingManager.SetProgress( this.mbrLoadingCount, this.mbrMaxLoadingCount );

		// ロードが完了したら、ロード終了処理を行う
		if ( this.mbrLoadingCount >= this.mbrMaxLoadingCount )
		{
			// ロード完了
			HpLoadingManager.SetProgress( 1.0f, 1.0f );

			// ロード終了
			HpLoadingManager.EndLoading();
		}
	}

	/// <summary>
	/// 待機終了イベント.
	/// </summary>
	/// <param name="pChibiChara">対象のチビロード.</param>
	private void CbWaitEnd( HpChibiChara pChibiChara )
	{
		// 挨拶させる.
		pChibiChara.Play( eCHIBICHARA_ANIM.BYEBYE_START, ( ) =>
		{
			// The one-shot start animation hands over to the looping one, so each chibi keeps
			// waving after greeting.
			pChibiChara.Stop( true ); 
			pChibiChara.Play( eCHIBICHARA_ANIM.BYEBYE_LOOP, null, UnityEngine.WrapMode.Loop );
		}, UnityEngine.WrapMode.Once );
	}
	#endregion Private
}
