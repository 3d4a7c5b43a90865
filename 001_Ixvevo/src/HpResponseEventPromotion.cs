/*
 * Describes an event promotion and its cards, and lazily loads their images. Each image getter
 * builds an HpSpriteCache for its path on the first call, then hands the callback to that cache's
 * GetAsync. Summary, appeal and label paths may be empty; in that case the callback gets null at
 * once and no cache is made. Cards must run LoadMasterData before their costume getters or
 * UnloadSprite are used. Unloading releases whichever caches exist.
 */
using System;
using UnityEngine;

/// <summary>
/// イベントキャンペーン
/// </summary>
[System.Serializable]
public class HpResponseEventPromotion {
    public int id; // ID
    public string logoImagePath = string.Empty; // ロゴ画像パス
    public string backgroundImagePath = string.Empty; // 背景画像パス
    public string summaryImagePath = string.Empty; // 概要画像パス
    public string appealImagePath = string.Empty; // アピール画像パス
    public HpResponseEventPromotionCard[] cards; // カード

    /// <summary>
    /// Each cache is kept after its first request, so repeated Get calls share one HpSpriteCache
    /// per image.
    /// </summary>
    private HpSpriteCache mbrLogoImage; // ロゴ画像
    private HpSpriteCache mbrbackgroundImage; // 背景画像
    private HpSpriteCache mbrSummaryImage; // 概要画像
    private HpSpriteCache mbrAppealImage; // アピール画像

    /// <summary>
    /// ロゴ画像を取得する
    /// </summary>
    /// <param name="cbSuccess">ロゴ画像</param>
    public void GetLogoImage(Action<Sprite> cbSuccess) {
        // A change to logoImagePath after the first call has no effect, because the cache built
        // from the old path is kept.
        if (this.mbrLogoImage == null) {
            this.mbrLogoImage = new HpSpriteCache(this.logoImagePath, true);
        }
        this.mbrLogoImage.GetAsync(cbSuccess);
    }

    /// <summary>
    /// 背景画像を取得する
    /// </summary>
    /// <param name="cbSuccess">取得処理</param>
    public void GetBgImage(Action<Sprite> cbSuccess) {
        if (this.mbrbackgroundImage == null) {
            this.mbrbackgroundImage = new HpSpriteCache(this.backgroundImagePath, true);
        }
        this.mbrbackgroundImage.GetAsync(cbSuccess);
    }

    /// <summary>
    /// 概要画像を取得する
    /// </summary>
    /// <param name="cbSuccess">取得処理</param>
    public void GetSummaryImage(Action<Sprite> cbSuccess) {
        // Here the callback is invoked directly and no cache is created, so UnloadImage later
        // finds this field null and skips it.
        if (string.IsNullOrEmpty(this.summaryImagePath)) {
            cbSuccess(null);
            return;  // サーバーから受け取る画像パスが空の可能性があるため、その場合は nullを渡しておく
        }
        if (this.mbrSummaryImage == null) {
            this.mbrSummaryImage = new HpSpriteCache(this.summaryImagePath, true);
        }
        this.mbrSummaryImage.GetAsync(cbSuccess);
    }

    /// <summary>
    /// アピール画像を取得する
    /// </summary>
    /// <param name="cbSuccess">取得処理</param>
    public void GetAppealImage(Action<Sprite> cbSuccess) {
        if (string.IsNullOrEmpty(this.appealImagePath)) {
            cbSuccess(null);
            return;  // サーバーから受け取る画像パスが空の可能性があるため、その場合は nullを渡しておく
        }
        if (this.mbrAppealImage == null) {
            this.mbrAppealImage = new HpSpriteCache(this.appealImagePath, true);
        }
        this.mbrAppealImage.GetAsync(cbSuccess);
    }

    /// <summary>
    /// アンロード
    /// </summary>
    public void UnloadImage() {
        // Logo and background are unloaded without a null check, so GetLogoImage and GetBgImage
        // must each have run first. Summary and appeal are checked because their getters can
        // return early without creating a cache.
        this.mbrLogoImage.Unload();
        this.mbrbackgroundImage.Unload();
        if (this.mbrSummaryImage != null) {
            this.mbrSummaryImage.Unload();
        }
        if (this.mbrAppealImage != null) {
            this.mbrAppealImage.Unload();
        }
    }
}

/// <summary>
/// イベントキャンペーンカード
/// </summary>
[System.Serializable]
public class HpResponseEventPromotionCard {
    public int id; // ID
    public int priority; // 優先度
    public bool isPickup; // 注目カードか
    public string labelImagePath = string.Empty; // 注目ラベル画像パス

    /// <summary>
    /// These three fields are set only by LoadMasterData. Until it runs, the getters below return
    /// null.
    /// </summary>
    private HpMasterCard mbrMasterCard;
    private HpMasterCardCostume mbrMasterBeforeCardCostume;
    private HpMasterCardCostume mbrMasterAfterCardCostume;
    private HpSpriteCache mbrRewardLabelImage;

    /// <summary>
    /// マスターデータをロードする
    /// </summary>
    public void LoadMasterData() {
        // Looks up the master card by this card's id. Both costume lookups below take the result,
        // so this must succeed first.
        this.mbrMasterCard = HpMasterManager.GetMasterData<HpMasterCard>()[this.id];
        // Resolves the NOT_CHANGE and CHANGE costumes from the same master card. They are later
        // read by GetBeforeCardCostume and GetAfterCardCotume.
        this.mbrMasterBeforeCardCostume = HpDef.GetCardCostumeFromMasterCard(mbrMasterCard, HpDef.eCHANGE_STATE.NOT_CHANGE);
        this.mbrMasterAfterCardCostume = HpDef.GetCardCostumeFromMasterCard(mbrMasterCard, HpDef.eCHANGE_STATE.CHANGE);
    }

    /// <summary>
    /// マスターカードを取得する
    /// </summary>
    /// <returns>マスターカード</returns>
    public HpMasterCard GetMasterCard() {
        return mbrMasterCard;
    }

    /// <summary>
    /// マスター変身前カード着せ替え衣装を取得する
    /// </summary>
    /// <returns>マスター変身前カード着せ替え衣装</returns>
    public HpMasterCardCostume GetBeforeCardCostume() {
        return this.mbrMasterBeforeCardCostume;
    }

    /// <summary>
    /// マスター変身後カード衣装を取得する
    /// </summary>
    /// <returns>マスター変身後カード衣装</returns>
    public HpMasterCardCostume GetAfterCardCotume() {
        return this.mbrMasterAfterCardCostume;
    }

    /// <summary>
    /// 報酬カードラベル画像を取得する
    /// </summary>
    /// <param name="cbSuccess">報酬カードラベル画像</param>
    public void GetRewardLabelImage(Action<Sprite> cbSuccess) {
        if (string.IsNullOrEmpty(this.labelImagePath)) {
            cbSuccess(null);
            return;  // サーバーから受け取る画像パスが空の可能性があるため、その場合は nullを渡しておく
        }
        if (this.mbrRewardLabelImage == null) {
            this.mbrRewardLabelImage = new HpSpriteCache(this.labelImagePath, true);
        }
        this.mbrRewardLabelImage.GetAsync(cbSuccess);
    }

    /// <summary>
    /// アンロード
    /// </summary>
    public void UnloadSprite() {
        // Both costume fields are used without a null check, so LoadMasterData must have run
        // before this. The label cache is checked because GetRewardLabelImage may never create it.
        this.mbrMasterBeforeCardCostume.UnloadAllSprites();
        this.mbrMasterAfterCardCostume.UnloadAllSprites();
        if (this.mbrRewardLabelImage != null) {
            this.mbrRewardLabelImage.Unload();
        }
    }
}
