/*
 * Drives the memory-story selection screen. It filters characters by the static unit ID into a
 * horizontal scroll list, and each scroll item calls back into SetCharacterData by index through
 * the static instance I. When an item is centered, that item sets the character ID and calls
 * UpdateSelectedCharacterStoryData, which rebuilds the episode list that story items read through
 * GetSelectedCharacterStoryCount and SetCharacterDrama. The static setters carry state between
 * screens: the unit and character to show, the character to scroll back to, and the end-drama
 * response whose rewards Start queues as dialogs. Update rebuilds the list whenever the unit ID
 * changes.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// ユニットIDで絞り込んだキャラクターをスクロールリストに並べ、
/// 情報をScrollItem(HpIdolMemoryIdolSelectScrollItem)へ渡す。
/// 中央に選択されたキャラクターのストーリー一覧を作成する。
/// ストーリー閲覧後の報酬ダイアログも表示する。
/// </summary>
public class HpIdolMemoryIdolSelect
    : HpDramScrollViewScrollBase
{
    /// <summary>
    /// Set by the story screen's end action through SetOpenDialogItem. Start consumes it and resets
    /// it to null, so its rewards are shown only once.
    /// </summary>
    public static HpResponseEndDrama s_responseEndDrama;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Scroll items reach this screen through it in their
    /// Start, so it must be set before they start.
    /// </summary>
    public static HpIdolMemoryIdolSelect I;
    public HpScrollList chapterSelectList;
    public HpButton     buttonScrollPrev;
    public HpButton     buttonScrollNext;

    /// <summary>
    /// Compared against s_selectedUnitId every frame in Update, and a mismatch triggers Initialize.
    /// </summary>
    private int mbrDisplayingUnitId;          // 表示し直した時のためのユニットID
    private List<HpMasterCharacter> mbrSelectedCharacters;

    /// <summary>
    /// Episode list for the selected character in display order, which is reversed, rebuilt by
    /// UpdateSelectedCharacterStoryData.
    /// </summary>
    private List<HpScreenEpisodeParameter> mbrSelectedCharacterDrama = new List<HpScreenEpisodeParameter>();
    private HpReservedDialogProcessor mbrDialogProcessor = new HpReservedDialogProcessor();

    // 最初に表示するユニットID.特に指定しない場合は、'0'で表示する。
    private static int s_selectedUnitId = 0;

    // 最初に表示するキャラクターID.特に指定しない場合は、'0'で表示する。
    private static int s_selectedCharacterId = 0;

    // 最初に戻る時に表示するキャラクターID.特に指定しない場合は、'-1'で表示する。
    private static int s_restoreCharacterId = -1;


    #region 起動時処理

    private void Awake()
    {
        I = this;
    }

    private void OnDestroy()
    {
        I = null;
    }

    private void Start()
    {
        this.InitScrollData();
        this.ErrorCheckPublicObject();

        this.buttonScrollPrev.OnClickUp(this.SelectPrevScrollItem);
        this.buttonScrollNext.OnClickUp(this.SelectNextScrollItem);

        this.Initialize();

        // ストーリー開封ダイアログ確認
        if (s_responseEndDrama != null && s_responseEndDrama.rewards.Any())
        {
            var itemList = new List<HpResponseEndDramaItem>();
            var memorialCardList = new List<HpResponseEndDramaItem>();

            // Rewards are split by major item type: memorial cards go to one dialog and all other
            // items go to another.
            for (var i = 0; i < s_responseEndDrama.rewards.Count; i++)
            {
                var pResEndDramaItem = s_responseEndDrama.rewards[i];
                if (HpDef.SearchItemMajorTypeEnum(pResEndDramaItem.itemType) != HpDef.eMAJOR_ITEM.MEMORIAL_CARD)
                {
                    // アイテムダイアログ
                    itemList.Add(pResEndDramaItem);
                }
                else
                {
                    // メモリアルカードダイアログ
                    memorialCardList.Add(pResEndDramaItem);
                }
            }

            // ダイアログのリストに登録
            if (itemList.Count > 0)
            {
                // Dialogs are queued on the processor instead of being opened here, and Update
                // calls the processor's Update every frame.
                this.mbrDialogProcessor.AddDialog(() =>
                    {
                        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IDOL_MEMORY_REWARD);
                        HpDialogIdolMemoryReward.I.UpdateGui(itemList[0]);
                    });
            }

            if (memorialCardList.Count > 0)
            {
                this.mbrDialogProcessor.AddDialog(() =>
                    {
                        // The card dialog takes only the item IDs, copied into an array in reward
                        // order.
                        var cardIds = new int[memorialCardList.Count];

                        for (var i = 0; i < memorialCardList.Count; i++)
                        {
                            cardIds[i] = memorialCardList[i].itemId;
                        }
                        HpDialogReleasedMemorialCards.SetInputParameter(cardIds);
                        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_MEMORIAL_CARD);
                    });
            }

            s_responseEndDrama = null;
        }
    }

    #endregion


    #region 更新処理

    private void Update()
    {
        if (s_selectedUnitId != this.mbrDisplayingUnitId)
        {
            this.Initialize();
        }

        this.mbrDialogProcessor.Update();

        this.UpdateScrollView();
    }

    #endregion

    #region スタティック関数

    // シーン遷移から未解放ストーリーを開封した時
    public static void SetOpenDialogItem(HpResponseEndDrama endDrama)
    {
        s_responseEndDrama = endDrama;
    }

    // 戻る時の対応
    public static void SetRestoreCharacterId(int characterId)
    {
        s_restoreCharacterId = characterId;
    }

    // HpIdolMemorySelect画面へ遷移前に指定したユニットのユニットIDで絞り込みをするために
    // 必要な処理
    public static void SetUnitId(int unitId)
    {
        s_selectedUnitId = unitId;
    }

    // 選択中のキャラクターIDを設定
    public static void SetCharacterId(int characterId)
    {
        // Read by UpdateSelectedCharacterStoryData, where 0 means no character is selected and
        // makes that method return early.
        s_selectedCharacterId = characterId;
    }
    #endregion


    /// <summary>
    /// index is the scroll item's itemIndex. It must be below mbrSelectedCharacters.Count, which
    /// Initialize sets as the list's item count.
    /// </summary>
    public void SetCharacterData(int index, HpIdolMemoryIdolSelectScrollItem item)
    {
        item.SetCharacterData(this.mbrSelectedCharacters[index]);
    }

    // 呼ばれる度、キャラクターのストーリー情報を更新する
    // (現在はこの関数で'mbrSelectedCharacterDrama'の更新を行い
    // 外から参照する処理がないが必要なら公開する)
    public void UpdateSelectedCharacterStoryData()
    {
        // キャラクターが未選択の時は更新しない
        if (s_selectedCharacterId == 0)
        {
            // Returning here keeps the previous list, so story items still see the last
            // character's episodes.
            return;
        }

        // スクロールアイテムのセットごとに初期化
        this.mbrSelectedCharacterDrama = new List<HpScreenEpisodeParameter>();

        // 今解放してるストーリー
        var releasedDramaId = HpScreenStoryGroup.I.responseDramas.dramaIds;

        // 読み込んでいるキャラクターIDリスト
        // 配列から'Values'には、'HpMasterDrama'が入っている
        var characterDramaList = HpDef.FindDramaByCharacterId(s_selectedCharacterId)
                                        .Values
                                        .OrderBy(drama => drama.keyId)
                                        .ToList();

        // ここから読み込んでるストーリー内のキャラのドラマを[解放済みのドラマのリスト]と[解放していないドラマのリスト]に分ける

        // 解放済みのストーリー
        var releasedStoryList = characterDramaList
                                    .Where(drama => releasedDramaId.Contains((int)drama.keyId))
                                    .ToList();
        
        // キャラクターの読み込んでいるストーリーIDリストから過去に解放されたストーリー順に取得する
        for (var i = 0; i < releasedStoryList.Count; i++)
        {
            var param          = new HpScreenEpisodeParameter();

            param.drama      = releasedStoryList[i];

            // 解放済み
            param.isReleased   = true;

            this.mbrSelectedCharacterDrama.Add(param);
        }

        // 解放済みの一つ先へ進む「NextDramaId」の組み合わせから未解放ストーリーを終え出す。
        var unReleasedList = new List<int>();
        // Only the direct successor of each released drama becomes visible as locked, and later
        // dramas stay hidden. Example: with dramas 10, 11 and 12 and only 10 released, the list
        // gets 10 as released and then 11 as locked, while 12 is not listed.
        foreach (var drama in this.mbrSelectedCharacterDrama)
        {
            // 解放済みドラマの一つ先に進んだらストーリーをいくつかを知る
            var checkDramaId 	= drama.drama.nextDramaId;

            // 未解放のドラマリストのドラマから
            // 読み込んでるキャラクターのストーリーと一致するかを確認する
            // 次に、進めるストーリーIDが新規に配信されたストーリーからさがす
			if (characterDramaList.Select(d => d.keyId).ToList().Contains(checkDramaId))
			{
				// 読み込んでいるキャラのカードの中に'キャラのストーリーが未解放ストーリーリスト'になければリストに追加する。
				if (!releasedStoryList.Select(released => released.keyId).Contains(checkDramaId))
				{
					unReleasedList.Add(checkDramaId);
				}
			}
        }

        // 取得した未解放のストーリーIDから企画のキャラクターのドラマの中から
        // 読み込んでるストーリーIDから一致したものをリストに追加する
        foreach (var id in unReleasedList)
        {
            // 未解放のストーリーIDと等しいものがあれば
            // 解放されていないストーリーリストに追加する
            var drama = characterDramaList.FirstOrDefault(d => d.keyId == id);

            if (drama != null)
            {
                // 未解放なので'isReleased'を'false'にしておく(閲覧不可として表示処理で扱う)
                var param       = new HpScreenEpisodeParameter();

                param.drama     = drama;
                param.isReleased = false;

                this.mbrSelectedCharacterDrama.Add(param);
            }
        }

        // When nothing is released and no successor was found, the lowest-keyId drama is shown as
        // locked. A character that has dramas therefore always gets a non-empty list.
        if (this.mbrSelectedCharacterDrama.Count == 0 && characterDramaList.Count > 0)
        {
            var param = new HpScreenEpisodeParameter();
            param.drama = characterDramaList.First();
            param.isReleased = false;

            this.mbrSelectedCharacterDrama.Add(param);
        }

		// スクロールリストの表示の向きを変更
		// 矢印が右向きが解放済みで、左が未解放だからなるべく解放済みのは
		// 近くに集める。左回りに配列順を変える
		this.mbrSelectedCharacterDrama.Reverse();
    }

    /// <summary>
    /// Read by the centered scroll item to size its story list, so it must come after
    /// UpdateSelectedCharacterStoryData.
    /// </summary>
    public int GetSelectedCharacterStoryCount()
    {
        return this.mbrSelectedCharacterDrama.Count;
    }

    public void SetCharacterDrama(int index, HpIdolMemoryIdolStoryScrollItem item)
    {
        // The list is reversed, so Count - index restores ascending episode numbers. Example:
        // after reversal to [11, 10], index 0 shows episode 2 and index 1 shows episode 1.
        item.SetDramaData(this.mbrSelectedCharacterDrama[index], s_selectedCharacterId, this.mbrSelectedCharacterDrama.Count - index);
    }

	///====================================================================================================
	/// 関数
	///====================================================================================================

	///--------------------------------
	/// メモリアルストーリー選択関数
	///--------------------------------
    private void Initialize()
    {
        // 選択中のキャラクターのストーリー情報を更新
        this.UpdateSelectedCharacterStoryData();

        // 選択したユニットIDからキャラクターマスタへ問い合わせて配列でもらい
        // 問い合わせたマスタを降順に変更する
        this.mbrSelectedCharacters = HpMasterManager.GetMasterData<HpMasterCharacter>().Values
                            .Where(chara => chara.unitId == s_selectedUnitId)
                            .Reverse()
                            .ToList();

        // ScrollListのコンポーネントに'HpIdolMemoryIdolSelectScrollItem'がアタッチされた
        // キャラのアイテムの数にセットして作成
        this.chapterSelectList.itemNumPerGroup = this.mbrSelectedCharacters.Count;
        // mbrSelectedCharacters is assigned first because the items created here index into it
        // through SetCharacterData.
        this.chapterSelectList.Create();

        // アイテム最後尾のスクロールしてあれば戻る位置を最後の番号にして
        // スクロールさせる。
        this.SetScrollPosition(this.mbrSelectedCharacters.Count - 1);

        // トップスクロールを書き換える
        for (var i = 0; i < this.mbrSelectedCharacters.Count; i++)
        {
            // A character ID saved by a story item before leaving the screen overrides the default
            // end position. The saved ID is then reset to -1 so it applies only once.
            if (this.mbrSelectedCharacters[i].masterCharacterId == s_restoreCharacterId)
            {
                this.SetScrollPosition(i);
                s_restoreCharacterId = -1; // 戻す
            }
        }

        // Recording the shown unit stops Update from calling Initialize again until SetUnitId
        // changes the unit ID.
        this.mbrDisplayingUnitId = s_selectedUnitId;
    }

	///--------------------------------
	/// スタート関数内で使われる関数
	///--------------------------------

    /// <summary>
    /// 必要なオブジェクトがセットされているかのエラーチェックを行う関数
    /// </summary>
    private void ErrorCheckPublicObject()
    {
    }

	///--------------------------------
	/// パブリック
	///--------------------------------
    public void ItemSelected(int itemIndex)
    {
        // 選択したキャラクターが一番左の時は左のスクロール矢印を非表示にする
        this.buttonScrollPrev.gameObject.SetActive((itemIndex > 0));
        // 選択したキャラクターが一番右の時は右のスクロール矢印を非表示にする
        this.buttonScrollNext.gameObject.SetActive((itemIndex + 1 < this.mbrSelectedCharacters.Count));
    }
}
