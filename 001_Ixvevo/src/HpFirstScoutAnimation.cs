/*
 * Plays a sequence of first-scout card reveal effects, one per card id, moved forward with the
 * next button, and calls a finish callback after the last one. Create instantiates the prefab
 * under a parent. PlayAnimation then builds one hidden effect object per card, chosen by rarity,
 * and queues each with its character id. It waits for all voice and sprite downloads before
 * showing the first effect. Each effect passes the voice method to Play as its first callback. A
 * press on the next button first jumps a running animation to its end; the following press hides
 * that effect, unloads its voice and shows the next queued one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////
// 初回スカウト演出
/////////////////////////////////////////////////////////////////////////////////////
/**
* @brief
**/
public class HpFirstScoutAnimation : MonoBehaviour {

   /// <summary>
   /// Resource path loaded by Create; the component is read from the root of the instantiated
   /// prefab, so it must sit there.
   /// </summary>
   private const string c_PREFAB_PATH = "Prefab/FirstScoutEffect";

   public HpButtonEX nextButton;        //!< 次へボタン
   /// <summary>
   /// Rarity-specific effect prefabs chosen by GetEffectPrefab; CreateEffectObject reads
   /// HpScreenNewCardEffectBase and HpUnityAnimation from each instance's root.
   /// </summary>
   public GameObject effectPrefabN;     //!< N演出
   public GameObject effectPrefabR;     //!< R演出
   public GameObject effectPrefabSR;    //!< SR演出
   public GameObject effectPrefabSSR;   //!< SSR演出

   private Action            mbrOnFinishAllAnimation;     //!< 全演出終了時
   private List<int>         mbrCardIdList;               //!< カードIDリスト
   private HpUnityAnimation  mbrPlayingAnimaion;          //!< 再生中の演出
   /// <summary>
   /// Total number of load callbacks expected; LoadCount compares it with the loaded count to
   /// detect completion.
   /// </summary>
   private int               mbrLoadResourceCount;        //!< 読み込むリソース数
   private int               mbrLoadedResourceCount;      //!< 読み込み済みのリソース数
   /// <summary>
   /// Character whose voice is requested and unloaded for the effect currently shown; updated each
   /// time an effect is dequeued.
   /// </summary>
   private int               mbrCurrentEffectCharacterId; //!< 再生中の演出のキャラクターID
   private Action            mbrOnResourceLoadCompleted;  //!< リソース読み込み完了時

   /// <summary>
   /// The two queues are filled and dequeued together, so the nth animation always pairs with the
   /// nth character id; the list keeps every id for downloading and for unloading on destroy.
   /// </summary>
   private Queue<HpUnityAnimation> mbrAnimationQueue   = new Queue<HpUnityAnimation>();
   private Queue<int>              mbrCharacterIdQueue = new Queue<int>();
   private List<int>               mbrCharacterIdList  = new List<int>();

   /**
   * @brief 初期化
   **/
   private void Start() {

      // The button stays wired for the object's whole life, but CbMoveNext ignores presses until
      // the first effect is playing.
      nextButton.OnClickUp( CbMoveNext );
   }

   /**
   * @brief 破棄時にボイスを解放
   **/
   private void OnDestroy() {

      // Unloads the voice of every recorded character, one call per list entry. Because
      // PlayNextEffect has already unloaded the last character before Destroy, that id is unloaded
      // again here.
      if ( mbrCharacterIdList != null ) {
         for ( int i = 0; i < mbrCharacterIdList.Count; i++ ) {
            HpUIAudioPlayer.UnloadSystemVoice( mbrCharacterIdList[ i ] );
         }
      }
   }

   /**
   * @brief 生成
   **/
   public static HpFirstScoutAnimation Create( Transform pParent ) {

      // Loads the effect prefab, parents it without keeping world position, and activates it so
      // its Start registers the button handler.
      GameObject prefab = HpResourceManager.LoadResource<GameObject>( c_PREFAB_PATH );
      GameObject obj    = Instantiate<GameObject>( prefab );
      obj.transform.SetParent( pParent, false );
      obj.SetActive( true );

      return obj.GetComponent<HpFirstScoutAnimation>();
   }

   /**
   * @brief 演出再生
   **/
   public void PlayAnimation( List<int> cardIds, Action onFinishAnimation ) {

      // Must be stored before LoadResources, which reads the card list to count and start the
      // sprite downloads.
      mbrCardIdList           = cardIds;
      mbrOnFinishAllAnimation = onFinishAnimation;

      // The queue is built first because LoadResources counts and downloads from the character
      // list this fills.
      CreateFirstScoutAnimationQueue( cardIds );

      // The first effect is dequeued and shown only when LoadCount reports every download
      // finished.
      LoadResources( () => {
         mbrCurrentEffectCharacterId = mbrCharacterIdQueue.Dequeue();
         mbrPlayingAnimaion          = mbrAnimationQueue.Dequeue();
         mbrPlayingAnimaion.gameObject.SetActive( true );
         mbrPlayingAnimaion.Play( PlayFirstScoutVoice, null );
      } );
   }

   /**
   * @brief 次へ
   **/
   private void CbMoveNext() {

      // Presses before loading completes find no animation and are ignored.
      if ( mbrPlayingAnimaion == null ) {
         return;
      }

      Animation anim = mbrPlayingAnimaion.objAnim;

      if ( anim.isPlaying ) {
         // 再生中なら最後までスキップ
         foreach ( AnimationState state in anim ) {
            // Setting every state's time to its length jumps the animation to its last frame, so
            // the next press, when nothing is playing, advances to the next effect.
            state.time = state.length;
         }
      } else {
         PlayNextEffect();
      }
   }

   /**
   * @brief 演出キューの作成
   **/
   private void CreateFirstScoutAnimationQueue( List<int> cardIds ) {

      // Only the animation queue is cleared here; the character queue and list are appended to.
      mbrAnimationQueue.Clear();

      for ( int i = 0; i < cardIds.Count; i++ ) {
         HpMasterCard card = HpDef.GetMasterCardByCardID( cardIds[ i ] );

         // Each effect object is created inactive and stays hidden until it is dequeued.
         mbrAnimationQueue.Enqueue( CreateEffectObject( card ) );
         mbrCharacterIdQueue.Enqueue( card.characterId );
         mbrCharacterIdList.Add( card.characterId );
      }
   }

   /**
   * @brief ボイス再生
   **/
   private void PlayFirstScoutVoice() {

      // The voice is requested first and played from the ready callback, which reads the current
      // character id at the moment the request completes.
      HpUIAudioPlayer.RequestSystemVoice( mbrCurrentEffectCharacterId,
                                          () => {
                                             HpUIAudioPlayer.PlaySystemVoice( mbrCurrentEffectCharacterId,
                                                                              HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM04001_GASHA_INITIAL_SCOUT,
                                                                              false );
                                          },
                                          gameObject.name );
   }

   /**
   * @brief ボイス停止
   **/
   private void StopFirstScoutVoice() {

      // Stops every playing voice with the given fade settings before the next effect starts.
      HpUIAudioPlayer.StopAllVoice( 0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1f );
   }

   /**
   * @brief 次の演出へ
   **/
   private void PlayNextEffect() {

      // Hides the finished effect, stops its voice and frees that character's voice before the
      // next effect is shown.
      mbrPlayingAnimaion.gameObject.SetActive( false );
      StopFirstScoutVoice();
      HpUIAudioPlayer.UnloadSystemVoice( mbrCurrentEffectCharacterId );

      if ( mbrAnimationQueue.Count > 0 ) {
         mbrCurrentEffectCharacterId = mbrCharacterIdQueue.Dequeue();
         mbrPlayingAnimaion          = mbrAnimationQueue.Dequeue();
         mbrPlayingAnimaion.gameObject.SetActive( true );
         mbrPlayingAnimaion.Play( PlayFirstScoutVoice, null );
      } else {
         // After the last effect the finish callback runs first, then this object is destroyed,
         // which triggers OnDestroy.
         mbrOnFinishAllAnimation();
         Destroy( gameObject );
      }
   }

   /**
   * @brief 演出オブジェクトの生成
   **/
   private HpUnityAnimation CreateEffectObject( HpMasterCard card ) {

      // The card's rarity value is cast to the rarity enum to pick the prefab.
      GameObject obj  = Instantiate<GameObject>( GetEffectPrefab( (HpDef.eRARITY)card.rarity ) );
      Transform  trans = obj.transform;
      // Parented under this object with position reset to zero and scale reset to one, so every
      // effect lines up with the container; InitializeUI fills it with the card's data.
      trans.SetParent( transform );
      trans.localPosition = Vector3.zero;
      trans.localScale    = Vector3.one;
      trans.GetComponent<HpScreenNewCardEffectBase>().InitializeUI( card );
      obj.SetActive( false );

      return obj.GetComponent<HpUnityAnimation>();
   }

   /**
   * @brief レアリティ別の演出プレハブ取得
   **/
   private GameObject GetEffectPrefab( HpDef.eRARITY rarity ) {

      switch ( rarity ) {
         case HpDef.eRARITY.N:
            return effectPrefabN;
         case HpDef.eRARITY.R:
            return effectPrefabR;
         case HpDef.eRARITY.SR:
            return effectPrefabSR;
         case HpDef.eRARITY.SSR:
            return effectPrefabSSR;
         default:
            // Any rarity other than N, R, SR or SSR yields no prefab.
            return null;
      }
   }

   /**
   * @brief リソースの読み込み
   **/
   private void LoadResources( Action onFinishLoading ) {

      // The loading dialog stays up until LoadCount reaches the expected total.
      HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );

      mbrLoadedResourceCount     = 0;
      // Two callbacks per character entry (voice and character sprites) and two per card (costume
      // sprites and full-screen sprite). For example, 3 cards add 3 character entries, giving 2*3
      // + 2*3 = 12.
      mbrLoadResourceCount       = 2 * mbrCharacterIdList.Count + 2 * mbrCardIdList.Count;
      mbrOnResourceLoadCompleted = onFinishLoading;

      var pMasterCharacter = HpMasterManager.GetMasterDataCharacter();

      for ( int i = 0; i < mbrCharacterIdList.Count; i++ ) {
         HpUIAudioPlayer.DownloadSystemVoice( mbrCharacterIdList[ i ], LoadCount );
         // The character master is indexed directly by character id.
         pMasterCharacter[ mbrCharacterIdList[ i ] ].DownloadAllSprites( LoadCount );
      }

      for ( int i = 0; i < mbrCardIdList.Count; i++ ) {
         HpMasterCard        card    = HpDef.GetMasterCardByCardID( mbrCardIdList[ i ] );
         HpMasterCardCostume costume = card.GetDefaultCostume();

         // Both costume callbacks are wrapped in lambdas so their differing signatures all reach
         // LoadCount.
         costume.DownloadAllSprites( () => LoadCount() );
         costume.GetSpriteFullScreen( sprite => LoadCount() );
      }
   }

   /**
   * @brief 読み込み数のカウント
   **/
   private void LoadCount() {

      mbrLoadedResourceCount++;

      // Exact equality, so the dialog is hidden and the completion callback runs only on the call
      // that brings the count to the total.
      if ( mbrLoadResourceCount == mbrLoadedResourceCount ) {
         HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );

         if ( mbrOnResourceLoadCompleted != null ) {
            mbrOnResourceLoadCompleted();
         }
      }
   }
}
