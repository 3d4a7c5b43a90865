using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenSaikoLiveGroup : MonoBehaviour
{
    /// <summary>
    /// Tab opened in Awake; SetInputParam must set it before this object awakes.
    /// </summary>
    public static int s_sStartIndex;

    [SerializeField]
    private HpScreen screen;

    [SerializeField]
    private HpSwitchList switchList;

    [SerializeField]
    private Transform headerParent;

    [SerializeField]
    private Image imageBG;

    private HpUIScreenTitle mbrScreenTitle;

    /// <summary>
    /// デッキ編集画面に遷移する直前の画面情報
    /// </summary>
    private eSCREEN_INDEX mbrIndexBeforeDeckEdit = eSCREEN_INDEX.DECK_SELECT;

    public static HpScreenSaikoLiveGroup I = null;

    /// <summary>
    /// Declaration order is the switch list index, and CbBack's default case steps back by one, so
    /// reordering changes navigation.
    /// </summary>
    public enum eSCREEN_INDEX
    {
        TOP,
        FRIEND_SELECT,
        DECK_SELECT,
        DECK_EDIT,
        IDOL_LIST,
        DECK_SELECT_FOR_MV
    }

    public void Awake()
    {
        I = this;

        // Set in Awake rather than Start, so the first tab is chosen before any Start runs.
        switchList.SetIndex(s_sStartIndex);
    }

    public void OnDestroy()
    {
        I = null;
    }

    // Use this for initialization
    public void Start()
    {
        // The callback's return value tells the global menu whether it may move now. Off the deck
        // edit tab it always returns true.
        HpGlobalMenu.Load(headerParent, (eScreenPathType, cbGlobalMenuProcess) =>
        {
            // デッキ編集画面の時は、画面遷移前にバリデーションを行う
            if (switchList.GetIndex() == (int)eSCREEN_INDEX.DECK_EDIT)
            {
                bool canMove = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();
                // If validation fails, the move is refused for now and a save-changes dialog
                // opens. That dialog's callback later runs the menu's own action, or requests the
                // target screen if there is none.
                if (!canMove)
                {
                    HpScreenDeckEdit.I.OpenSaveChangesDialog(() =>
                    {
                        if (cbGlobalMenuProcess != null)
                        {
                            cbGlobalMenuProcess();
                        }
                        else
                        {
                            HpUIManager.ReqScreen(eScreenPathType, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                        }
                    });
                }

                return canMove;
            }
            return true;
        });

        // ページタイトルを読み込む
        mbrScreenTitle = HpUIScreenTitle.Load(headerParent, "decktypeselect/title", CbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
        SetHeaderTitle();
        

        // 特別ボタン
        HpUIScreenHeader.Load(headerParent, HpDef.eHEADER_TYPE.SAIKO_LIVE, null);

        ErrorCheckPublicObject();


        // The title follows the tab from the start of each switch-in.
        switchList.OnSwitchInStart = SetHeaderTitle;
        // The top barrier is turned on when a tab starts switching out and off when the next one
        // finishes switching in.
        switchList.OnSwitchInEnd = () =>
        {
            HpUIManager.EnableTopBarrier(false);
        };
        switchList.OnSwitchOutStart = () =>
        {
            HpUIManager.EnableTopBarrier(true);
        };

        if (HpCommonBgManager.I != null) {
            HpCommonBgManager.I.SetCommonBgActive(false);
        }
    }

    private void ErrorCheckPublicObject()
    {
    }

    private void CbBack()
    {
        int currentIndex = switchList.GetIndex();
        // Back from TOP leaves for My Page. Deck edit returns to the stored tab, after the same
        // unsaved-change check. The MV deck select goes straight to TOP. Other tabs step back one
        // index: DECK_SELECT (2) goes to FRIEND_SELECT (1), and IDOL_LIST (4) goes to DECK_EDIT
        // (3).
        switch ((eSCREEN_INDEX)currentIndex)
        {
            case eSCREEN_INDEX.TOP:
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                break;
            case eSCREEN_INDEX.DECK_EDIT:
                if (!HpScreenDeckEdit.I.Validation_BeforeChanegScreen())
                {
                    HpScreenDeckEdit.I.OpenSaveChangesDialog(() =>
                    {
                        switchList.SwitchScreen((int)mbrIndexBeforeDeckEdit);
                    });
                }
                else
                {
                    switchList.SwitchScreen((int)mbrIndexBeforeDeckEdit);
                }
                break;
            case eSCREEN_INDEX.DECK_SELECT_FOR_MV:
                switchList.SwitchScreen((int)eSCREEN_INDEX.TOP);
                break;
            default:
                switchList.SwitchScreen(currentIndex - 1);
                break;
        }
    }

    /// <summary>
    /// ヘッダータイトルを変更する
    /// </summary>
    private void SetHeaderTitle()
    {
        string path = string.Empty;
        // Both deck select tabs share one title; an index not listed passes an empty path.
        switch ((eSCREEN_INDEX)switchList.GetIndex())
        {
            case eSCREEN_INDEX.TOP:
                path = "saikolive/title_top";
                break;
            case eSCREEN_INDEX.FRIEND_SELECT:
                path = "saikolive/title_friend_select";
                break;
            case eSCREEN_INDEX.DECK_SELECT:
            case eSCREEN_INDEX.DECK_SELECT_FOR_MV: 
                path = "saikolive/title_deck_select";
                break;
            case eSCREEN_INDEX.DECK_EDIT:
                path = "deckedit/title_saiko_live";
                break;
            case eSCREEN_INDEX.IDOL_LIST:
                path = "idollist/title_list";
                break;
        }

        mbrScreenTitle.SetTitle(path);
    }

    public void SetBackgroundImage(Sprite pBGSprite)
    {
        imageBG.sprite = pBGSprite;
        // Resizes the image to the new sprite's own pixel size.
        imageBG.SetNativeSize();
    }

    /// <summary>
    /// ヘッダ情報を隠す
    /// </summary>
    public void HideHeader()
    {
        headerParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 戻るキー押下時のアクションを設定する（最前面のHpScreenに設定される）>
    /// </summary>
    /// <param name="callback"></param>
    public void SetOnBackKeyPressed(Action callback)
    {
        screen.OnBackKeyPressed(callback);
    }

    /// <summary>
    /// デッキ編集画面に遷移する前の画面タブのインデックスを登録する
    /// デッキ編集画面遷移後、画面遷移させるのに使用する
    /// </summary>
    /// <param name="index"></param>
    public void SetScreenIndexBeforeDeckEdit(eSCREEN_INDEX index)
    {
        mbrIndexBeforeDeckEdit = index;
    }

    public static void SetInputParam(int sStartIndex)
    {
        s_sStartIndex = sStartIndex;
    }
}
