using UnityEngine;

public class HpScreenVoiceList : MonoBehaviour
{
	/// <summary> キャラIDを持つ </summary>
	public		static int s_CHARACTER_ID;
	/// <summary> 本体のスクリプトへの参照 </summary>
	public static		HpScreenVoiceList				I = null;
	/// <summary> 画面クラス </summary>
	public		HpScreenVoiceListView			view;
	/// <summary> 本体クラス </summary>
	private		HpScreenVoiceListDomain			mbrDomain;

	/// <summary> 本体のAwake </summary>
	private void Awake()
	{
		// staticに本体のスクリプトを代入
		I = this;

		this.ErrorCheck();

		//本体クラス作成
		mbrDomain = new HpScreenVoiceListDomain(s_CHARACTER_ID, new HpUIServiceWithManager(), new HpMasterDataServiceWithManager());

		//ローカルデータの読み込み
		mbrDomain.LoadLocalData();

		//ローディングのプロセスを登録する
		HpLoadingManager.SetLoadingProcessOnAwake(() =>
		{
			//本体クラスのロード
			mbrDomain.CbLoading(gameObject.name, HpLoadingManager.EndLoading);
		}, false);
	}

	/// <summary>　本体のOnDestroy　</summary>
	private void OnDestroy()
	{
		//ローカルデータの保存
		mbrDomain.SaveLocalData();
		//Domainクラスの破棄
		mbrDomain.Destroy();
		//staticへの参照を破棄
		I = null;
	}

	/// <summary>　本体のStart　</summary>
	private void Start()
	{
		//ヘッダ部の生成
		view.CreateHeader(mbrDomain.GetHeaderTitle(), mbrDomain.CbBackScreen);
		//グローバルメニューの生成
		view.CreateGlobalMenu();
		//リストの生成
		view.CreateList(mbrDomain.GetVoiceNum());
		//アイドル画像の設定
		mbrDomain.GetIdolImage(view.SetIdolImage);		
		//取得数の設定
		view.SetPossession(mbrDomain.GetVoiceNum(), mbrDomain.GetVoiceNum());
		//メッセージ表示コールバックの設定
		mbrDomain.SetDisplayWordCallback(view.DisplayWord);
		//ボイスアイコンの開閉コールバックの設定
		mbrDomain.SetToggleVoiceIconCallback(view.ToggleVoiceIcon);
	}

	/// <summary>　本体のUpdate　</summary>
	private void Update()
	{
		//本体のUpdate
		mbrDomain.Update();
	}

	/// <summary>
	/// <para>入力パラメータを設定します。</para>
	/// </summary>
	/// <param name="sCharacterId"></param>
	public static void SetInputParameter(int sCharacterId)
	{
		s_CHARACTER_ID = sCharacterId;
	}

	/// <summary>
	/// <para>アイテム生成時にＵＩの初期化を行います。</para>
	/// </summary>
	/// <param name="pItem">生成されたアイテムのView</param>
	public void InitializeItem(HpScreenVoiceListItemView pItem)
	{
		pItem.Initialize(mbrDomain.CbPlayVoice);
	}

	/// <summary>
	/// <para>表示対象データを設定します。</para>
	/// </summary>
	/// <param name="pItem"></param>
	/// <param name="sItemIndex"></param>
	public void SetData(HpScreenVoiceListItemView pItem, int sItemIndex)
	{
		pItem.SetData(mbrDomain.GetVoiceName(sItemIndex), mbrDomain.IsNewItem(sItemIndex));
	}

	/// <summary>
	/// エラーチェックを行います。
	/// </summary>
	private void ErrorCheck()
	{

	}
}
