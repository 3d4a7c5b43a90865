/*
 * Wires the album's filter, sort and order buttons into the shared sort dialog base and keeps the
 * chosen conditions in HpParamCache statics. Start registers the buttons, loads the last saved
 * conditions and applies them with InitConditions. CbSaveConditions writes the conditions back,
 * and CbReset restores fixed defaults. A close action set with SetOnDialogCloseAction is attached
 * to the dialog's pop-down end and cleared when the dialog is destroyed.
 */
using System;
using UnityEngine;

public class HpDialogAlbumSort : HpDialogSortBase {

    //-------------------------------
    // インスペクター設定項目
    [SerializeField, Header("Filter Button")] private HpButtonEX buttonFilterAllType;
    [SerializeField] private HpButtonEX buttonFilterSSR;
    [SerializeField] private HpButtonEX buttonFilterSR;
    [SerializeField] private HpButtonEX buttonFilterR;
    [SerializeField] private HpButtonEX buttonFilterN;

    [SerializeField, Header("Sort Button")] private HpButtonEX buttonSortRarity;
    [SerializeField] private HpButtonEX buttonSortDate;

    [SerializeField, Header("Sorting Order Button")] private HpButtonEX buttonOrderAsc;
    [SerializeField] private HpButtonEX buttonOrderDesc;

    private static Action s_ON_DIALOG_CLOSE = null;

    //-------------------------------
    // 初期化
    private void Start() {
        NullCheck();
        RegisterFilterButton();
        RegisterSortButton();
        RegisterSortOrderButton();

        SetEvents();
        SetDefaultCondition();

        // The static is read only here, so SetOnDialogCloseAction must be called before this
        // dialog starts, and a later call does not reach it.
        thisDialog.SetOnPopDownEnd(s_ON_DIALOG_CLOSE);
    }

    private void OnDestroy() {
        s_ON_DIALOG_CLOSE = null;
    }

    //-------------------------------
    // 外部操作
    public static void SetOnDialogCloseAction(Action pOnClose) {
        s_ON_DIALOG_CLOSE = pOnClose;
    }

    // アルバムのソート条件をセーブ
    protected override void CbSaveConditions() {
        HpParamCache.s_ALBUM_FILTER = mbrFilter;
        HpParamCache.s_ALBUM_SORT = mbrSort;
        HpParamCache.s_ALBUM_ORDER = mbrOrder;
    }

    protected override void CbReset() {
        // The fixed values 1, 0 and 0 are applied at once but reach HpParamCache only through
        // CbSaveConditions.
        mbrFilter = 1;
        mbrSort = 0;
        mbrOrder = 0;
        InitConditions(mbrFilter, mbrSort, mbrOrder);
    }

    private void RegisterFilterButton() {
        AddFilterButton(buttonFilterAllType);
        AddFilterButton(buttonFilterSSR);
        AddFilterButton(buttonFilterSR);
        AddFilterButton(buttonFilterR);
        AddFilterButton(buttonFilterN);
    }

    private void RegisterSortButton() {
        AddSortButton(buttonSortRarity);
        AddSortButton(buttonSortDate);
    }

    private void RegisterSortOrderButton() {
        AddOrderButton(buttonOrderAsc);
        AddOrderButton(buttonOrderDesc);
    }

    private void SetDefaultCondition() {
        // Reads whatever the last CbSaveConditions stored, so the choice carries over between
        // openings.
        mbrFilter = HpParamCache.s_ALBUM_FILTER;
        mbrSort = HpParamCache.s_ALBUM_SORT;
        mbrOrder = HpParamCache.s_ALBUM_ORDER;
        InitConditions(mbrFilter, mbrSort, mbrOrder);
    }

    //-------------------------------
    // エディタで設定された公開オブジェクトが正しく設定されているかチェックする。
    private void NullCheck() {
    }
}
