/*
 * Drives the album screen for one character. The character id is set statically before the screen
 * loads. Awake builds the domain from that id and registers sprite loading with the loading
 * manager. Start then feeds the name, callbacks, counts and sorted card list to the view. Filter,
 * sort and order are read from HpParamCache, so closing the sort dialog re-reads them and
 * refreshes the list and the button label; OnDestroy resets the id, unloads sprites and clears the
 * cached album sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenAlbum : MonoBehaviour
{
    [SerializeField]
    private HpScreenAlbumView thisView;

    private HpScreenAlbumDomain mbrDomain;

    /// <summary>
    /// Set through SetCharacterId and read when the domain is constructed in Awake, so it must be
    /// set before the screen loads.
    /// </summary>
    private static int s_CHARACTER_ID = 0;

    private void Awake()
    {
        mbrDomain = new HpScreenAlbumDomain(s_CHARACTER_ID, new HpMasterDataServiceWithManager(), new HpUserDataServiceWithManager());
        // The loading manager calls OnLoading, which ends loading after the sprites of obtained
        // cards finish loading.
        HpLoadingManager.SetLoadingProcessOnAwake(OnLoading, true);
    }

    private void Start()
    {
        NullCheck();

        // Counts are taken from the filtered list; for example, 3 obtained among 8 shown entries
        // gives 3 and 8.
        var cards = GetSortedCard();

        // コモン
        thisView.InitCommonView(mbrDomain.GetCharacterName(), OnBackButton, mbrDomain.TransitToShop);

        // メインビュー
        thisView.InitMainView(mbrDomain.GetCharacterType(), OnSelectCard);

        // ソート
        thisView.InitSortView(OnNextSort);

        // 入手数
        thisView.InitPossessionView(cards.Count(pCard => pCard.isObtained) ,cards.Count());

        // カード情報送信
        thisView.SetAlbumData(cards);

        // ソートボタンラベル設定
        SetSortButtonLabel();
    }

    private void OnDestroy()
    {
        // Reset to 0, so a later album screen opened without calling SetCharacterId builds its
        // domain for id 0.
        s_CHARACTER_ID = 0;
        mbrDomain.UnloadSprites();

        //=====================================================
        //
        //			カードソートの保持をクリア
        //
        //=====================================================
        HpParamCache.ClearAlbumCached();
    }

    //===============================================
    //
    //		Public Method
    //
    //===============================================
    public static void SetCharacterId(int sCharacterId)
    {
        s_CHARACTER_ID = sCharacterId;
    }

    //===============================================
    //
    //		Local Method
    //
    //===============================================
    private void OnLoading()
    {
        mbrDomain.LoadIdolSprites(HpLoadingManager.EndLoading);
    }

    // 戻るボタン
    private void OnBackButton()
    {
        // Passes the current id to the idol file screen before requesting that screen.
        HpScreenIdolFileGroup.SetSelectedCharacterId(s_CHARACTER_ID);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.IDOL_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    // カードを選択
    private void OnSelectCard(HpScreenAlbumCardData pCardData)
    {
        mbrDomain.ShowCardFullScreenImage(pCardData);
    }

    // 次のソートに変更
    private void OnNextSort()
    {
        // The close callback rebuilds the list from the cached parameters, which the dialog may
        // have changed.
        mbrDomain.OpenSortDialog(() =>
        {
            ReloadAlbumCards();
        });
    }

    // カード再読込
    private void ReloadAlbumCards()
    {
        thisView.SetAlbumData(GetSortedCard());
        SetSortButtonLabel();
    }

    // ソートボタン用ラベル
    private void SetSortButtonLabel()
    {
        string labelText = string.Empty;
        // The cache stores the sort as an int; any value other than RARITY or DATE leaves the
        // label empty.
        HpScreenAlbumDomain.eSORT sortType = (HpScreenAlbumDomain.eSORT)HpParamCache.s_ALBUM_SORT;
        switch (sortType)
        {
            case HpScreenAlbumDomain.eSORT.RARITY:
                labelText = HpLocalizeManager.GetMessage("deckedit/sort_rarity").message;
                break;

            case HpScreenAlbumDomain.eSORT.DATE:
                labelText = HpLocalizeManager.GetMessage("deckedit/sort_obtain").message;
                break;
        }
        thisView.SetSortButtonLabel(labelText);
    }

    // ソート済みのカード情報を取得
    private List<HpScreenAlbumCardData> GetSortedCard()
    {
        // Read fresh on every call so the latest dialog choices apply.
        int filterParam = HpParamCache.s_ALBUM_FILTER;
        int sortParam = HpParamCache.s_ALBUM_SORT;
        int orderParam = HpParamCache.s_ALBUM_ORDER;
        return mbrDomain.GetSortedCards(filterParam, sortParam, orderParam);
    }

    private void NullCheck()
    {

    }
}
