/*
 * Runs the new-card promotion screen. LoadSprites, registered as the loading step in Awake,
 * fetches every card, character, logo and background sprite for all promotions and ends loading
 * once every callback has counted in. Start then queues the promotions not yet recorded as viewed
 * in local storage and plays them one at a time. Each promotion becomes a queue of an opening
 * animation, one rarity-specific effect per card and an ending animation, chained through
 * PlayNextAnim. The buttons fast-forward within a promotion or jump past it, and when the queue
 * runs out ExitScreen records every promotion as viewed and requests the my page screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hp = HpDef;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新規カード警報画面
/// </summary>
public class HpScreenNewCard : MonoBehaviour
{
    /// <summary>
    /// タイトルロゴ画像.
    /// </summary>
    public Image titleLogo;

    /// <summary>
    /// キャラ紹介画像.
    /// </summary>
    public Image summaryImage;

    /// <summary>
    /// キャラ紹介テキスト画像.
    /// </summary>
    public Image summaryTextImage;

    /// <summary>
    /// 背景画像.
    /// </summary>
    public Image backgroundImage;

    /// <summary>
    /// 画面.
    /// </summary>
    public HpScreen thisScreen;

    /// <summary>
    /// オープニングアニメーション.
    /// </summary>
    public HpUnityAnimation firstAnimation;

    /// <summary>
    /// エンディングアニメーション.
    /// </summary>
    public HpUnityAnimation lastAnimation;

    /// <summary>
    /// カード演出アニメーションオブジェクト親.
    /// </summary>
    public Transform cardAnimationParent;

    /// <summary>
    /// R新規カード演出オブジェクト.
    /// </summary>
    public GameObject rCardAnimationObject;

    /// <summary>
    /// SR新規カード演出オブジェクト.
    /// </summary>
    public GameObject srCardAnimationObject;

    /// <summary>
    /// SSR新規カード演出オブジェクト.
    /// </summary>
    public GameObject ssrCardAnimationObject;

    /// <summary>
    /// 次の状態へ移動するためのボタン.
    /// </summary>
    public HpButtonEX moveStateButton;

    /// <summary>
    /// アニメーションをスキップするボタン.
    /// </summary>
    public HpButtonEX skipAllButton;

    /// <summary>
    /// スキップを関しする時間(中盤のカードを出すそうなところを音だけ飛。ばそうな為).
    /// </summary>
    public float skipCancelSecond;

    /// <summary>
    /// 現在流れているプロモーション再生中に新規プロモーションがあったか.
    /// </summary>
    private static bool s_HasNewPromotion;

    /// <summary>
    /// 再生待ち演出のアニメーションキュー.
    /// </summary>
    private Queue<HpUnityAnimation> mbrEffectAnimationQueue;

    /// <summary>
    /// 再生中のアニメーション.
    /// </summary>
    private HpUnityAnimation mbrPlayingAnimation;

    /// <summary>
    /// 再生中アニメーションが最後かどうの判定.
    /// </summary>
    private bool mbrIsLastEffectAnimation;

    /// <summary>
    /// 再生待ちの新規カードお知らせ情報キュー.
    /// </summary>
    private Queue<Promotions> mbrPromotionQueue;

    /// <summary>
    /// Effect clones made for the current promotion; PlayPromotions destroys them before it builds
    /// the next set.
    /// </summary>
    private List<GameObject> mbrCardEffectObjests;
    /// <summary>
    /// Number of load callbacks LoadSprites waits for; LoadCount compares mbrLoadedSpriteCount
    /// against it.
    /// </summary>
    private int mbrLoadSpriteCount;
    private int mbrLoadedSpriteCount;
    /// <summary>
    /// Set by ExitScreen; both button handlers return early once it is true, so no new promotion
    /// starts during the screen change.
    /// </summary>
    private bool mbrIsExiting;

    /// <summary>
    /// Sprites loaded in LoadSprites; UnloadSprites destroys each one together with its texture.
    /// </summary>
    private List<Sprite> mbrCachedSprite;

    /// <summary>
    /// Static so that SetPromotionDetails can set it before this screen exists; Start and
    /// LoadSprites read it without a null check, and ExitScreen clears it.
    /// </summary>
    private static HpResponsePromotions s_PromotionDetails = null;

    /// <summary>
    /// Local storage key under which the viewed promotion ids are read and saved.
    /// </summary>
    private const string c_VIEWED_SET_ID_KEY = "VIEWED_PROMOTION_DATA_KEY";
    /// <summary>
    /// Path formats filled with a promotion id; for example, id 5 gives NewCard/5/title_logo.png.
    /// </summary>
    private const string c_TITLE_LOGO_IMAGE_FORMAT = "NewCard/{0}/title_logo.png";
    private const string c_CHARA_ALL_IMAGE_FORMAT = "NewCard/{0}/chara_all.png";
    private const string c_CHARA_ALL_LOGO_IMAGE_FORMAT = "NewCard/{0}/chara_all_logo.png";
    private const string c_NORMAL_BACKGROUND_NAME = "NewCard/BG_normal.png";

    private void Awake()
    {
        // LoadSprites runs as this screen's loading process, and LoadCount ends loading once every
        // sprite has arrived.
        HpLoadingManager.SetLoadingProcessOnAwake(LoadSprites, true);
    }

    private void OnDestroy()
    {
        UnloadSprites();
    }

    // Use this for initialization
    private void Start()
    {
        ErrorCheckPublicObject();

        // A tap fast-forwards or advances the current promotion; the skip button jumps straight to
        // the next one.
        moveStateButton.OnClickUp(CbMoveToNextState);
        skipAllButton.OnClickUp(CbSkipAnimation);

        // お知らせ情報をキューに部ち込む
        mbrPromotionQueue = new Queue<Promotions>();
        // Only promotions whose id is not yet saved as viewed are queued; each IsViewedSetId call
        // reads local storage again.
        foreach (Promotions promotions in s_PromotionDetails.promotions)
        {
            if (!IsViewedSetId(promotions.id))
            {
                mbrPromotionQueue.Enqueue(promotions);
            }
        }

        // Both collections must exist before PlayPromotions, which clears and refills them.
        mbrEffectAnimationQueue = new Queue<HpUnityAnimation>();
        mbrCardEffectObjests = new List<GameObject>();


        // With nothing unviewed, this exits at once through ExitScreen.
        PlayPromotions();

        // An empty handler is registered for the back key on this screen.
        thisScreen.OnBackKeyPressed(() => { });
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name,
            (HpAcbManager.eBGM_CUE_ID.BGM0004_LOGBO), true, 0L, 0.3f);
    }

    private void Update()
    {
        // After the ending animation, the last in the queue, stops playing, the skip button is
        // hidden. The flag is only updated in PlayNextAnim.
        if (mbrIsLastEffectAnimation && !mbrPlayingAnimation.objAnim.isPlaying)
        {
            skipAllButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 表示するカードお知らせ情報を設定
    /// </summary>
    public static void SetPromotionDetails(HpResponsePromotions promotions)
    {
        // Must be called before this screen starts loading, since LoadSprites and Start both read
        // the stored response.
        s_PromotionDetails = promotions;
    }

    /// <summary>
    /// カード演出のSetIdが閲覧済みかどうかを端末の保存データで確認
    /// </summary>
    public static bool IsViewedSetId(int id)
    {
        // Reads the saved store on each call; a missing store, a missing array or an absent id all
        // give false.
        var saveUserClass = HpLocalDataManager.LoadUserClass<HpNewCardEffectDataStore>(c_VIEWED_SET_ID_KEY);
        return saveUserClass != null && saveUserClass.viewedSetId != null && saveUserClass.viewedSetId.Contains(id);
    }

    /// <summary>
    /// 新規プロモーションがあるかどうセットする
    /// </summary>
    public static void SetHasNewPromotion(bool hasNew)
    {
        // Only stored here; within this class it is read only by the getter below.
        s_HasNewPromotion = hasNew;
    }

    /// <summary>
    /// 新規プロモーションがあるかどうを参照する
    /// </summary>
    public static bool GetHasNewPromotion()
    {
        return s_HasNewPromotion;
    }

    /// <summary>
    /// お知らせ順に発表
    /// </summary>
    private void PlayPromotions()
    {
        // 発表を終了する
        if (mbrPromotionQueue.Count == 0)
        {
            // An empty queue ends the screen: every promotion is recorded as viewed and the my
            // page screen is requested.
            ExitScreen();
            return;
        }

        // The ending animation object is shared by every promotion, so it is hidden again before
        // the new sequence starts, and the skip button is shown again.
        lastAnimation.gameObject.SetActive(false);
        skipAllButton.gameObject.SetActive(true);

        // 発表中プロモーション情報によるセッティング
        var setDetails = mbrPromotionQueue.Dequeue();
        // Title and summary images are requested by promotion id and filled in when the request
        // returns.
        SetTitleAndSummaryImages(setDetails.id);

        // 前発表したオブジェクトを破壊
        mbrEffectAnimationQueue.Clear();
        // Destroys the clones from the previous promotion; the shared opening and ending
        // animations are not in this list and survive.
        while (mbrCardEffectObjests.Count > 0)
        {
            var effect = mbrCardEffectObjests.First();
            mbrCardEffectObjests.Remove(effect);
            Destroy(effect);
        }

        // 発表演出アニメーションをキューに部ち込む
        CreateAnimationQueue(setDetails.cardIds.ToList());

        // 最初の部品から発表
        PlayEffect();
    }

    /// <summary>
    /// カード演出を再生
    /// </summary>
    private void PlayEffect()
    {
        // 発表演出アニメーションキューから出力する
        mbrPlayingAnimation = mbrEffectAnimationQueue.Dequeue();
        // Reset before activation, so a reused opening animation restarts from its beginning.
        mbrPlayingAnimation.Reset();
        mbrPlayingAnimation.gameObject.SetActive(true);

        // PlayNextAnim is the completion callback, so the end of each animation starts the next
        // one.
        mbrPlayingAnimation.Play(PlayNextAnim);
    }

    /// <summary>
    /// 次のカード演出を再生
    /// </summary>
    private void PlayNextAnim()
    {
        // After the ending animation finishes, the queue is empty, so it stays active and the
        // chain stops here.
        if (mbrEffectAnimationQueue.Count == 0)
        {
            return;
        }

        // Hides the finished animation before showing the next, so one effect is visible at a
        // time.
        mbrPlayingAnimation.gameObject.SetActive(false);

        // 次のアニメーションキューから出力する
        mbrPlayingAnimation = mbrEffectAnimationQueue.Dequeue();
        mbrPlayingAnimation.Reset();
        mbrPlayingAnimation.gameObject.SetActive(true);

        // アニメーションキューの残りが0の場合、最後の部品のまま。
        mbrIsLastEffectAnimation = (mbrEffectAnimationQueue.Count == 0);

        mbrPlayingAnimation.Play(PlayNextAnim);
    }

    /// <summary>
    /// 次の状態へ移動する処理
    /// </summary>
    private void CbMoveToNextState()
    {
        // スクリーン遷移中
        if (mbrIsExiting)
        {
            return;
        }

        // 最後の部品のアニメーションが再生終わったら次の発表に行く
        if (mbrIsLastEffectAnimation && !mbrPlayingAnimation.objAnim.isPlaying)
        {
            // Ending animation finished: move on to the next promotion, or exit if none remain.
            PlayPromotions();
        }
        else
        {
			/* 質り-->カードがスクロールしながら出てこれる処理はsoundで使ってるからスキップさせない. */
			this.moveStateButton.soundON = true;
            // アニメーションを後半に飛ばす
            foreach (AnimationState animationState in mbrPlayingAnimation.objAnim)
            {
                // States past skipCancelSecond jump to their end; earlier ones keep playing and
                // turn off the button's click sound. Example: with 1.5, a state at 0.8 keeps
                // running and soundON becomes false, while one at 2.0 jumps to its length.
                if(animationState.time < skipCancelSecond){
					this.moveStateButton.soundON = false;
                    //skipCancelSecond以下なら、アニメーションスキップされないようにする(中盤のaniendsignal部分を流す.
                }else{
					animationState.time = animationState.length;
				}
            }
        }
    }

    /// <summary>
    /// アニメーションをスキップ
    /// </summary>
    private void CbSkipAnimation()
    {
        // スクリーン遷移中はスキップしない
        if (mbrIsExiting)
        {
            return;
        }

		// Stops sound effects before moving on, then starts the next promotion, or exits when none
		// remain.
		HpUIAudioPlayer.StopSe(0, HpAnimPlayer.eEASETYPE.EASE_IN, 1);

        // 次の発表へ進む
        PlayPromotions();
    }

    /// <summary>
    /// Queue order for each promotion: opening, then one effect per card id in list order, then
    /// ending.
    /// </summary>
    private void CreateAnimationQueue(List<int> cardIds)
    {
        // オープニングアニメーションから再生
        mbrEffectAnimationQueue.Enqueue(firstAnimation);

        foreach (var cardId in cardIds)
        {
            CreateCardAnimationEffect(cardId);
        }

        // エンディングアニメーションを再生
        mbrEffectAnimationQueue.Enqueue(lastAnimation);
    }

    /// <summary>
    /// カード演出を準備
    /// </summary>
    private void CreateCardAnimationEffect(int cardId)
    {
        // The card master entry picks the prefab by rarity and is passed to the effect's
        // InitializeUI.
        var master = HpMasterManager.GetMasterData<HpMasterCard>()[cardId];

        // カードレアリティでプレハブを選定する
        GameObject effectObject = null;
        switch ((Hp.eRARITY)master.rarity)
        {
            case Hp.eRARITY.R:
                effectObject = rCardAnimationObject;
                break;
            case Hp.eRARITY.SR:
                effectObject = srCardAnimationObject;
                break;
            case Hp.eRARITY.SSR:
                effectObject = ssrCardAnimationObject;
                break;
        }

        var newObject = Instantiate(effectObject);
        var obj = newObject.transform;
        // Placed under cardAnimationParent with unit scale and zero offset, and kept inactive
        // until PlayNextAnim activates it.
        obj.SetParent(cardAnimationParent);
        obj.localScale = Vector3.one;
        obj.localPosition = Vector3.zero;
        newObject.SetActive(false);

        // デフォルトカードの立ち絵を配置する
        var screenEffectBase = newObject.GetComponent<HpScreenNewCardEffectBase>();
        screenEffectBase.InitializeUI(master);

        // プレハブのアニメーションをキューに部ち込む
        mbrCardEffectObjests.Add(newObject);
        // The prefab must carry HpUnityAnimation and HpScreenNewCardEffectBase; the clone is
        // tracked so the next PlayPromotions destroys it.
        mbrEffectAnimationQueue.Enqueue(newObject.GetComponent<HpUnityAnimation>());
    }

    /// <summary>
    /// 新規カード紹介の前景と文字画像を設定
    /// </summary>
    private void SetTitleAndSummaryImages(int promotionId)
    {
        // Three paths in a fixed order; the callback relies on that order to assign the logo,
        // summary and summary text sprites.
        List<string> spriteFilenames = new List<string>
        {
            string.Format(c_TITLE_LOGO_IMAGE_FORMAT, promotionId),
            string.Format(c_CHARA_ALL_IMAGE_FORMAT, promotionId),
            string.Format(c_CHARA_ALL_LOGO_IMAGE_FORMAT, promotionId),
        };

        HpSpriteManager.RequestSprites(
            spriteFilenames,
            (sprites) =>
            {
                titleLogo.sprite = sprites[0];
                summaryImage.sprite = sprites[1];
                summaryTextImage.sprite = sprites[2];

                // The logo and summary text take their native size; the summary image keeps its
                // rect.
                titleLogo.SetNativeSize();
                summaryTextImage.SetNativeSize();
            },
            gameObject.name);
    }

    /// <summary>
    /// プロモーション情報に登録されているカードプロモーションとして認識する
    /// </summary>
    private void SaveViewingHistory(Promotions[] promotions)
    {
        // Records every promotion in the response, including ones skipped or already viewed;
        // SaveEffectSetIdToLocal filters duplicates.
        foreach (var promotion in promotions)
        {
            SaveEffectSetIdToLocal(promotion.id);
        }
    }

    /// <summary>
    /// ローカルにカードプロモーション情報を保存する
    /// </summary>
    private void SaveEffectSetIdToLocal(int id)
    {
        // ローカルの保存データを取得
        var saveUserClass = HpLocalDataManager.LoadUserClass<HpNewCardEffectDataStore>(c_VIEWED_SET_ID_KEY);

        // optionalをされていないのでクラスがNullで帰ってくる可能性があるの
        if (saveUserClass == null)
        {
            saveUserClass = new HpNewCardEffectDataStore();
        }

        // Turns the stored array into a list, adds the id once and writes it back; each call loads
        // and saves the whole store again.
        var ids = saveUserClass.viewedSetId != null ? saveUserClass.viewedSetId.ToList() : new List<int>();
        if (!ids.Contains(id))
        {
            ids.Add(id);
        }

        // 更新したデータを保存する
        saveUserClass.viewedSetId = ids.ToArray();
        HpLocalDataManager.SaveUserClass(saveUserClass, c_VIEWED_SET_ID_KEY);
    }

    private void LoadSprites()
    {
        mbrCachedSprite = new List<Sprite>();

        // 必要なカードを取得
        var allCardIds = new List<int>();
        foreach (var promotions in s_PromotionDetails.promotions)
        {
            allCardIds.AddRange(promotions.cardIds);
        }
        // Card ids shared by several promotions are loaded once.
        allCardIds = allCardIds.Distinct().ToList();

        // カード情報を取得する
        var masterCardDict = HpMasterManager.GetMasterData<HpMasterCard>();
        // Master lookups by id; the character entries are then deduplicated so each sign sprite is
        // requested once.
        var cards = allCardIds.Select(id => masterCardDict[id]).ToList();

        // キャラクター情報を取得する
        var masterCharacterDict = HpMasterManager.GetMasterData<HpMasterCharacter>();
        var characters =
            cards.Select(card => masterCharacterDict[card.characterId])
                // 重複を除く
                .Distinct()
                .ToList();

        // スプライト情報をダウンロードする
        var commonImageSpriteNames = new List<string>();
        foreach (var promotions in s_PromotionDetails.promotions)
        {
            // The same three paths that SetTitleAndSummaryImages builds, requested here for every
            // promotion during loading.
            commonImageSpriteNames.Add(string.Format(c_TITLE_LOGO_IMAGE_FORMAT, promotions.id));
            commonImageSpriteNames.Add(string.Format(c_CHARA_ALL_IMAGE_FORMAT, promotions.id));
            commonImageSpriteNames.Add(string.Format(c_CHARA_ALL_LOGO_IMAGE_FORMAT, promotions.id));
        }


        // 読み込み完了を待つ回数
        mbrLoadSpriteCount =
            cards.Count() +
            characters.Count() +
            // 共通画像と背景の読み込み
            2;
        // One callback per card, one per character and two for the batched requests. Example:
        // promotions with cards {1,2} and {2,3} from two characters give 3 + 2 + 2 = 7.
        mbrLoadedSpriteCount = 0;

        foreach (var card in cards)
        {
            // Full-screen sprite of each card in its unchanged costume.
            Hp.GetCardCostumeFromMasterCard(card, Hp.eCHANGE_STATE.NOT_CHANGE)
                .GetSpriteFullScreen((sprite) =>
                {
                    mbrCachedSprite.Add(sprite);
                    LoadCount();
                });
        }

        foreach (var character in characters)
        {
            // Sign sprite for each distinct character.
            character.GetSpriteSign((sprite) =>
            {
                mbrCachedSprite.Add(sprite);
                LoadCount();
            }, false);
        }

        // All logo and summary images arrive in one batch, so they count once.
        HpSpriteManager.RequestSprites(commonImageSpriteNames,
            (sprites) =>
            {
                LoadCount();
                mbrCachedSprite.AddRange(sprites);
            },
            gameObject.name);

        HpSpriteManager.RequestSprites(new List<string>() { c_NORMAL_BACKGROUND_NAME },
            (sprites) =>
            {
                mbrCachedSprite.AddRange(sprites);
                // The background is applied as soon as it loads.
                backgroundImage.sprite = sprites[0];
                LoadCount();
            },
            gameObject.name);
    }


    private void LoadCount()
    {
        mbrLoadedSpriteCount++;
        // Reports progress on each callback; loading ends only when the count reaches
        // mbrLoadSpriteCount exactly.
        HpLoadingManager.SetProgress(mbrLoadedSpriteCount, mbrLoadSpriteCount);
        if (mbrLoadSpriteCount == mbrLoadedSpriteCount)
        {
            HpLoadingManager.EndLoading();
        }
    }


    private void ExitScreen()
    {
        // Saves the viewed ids first, then clears the static response, so a later visit needs
        // SetPromotionDetails again.
        SaveViewingHistory(s_PromotionDetails.promotions);
        s_PromotionDetails = null;
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);

        // Set after the screen request, so any later button taps are ignored.
        mbrIsExiting = true;
    }

    private void UnloadSprites()
    {
        // キャッシュしたスプライトとテクスチャを破棄する.
        for (int i = 0; i < mbrCachedSprite.Count; ++i)
        {
            // The texture is read before the sprite is destroyed, then both are destroyed.
            Texture2D t = mbrCachedSprite[i].texture;
            Object.Destroy(mbrCachedSprite[i]);
            Object.Destroy(t);
        }
    }

    /// <summary>
    /// 公開必須オブジェクトのエラーチェック処理.
    /// </summary>
    private void ErrorCheckPublicObject()
    {
    }
}
