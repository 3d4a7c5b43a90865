/*
 * Fills a loading screen with a random tip of a chosen category, a now-loading label, and a
 * progress bar fed each frame from HpScreenLoading. The category is PRODUCE unless
 * SetInstanceTipsType set a one-shot override, which SetTipsText consumes. A new tip is drawn in
 * Start and on each later re-enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class HpScreenLoadingProduce : MonoBehaviour {

	private const HpDef.eLOADING_TIPS_TYPE defaultTipsType = HpDef.eLOADING_TIPS_TYPE.PRODUCE;

	// 豆知識表示用テキスト
	public Text tipsText;
	// ロード中に表示するテキスト
	public Text loadingText;
	//豆知識のタイトル表示用テキスト
	public Text tipsTitleText;

	// ローディング中に表示するプログレスバー
	public HpScreenCommonLoadingProgress loadingProgress;
	//自身のスクリーンローディング(ロードの進捗状況を確認する為)
	public HpScreenLoading thisScreenLoading;
	
	//一時的に使用するtipsの種類　基本的にtipsはPRODUCE
	static HpDef.eLOADING_TIPS_TYPE s_INSTANT_TIPS_TYPE = 0;
	

	// 初期化が終わったかどうか
	bool mbrIsInitialized = false;
	
	// Use this for initialization
	void Start () {
		ErrorCheckPublicObject();
		SetTipsText();

		loadingText.text = HpLocalizeManager.GetMessage( "loading/now_loading" ).message;

		mbrIsInitialized = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		loadingProgress.SetProgress(thisScreenLoading.loadingProgress);
	}
	
	void OnEnable () 
	{
		if(mbrIsInitialized){
			SetTipsText();
		}
	}

	/// <summary>
	/// 1回だけ使用するTips種類を設定する
	/// </summary>
	public static void SetInstanceTipsType(HpDef.eLOADING_TIPS_TYPE type)
	{
		s_INSTANT_TIPS_TYPE = type;
	}

	/// <summary>
	/// Tips用テキストを設定する
	/// </summary>
	private void SetTipsText()
	{
		// 表示するTipsの種類を設定する
		var tipsType = defaultTipsType;
		// Tipsが一時的に設定されているなら使用する
		if(s_INSTANT_TIPS_TYPE != 0)
		{
			// After one use the override is reset to PRODUCE, so later calls fall back to the
			// default category.
			tipsType = s_INSTANT_TIPS_TYPE;
			s_INSTANT_TIPS_TYPE = HpDef.eLOADING_TIPS_TYPE.PRODUCE;
		}
		// Masterデータを参照する
		var tipsMaster = HpMasterManager.GetMasterData<HpMasterTips>();
		// 参照したMasterデータに設定されているTips種類が間違っていたら、PRODUCEのデータを使用する
		var tipsTypeRangeList = tipsMaster.Select(t => t.Value.tipType).ToList();
		// A category with no master rows falls back to PRODUCE. Sorting the matching rows by fresh
		// GUIDs shuffles them, so First picks one at random; First throws if no row matches even
		// after the fallback.
		var sametype = tipsTypeRangeList.Any(t => t == (int)tipsType);
		if(false == sametype)
		{	// バグ防止
			tipsType = HpDef.eLOADING_TIPS_TYPE.PRODUCE;
		}
		// masterから1つで抽出する
		HpMasterTips tipsData = tipsMaster
			.Values
			.Where(t=> t.tipType == (int)tipsType)
				.OrderBy(x=> Guid.NewGuid())
					.First();
		// 豆知識のタイトルと豆知識の詳細をセットする
		tipsTitleText.text = tipsData.title;
		// 豆知識の詳細をセットする
		tipsText.text = tipsData.description;
	}

	#region private method
	//-----------------------------------------------------------------------
	// private
	private void ErrorCheckPublicObject()
	{
	}
	#endregion
}
