/*
 * Cycles through a list of item prefabs shown one at a time, with switch-in and switch-out
 * animations. Awake creates either every item up front into a cache or only the current one, and
 * Start shows the current item. SwitchScreen plays the current item's switch-out. When that ends,
 * it hides the item (destroying it when not cached), moves to the given or next index and shows
 * the new item through InitialScreen. InitialScreen plays switch-in and rebuilds the current
 * screen's slide-out animation from the item. The back key is disabled from the start of a switch
 * until its switch-out ends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// HpSwitchListItemのマネージャです
/// </summary>
public class HpSwitchList : MonoBehaviour
{

	//============================================================================
	// 定数 
	//============================================================================
	//============================================================================
	// 変数
	//============================================================================

	/// <summary>生成するアイテムのリスト</summary>
	[SerializeField]
	private List<HpSwitchListItem>		itemPrefabs = new List<HpSwitchListItem>();

	/// <summary>アイテムを格納するトランスフォーム</summary>
	[SerializeField]
	private Transform					itemParent;

	/// <summary>全てのアイテムをキャッシュする場合はtrue</summary>
	[SerializeField]
	private bool						isObjectCacheEnabled;

	/// <summary>アイテムのキャッシュ用</summary>
	private Dictionary<int, GameObject> mbrCachedGameObjectDic = new Dictionary<int, GameObject>();

	/// <summary>現在のアイテム</summary>
	private HpSwitchListItem			mbrCurrentItem;

	/// <summary>現在のアイテムのインデックス</summary>
	private int							mbrCurrentIndex;

	/// <summary>現在のアイテムとトランジションアイテムで使用するアニメーション</summary>
	private HpAnimPlayer				mbrCombinedAnim;

	/// <summary>トランジションアイテムを作成するためのアニメーションメイカー</summary>
	[SerializeField]
	private HpScreenAnimMaker			animMakerToCombine;

	/// <summary>初回起動かどうか</summary>
	private bool						mbrIsFirstSwitchIn = true;

	/// <summary>切り替え中かどうか</summary>
	private bool						mbrIsSwitching = true;

	/// <summary>スイッチインの開始時に行う処理</summary>
	[HideInInspector]
	public Action						OnSwitchInStart;

	/// <summary>スイッチインの終了時に行う処理</summary>
	[HideInInspector]
	public Action						OnSwitchInEnd;

	/// <summary>スイッチアウトの開始時に行う処理</summary>
	[HideInInspector]
	public Action						OnSwitchOutStart;

	/// <summary>スイッチアウトの終了時に行う処理</summary>
	[HideInInspector]
	public Action						OnSwitchOutEnd;

	//============================================================================
	// 関数
	//============================================================================

	public void Awake()
	{
		this.Init();
	}

	public void Start()
	{
		// Shows the item at mbrCurrentIndex, which is 0 unless SetIndex was called before Start.
		this.InitialScreen(mbrCurrentIndex);
	}

	/// <summary>
	/// 終了時のデストロイ処理
	/// @params none
	/// @return none
	/// </summary>
	public void OnDestroy()
	{
		
		// スクリーンが存在しなければ破棄しない
		if (this.mbrCurrentItem == null) {
			return;
		}
		
		// DestroyImmediate removes the current item at once; other cached items are not touched
		// here.
		DestroyImmediate (this.mbrCurrentItem.gameObject);
		
	}

	/// <summary>
	/// HpListItemを初期化する
	/// @params none
	/// @return none
	/// </summary>
	private void Init()
	{

		// もしくは自身の十位に設定
		if (this.itemParent == null) {
			// Without an assigned parent, items are placed under this object.
			this.itemParent = this.transform;
		}

		// アイテムをキャッシュする場合は、キャッシュ用の辞書に生成したスクリーンを格納する
		if(this.isObjectCacheEnabled){

			for(int i = 0; i < this.itemPrefabs.Count; i++){
				
				// Cache keys are the prefab indices 0 to Count-1, the same indices SwitchScreen
				// computes; every cached item starts inactive.
				this.mbrCachedGameObjectDic.Add(i, this.CreateScreen(i));
				
			}
			
		} else {

			GameObject aSwitchItem = this.CreateScreen(this.mbrCurrentIndex);
			this.mbrCurrentItem = aSwitchItem.GetComponent<HpSwitchListItem>();

		}
		
	}

	/// <summary>
	/// アイテムを生成する
	/// @params sIndex 生成するアイテムのインデックス
	/// @return
	/// </summary>
	private GameObject CreateScreen(int sIndex)
	{
		// アイテムプレハブを複製して、 親を設定する
		GameObject aSwitchItem = GameObject.Instantiate(this.itemPrefabs[sIndex].gameObject);
		// Destroy is deferred to the end of the frame, so the HpScreen component still exists when
		// this method returns.
		HpScreen aItemScreen = aSwitchItem.GetComponent<HpScreen>();
		if (aItemScreen != null) {
			GameObject.Destroy(aItemScreen);
		}
		RectTransform aItemTransform = aSwitchItem.GetComponent<RectTransform>();
		aItemTransform.SetParent(this.itemParent, false);
		// Created inactive; UpdateCurrentItem activates an item only when it becomes current.
		aSwitchItem.SetActive(false);

		return aSwitchItem;
	}

	/// <summary>
	/// イベントを発行する
	/// @params pEvent
	/// @return none
	/// </summary>
	private void FireEvent(Action pEvent)
	{
		if(pEvent != null){
			pEvent();
		}
	}

	/// <summary>
	/// スイッチインのイベントを発行する
	/// @params void
	/// @return void
	/// </summary>
	private void FireSwitchInStartEvent()
	{
		// For start events the item's handler fires before the list's; the end events below fire
		// them in the opposite order, so the list's handlers enclose the item's.
		this.FireEvent(this.mbrCurrentItem.OnSwitchInStart);
		this.FireEvent(this.OnSwitchInStart);
	}
	
	/// <summary>
	/// スイッチインのイベントを発行する
	/// @params void
	/// @return void
	/// </summary>
	private void FireSwitchInEndEvent()
	{
		this.FireEvent(this.OnSwitchInEnd);
		this.FireEvent(this.mbrCurrentItem.OnSwitchInEnd);
	}

	/// <summary>
	/// スイッチアウトのイベントを発行する
	/// @params void
	/// @return void
	/// </summary>
	private void FireSwitchOutStartEvent()
	{
		this.FireEvent(this.mbrCurrentItem.OnSwitchOutStart);
		this.FireEvent(this.OnSwitchOutStart);
	}
	
	/// <summary>
	/// スイッチアウトのイベントを発行する
	/// @params void
	/// @return void
	/// </summary>
	private void FireSwitchOutEndEvent()
	{
		this.FireEvent(this.OnSwitchOutEnd);
		this.FireEvent(this.mbrCurrentItem.OnSwitchOutEnd);
	}

	/// <summary>
	/// 指定したアイテムに切り替える
	/// @params sIndex 切り替えるアイテムのインデックス
	/// @return none
	/// </summary>
	private void UpdateCurrentItem(int sIndex)
	{
		GameObject aSwitchItem = null;
		if(this.isObjectCacheEnabled){
			// An index with no cache entry throws KeyNotFoundException; no range check is made.
			aSwitchItem = this.mbrCachedGameObjectDic[sIndex];
		}else{		
			// With caching off, a new copy is made on every switch; SwitchScreen destroys the
			// previous one.
			aSwitchItem = this.CreateScreen(sIndex);
		}
		this.mbrCurrentItem = aSwitchItem.GetComponent<HpSwitchListItem>();
		// The parent link is set on every activation, so the item's own SwitchScreen calls reach
		// this list.
		this.mbrCurrentItem.SetParentList(this);
		aSwitchItem.SetActive(true);
	}

	/// <summary>
	/// 初期状態でアイテムを表示する（いわゆる初めて表示される時や、グローバルメニュー上から表示される際の処理です）
	/// @params sIndex 表示するアイテムのインデックス
	/// @return none
	/// </summary>
	private void InitialScreen(int sIndex)
	{
		this.UpdateCurrentItem(sIndex);
		this.PlaySwitchIn();
		// The slide-out wiring is rebuilt for every shown item, because the current screen's
		// slide-out comes from this item's switch-out animation.
		this.UpdateCurrentScreenEndAnimation();
	}

	/// <summary>
	/// HpListItemのスイッチインアニメーションにディレイを追加する
	/// @params none
	/// @return none
	/// </summary>
	private void SetDelayOnSwitchInAnimation()
	{
		// スクリーンが存在しなければ中断
		if (this.mbrCurrentItem == null){
			return;
		}

		// ディレイを追加する
		var aSwitchInAnim = this.mbrCurrentItem.animSwitchIn;
		HpDef.AddDelayToAnimKeys(aSwitchInAnim, HpUIManager.I.startAnimDelay);
	}

	/// <summary>
	/// HpListItemのスイッチインアニメーションのディレイをキャンセルする
	/// @params none
	/// @return none
	/// </summary>
	private void ResetDelayOnSwitchInAnimation()
	{

		// 逆向きのズレを追加
		var aDelay = -1 * HpUIManager.I.startAnimDelay;
		
		var aSwitchInAnim = (HpAnimPlayer)null;
		if(this.mbrCurrentItem != null) {
			aSwitchInAnim = this.mbrCurrentItem.animSwitchIn;
		}
		if(aSwitchInAnim != null){
			HpDef.AddDelayToAnimKeys( aSwitchInAnim , aDelay );
		}

	}

	/// <summary>
	/// HpScreenのスイッチアウトアニメーションを更新する
	/// @params none
	/// @return none
	/// </summary>
	private void UpdateCurrentScreenEndAnimation()
	{
		
		// 以前使用したアニメーションが残っていれば破棄
		if (this.mbrCombinedAnim != null) {
			// The HpAnimPlayer added by the previous call is removed so combined players do not
			// accumulate on this object.
			UnityEngine.Object.Destroy (this.mbrCombinedAnim);
		}

		// 現在表示されているスクリーンのスイッチアウトアニメーションと、トランジションアイテムのスイッチアウトアニメーションを結合する
		var aCurrentScreen = HpUIManager.GetCurrentScreen();
		if(aCurrentScreen == null){
			// With no current screen, the old combined player is still destroyed but no new
			// slide-out is assigned.
			return;
		}
		if(this.animMakerToCombine != null) {
			this.mbrCombinedAnim = this.gameObject.AddComponent<HpAnimPlayer>();
			var aSwitchOutAnim = this.mbrCurrentItem.animSwitchOut;
			var aEndAnim = this.animMakerToCombine.GetEndAnim();
			// The new player holds the combined keys of the item's switch-out and the maker's end
			// animation and becomes the screen's slide-out.
			this.mbrCombinedAnim.animKeys = HpDef.CombineAnimKeys(aSwitchOutAnim, aEndAnim);
			aCurrentScreen.animSlideOut = this.mbrCombinedAnim;
		} else {
			aCurrentScreen.animSlideOut = this.mbrCurrentItem.animSwitchOut;
		}
		
		// このアニメーションの開始時に、終了時に再生予定のアニメーションは停止しておく
		aCurrentScreen.animSlideOut.SetOnStartAll( 
			() => {
				// mbrCurrentItem is read when the slide-out starts, not when this handler is
				// registered, so it acts on whichever item is current then; null returns early.
				if(this.mbrCurrentItem == null){
					return;
				}
				if(this.mbrCurrentItem.IsSwitchInAnimPlaying()) {
					this.mbrCurrentItem.animSwitchIn.ResetAll();
				}
				if(this.mbrCurrentItem.IsSwitchOutAnimPlaying()) {
					this.mbrCurrentItem.animSwitchOut.ResetAll();
				}
			}
		);
		
	}

	/// <summary>
	/// HpScreenのスイッチインアニメーションを再生する
	/// @params none
	/// @return none
	/// </summary>
	private void PlaySwitchIn()
	{
		// 画面切り替え中フラグをONに
		this.mbrIsSwitching = true;

		// スイッチインのアニメーションが終わった時、切り替え中フラグをOFFにする
		this.mbrCurrentItem.animSwitchIn.SetOnEndAll( () =>
			{ 
				this.mbrIsSwitching = false; 
				// Events fire after the flag is cleared, so their handlers see IsSwitching as
				// false.
				this.FireSwitchInEndEvent();
				if (this.mbrIsFirstSwitchIn) {
					this.ResetDelayOnSwitchInAnimation();
					this.mbrIsFirstSwitchIn = false;
				}
			}
		);

		// スイッチインのアニメーションが開始した時、イベントを発行する
		this.FireSwitchInStartEvent();

		// 初回起動時には、スイッチインアニメーションにディレイを適応し、アニメーションの初期化、再生を行う
		if (this.mbrIsFirstSwitchIn) {
			// The delay applies only to the first switch-in; the end handler above subtracts it
			// afterward, so later switch-ins play without it.
			this.SetDelayOnSwitchInAnimation();
		}
		this.mbrCurrentItem.animSwitchIn.ResetAll();
		this.mbrCurrentItem.animSwitchIn.PlayAll();

	}
		
	/// <summary>インデックスを取得する</summary>
	/// <returns> リストの現在のインデックス</returns>
	public int GetIndex(){
		return this.mbrCurrentIndex;
	}

	/// <summary>インデックスを設定する</summary>
	/// <param name='sIndex'> リストの現在のインデックス</param>
	public void SetIndex(int sIndex){
		// Only stores the index. Nothing is shown until Start or the next switch, and SwitchScreen
		// with -1 advances from this value.
		this.mbrCurrentIndex = sIndex;
	}

	/// <summary>
	/// スクリーンを切り替える、引数のインデックスが-1以上の場合は、指定したインデックスのスクリーンに切り替える
	/// @params sIndex 切り替えるスクリーンのインデックス
	/// @return none
	/// </summary>
	public void SwitchScreen(int sIndex = -1)
	{

		// 一度押したら切り替え完了まで再度押下不可
		this.mbrIsSwitching = true;
		// Stays disabled until the switch-out end handler re-enables it.
		HpUIManager.I.InternalSetEnableBackkey(false);

		// スイッチアウトのアニメーションが終了した時の処理
		this.mbrCurrentItem.animSwitchOut.SetOnEndAll( () => 
			{
				// 古いアイテムはアクティブを解除
				this.mbrIsSwitching = false;
				this.mbrCurrentItem.gameObject.SetActive(false);

				// インデックスの初期化、および更新
				this.mbrCurrentIndex = ( sIndex < 0 ? ( this.mbrCurrentIndex + 1 ) % this.itemPrefabs.Count : sIndex );

				this.FireSwitchOutEndEvent();
				if (!this.isObjectCacheEnabled) {
					// Without caching, the hidden item is destroyed at once; with caching, it
					// stays inactive for reuse.
					GameObject.DestroyImmediate(this.mbrCurrentItem.gameObject);
				}

				// 切り替え完了まで再度押下不可取り消し
				HpUIManager.I.InternalSetEnableBackkey(true);
					
				// 初期ユーザーの初期スクリーンを表示する
				this.InitialScreen(this.mbrCurrentIndex);
			}
		);

		// スイッチアウトのアニメーションが開始した時、イベントを発火する
		this.FireSwitchOutStartEvent();

		// スイッチアウトのアニメーションを初期化、再生する
		this.mbrCurrentItem.animSwitchOut.ResetAll( );
		this.mbrCurrentItem.animSwitchOut.PlayAll( );

	}

    // get the flag
    public bool IsSwitching()
    {
        // The field starts as true, so this reports true until the first switch-in animation ends;
        // SwitchScreen does not read it.
        return this.mbrIsSwitching;
    }
}
