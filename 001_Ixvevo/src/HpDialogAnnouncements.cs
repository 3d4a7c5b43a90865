/*
 * Shows the announcements dialog with two web views: a list view with three tab buttons (update,
 * campaign, bug) and a detail view. Start picks the first tab, and chooses between the list and a
 * single announcement, from static inputs set through SetInputParameter before the dialog opens.
 * The views are opened only once the pop-up has finished. A link clicked in the list opens the
 * detail view. A link in the detail view goes back to the list, closes this dialog, or is routed
 * back into the list handler. Every Open or Load first adds the custom headers to that view, and
 * each URL is the current server base joined with a relative path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Hpダイアログアナウンスメント
/// </summary>
public class HpDialogAnnouncements : MonoBehaviour
{
    #region Member

    // お知らせ種別
    private enum eANNOUNCEMENTS_TAB_TYPE
    {
        /// <summary>
        /// The values 0 to 2 are the keys of mbrAnnouncementsUrl; a tab without an entry there
        /// makes GetUrl's dictionary lookup throw KeyNotFoundException.
        /// </summary>
        TYPE_UPDATE = 0,    // アップデート情報
        TYPE_CAMPAIGN,      // キャンペーン情報
        TYPE_BUGFIX,        // 不具合情報
    }

    // ダイアログ表示種別
    private enum eDISPLAY_TYPE
    {
        /// <summary>
        /// TYPE_LIST shows the three tab buttons and TYPE_DETAIL hides them (see ChangeDisplay).
        /// </summary>
        TYPE_LIST = 0,  // リスト表示
        TYPE_DETAIL     // 詳細表示
    }

    public HpDialog selfDialog;            // 自身のダイアログ
    public HpButtonEX updateTabBtn;        // アップデート情報ボタン
    public HpButtonEX eventTabBtn;         // キャンペーン情報ボタン
    public HpButtonEX bugTabBtn;           // 不具合情報ボタン
    public HpWebViewObject announcementList;   // お知らせリスト表示用ビュー
    public HpWebViewObject detailAnnouncement; // お知らせ情報表示用ビュー
    public HpButtonEX closeBtn;            // クローズボタン

    /// <summary>
    /// Tab whose list is opened when the pop-up ends and when returning from the detail view. It
    /// starts at TYPE_UPDATE (0) and is set by LoadAnnouncementList or by Start when a new campaign
    /// exists, never by ChangeTab.
    /// </summary>
    private HpDialogAnnouncements.eANNOUNCEMENTS_TAB_TYPE mbrCurrentTabType;

    // 最新キャンペーン開始時間
    private static long s_LATEST_CAMPAIGN_START_TIME;

    private HpDialogAnnouncements.eDISPLAY_TYPE mbrDisplayType = eDISPLAY_TYPE.TYPE_DETAIL;

    /// <summary>
    /// Relative paths appended to the server base by GetUrl, e.g. TYPE_CAMPAIGN gives base +
    /// "announcements/campaigns".
    /// </summary>
    private Dictionary<eANNOUNCEMENTS_TAB_TYPE, string> mbrAnnouncementsUrl = new Dictionary<eANNOUNCEMENTS_TAB_TYPE, string>()
    {
		{ eANNOUNCEMENTS_TAB_TYPE.TYPE_UPDATE, "announcements" },
		{ eANNOUNCEMENTS_TAB_TYPE.TYPE_CAMPAIGN, "announcements/campaigns" },
		{ eANNOUNCEMENTS_TAB_TYPE.TYPE_BUGFIX, "announcements/problems" }
	};

    /// <summary>
    /// バナーリンクのhrefタグのbackの値
    /// 本来はvalueやurlの中身を持たせることになっているが
    /// まんまるしきさくせんの場合は何を押しても
    /// お知らせ詳細画面から前に戻れば良いので
    /// valueなどの値がbackのときに前の画面に戻るよう制御する
    /// </summary>
    private const string c_BANNER_LINK_HEADER_BACK = "back";
    #endregion

    #region Custom Member
    // お知らせ詳細URL
    private const string c_ANNOUNCEMENT_URL = "announcements";
    /// <summary>
    /// Relative path of an announcement to open directly; empty means the dialog opens on the list.
    /// Being static it outlives a dialog instance, which is why OnDestroy clears it.
    /// </summary>
    private static string s_DETAIL_URL = String.Empty;
    #endregion

    #region MonoBehaviour method

    /// <summary>
    /// Registers a loading step that logs in and only then ends the loading screen.
    /// </summary>
    private void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(() => 
        {
            HpAPIManager.ReqLogin(() => HpLoadingManager.EndLoading());
        });
    }

    private void OnDestroy()
    {
        // 次のWebView起動をおこなう画面が再度呼ばれるかもしれないので
        s_DETAIL_URL = String.Empty;
    }

    private void Start()
    {
        ErrorCheck();
        SetClickEvent();

        // ダイアログポップダウン時、WebViewを閉じる
        selfDialog.SetOnPopDownEnter(() =>
        {
            announcementList.Close();
            detailAnnouncement.Close();
        });
        
        // デフォルトで「アップデート情報」タブを選択する
        ChangeTab(eANNOUNCEMENTS_TAB_TYPE.TYPE_UPDATE);

        // 新しいキャンペーン告知が有る場合、キャンペーン情報ボタンをアクティブにする
        bool isNew = HpDef.CheckIsUpdateCampaignAnnouncement(s_LATEST_CAMPAIGN_START_TIME);
        if (isNew)
        {
            // 最終開始時間表示情報を更新する
            ChangeTab(eANNOUNCEMENTS_TAB_TYPE.TYPE_CAMPAIGN);
            // The field has to be set here too, because ChangeTab only switches the button toggles
            // while the list opened at pop-up end reads this field.
            mbrCurrentTabType = eANNOUNCEMENTS_TAB_TYPE.TYPE_CAMPAIGN;
            HpLocalDataManager.Set<long>("CAMPAIGN_LAST_ACCESSED_TIME", s_LATEST_CAMPAIGN_START_TIME );
            HpLocalDataManager.Save("CAMPAIGN_LAST_ACCESSED_TIME");
        }

        // 画面遷移時の表示をリストにする。（URLリスト指定が有れば、直接URLを指定）
        if (s_DETAIL_URL.Equals(String.Empty))
        {
            // In list mode the tab buttons are shown; with a detail path they are hidden because
            // the detail view opens first.
            ChangeDisplay(eDISPLAY_TYPE.TYPE_LIST);
        }
        else
        {
            ChangeDisplay(eDISPLAY_TYPE.TYPE_DETAIL);
        }
        
        // 各WebViewにリンク押下時のコールバックを設定する
        announcementList.Init(ReqAnnouncementList);
        // Each callback receives the link string clicked in its view, interpreted by
        // ReqAnnouncementList and ReqAnnouncementDetail.
        detailAnnouncement.Init(ReqAnnouncementDetail);

        // ダイアログの表示完了時コールバック
        selfDialog.SetOnPopUpEnd(() =>
            {
                // The web views open only after the pop-up ends; the same empty check as above
                // chooses between the list of mbrCurrentTabType and the detail at server base +
                // s_DETAIL_URL.
                if (s_DETAIL_URL.Equals(String.Empty))
                {
                    AddCustumHeaderForAnnouncementList();
                    announcementList.Open(GetUrl(mbrCurrentTabType));
                }
                else
                {
                    AddCustumHeaderForAnnouncementDetail();
                    detailAnnouncement.Open(HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()] + s_DETAIL_URL);
                }
            }
        );

        // Records the time of this visit; see SaveCurrentTime.
        SaveCurrentTime();
    }

    #endregion
    #region public method

    /// <summary>
    /// The overloads are static so they can be called before the dialog exists; they set the
    /// campaign start time read in Start or the detail path.
    /// </summary>
    public static void SetInputParameter(long eLatestCampaignStartTime)
    {
        s_LATEST_CAMPAIGN_START_TIME = eLatestCampaignStartTime;
    }

    public static void SetInputParameter(string pDetailUrl)
    {
        s_DETAIL_URL = pDetailUrl;
    }

    public static void SetInputParameter(int sAnnouncementId)
    {
        // Builds a path starting with c_ANNOUNCEMENT_URL, e.g. id 57 gives "announcements/57",
        // later opened at server base + that path.
        s_DETAIL_URL = c_ANNOUNCEMENT_URL + "/" + sAnnouncementId.ToString();
    }
    #endregion

    #region private method


    private void ErrorCheck()
    {
    }

    /// <summary>
    /// クリックイベント設定
    /// </summary>
    private void SetClickEvent()
    {
        // 終了ボタンの設定
        closeBtn.OnClickUp(() => 
        {
            selfDialog.CloseDialog();
        });

        // アップデート情報ボタン
        updateTabBtn.OnClickUp(() => 
        {
            ChangeTab(eANNOUNCEMENTS_TAB_TYPE.TYPE_UPDATE);
            // ChangeTab updates the toggles, then LoadAnnouncementList reloads the list view and
            // remembers the tab.
            LoadAnnouncementList(eANNOUNCEMENTS_TAB_TYPE.TYPE_UPDATE);
        });

        // キャンペーン情報ボタン
        eventTabBtn.OnClickUp(() => 
        {
            ChangeTab(eANNOUNCEMENTS_TAB_TYPE.TYPE_CAMPAIGN);
            LoadAnnouncementList(eANNOUNCEMENTS_TAB_TYPE.TYPE_CAMPAIGN);
        });

        // 不具合情報ボタン
        bugTabBtn.OnClickUp(() => 
        {
            ChangeTab(eANNOUNCEMENTS_TAB_TYPE.TYPE_BUGFIX);
            LoadAnnouncementList(eANNOUNCEMENTS_TAB_TYPE.TYPE_BUGFIX);
        });
    }

    /// <summary>
    /// お知らせリスト読み込みメソッド
    /// タブ切り替え時はこちらのメソッドを呼び出す
    /// </summary>
    /// <param name="eType"></param>
    private void LoadAnnouncementList(eANNOUNCEMENTS_TAB_TYPE eType)
    {
        AddCustumHeaderForAnnouncementList();
        // Uses Load on the list view; tabs can only be pressed while the list is shown, because
        // ChangeDisplay hides them in detail mode.
        announcementList.Load(GetUrl(eType));

        // Stored so that returning from the detail view reopens this tab's list.
        mbrCurrentTabType = eType;
    }

    /// <summary>
    /// タブ切り替え
    /// </summary>
    /// <param name="eTabType"></param>
    private void ChangeTab(eANNOUNCEMENTS_TAB_TYPE eTabType)
    {
        // Exactly one of the three toggles ends up switched on.
        updateTabBtn.SwitchToggle((eTabType == eANNOUNCEMENTS_TAB_TYPE.TYPE_UPDATE));
        eventTabBtn.SwitchToggle((eTabType == eANNOUNCEMENTS_TAB_TYPE.TYPE_CAMPAIGN));
        bugTabBtn.SwitchToggle((eTabType == eANNOUNCEMENTS_TAB_TYPE.TYPE_BUGFIX));
    }

    /// <summary>
    /// 表示切り替え
    /// </summary>
    /// <param name="eDisplayType"></param>
    private void ChangeDisplay(eDISPLAY_TYPE eDisplayType)
    {
        // ボタン郡の非表示（表示）
        updateTabBtn.gameObject.SetActive((eDisplayType == eDISPLAY_TYPE.TYPE_LIST));
        eventTabBtn.gameObject.SetActive((eDisplayType == eDISPLAY_TYPE.TYPE_LIST));
        bugTabBtn.gameObject.SetActive((eDisplayType == eDISPLAY_TYPE.TYPE_LIST));

        // 表示種類指定
        mbrDisplayType = eDisplayType;
    }

    /// <summary>
    /// 指定したアナウンスメントのURLを取得する
    /// </summary>
    /// <param name="eType"></param>
    private string GetUrl(eANNOUNCEMENTS_TAB_TYPE eType)
    {
        // The server base is picked by casting the current server type to an array index, then
        // joined with the tab's relative path.
        return HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()] + mbrAnnouncementsUrl[eType];
    }

    /// <summary>
    /// お知らせリストからのリンク
    /// </summary>
    /// <param name="pStr"></param>
    private void ReqAnnouncementList(string pStr)
    {
        // お知らせ詳細画面へ遷移するためのリンク
        if (pStr.StartsWith(c_ANNOUNCEMENT_URL))
        {
            // Only links starting with "announcements" are handled and any other link from the
            // list is ignored. The list is closed first, leaving only the detail view open.
            announcementList.Close();
            ChangeDisplay(eDISPLAY_TYPE.TYPE_DETAIL);
            AddCustumHeaderForAnnouncementDetail();
            detailAnnouncement.Open(HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()] + pStr);
        }
    }

    /// <summary>
    /// お知らせ詳細からのリンク
    /// </summary>
    /// <param name="pStr"></param>
    private void ReqAnnouncementDetail(string pStr)
    {
        // A link starting with "back" returns to the list of mbrCurrentTabType, whatever follows
        // the prefix.
        if (pStr.StartsWith(c_BANNER_LINK_HEADER_BACK))
        {
            detailAnnouncement.Close();
            ChangeDisplay(eDISPLAY_TYPE.TYPE_LIST);
            AddCustumHeaderForAnnouncementList();
            announcementList.Open(this.GetUrl(mbrCurrentTabType));
        }
        else
        {
            // Any other link goes through the banner link factory and makes its transition first;
            // its callback type then decides whether this dialog closes or the link URL is handled
            // as a list link.
            HpBannerLinkBase link = HpBannerLinkFactory.Create(pStr);
            // リンク先の遷移をおこなう
            link.MakeTransition();

            switch (link.callbackType)
            {
                case HpBannerLinkBase.eCALLBACK_TYPE.REQ_DIALOG:
                    selfDialog.CloseDialog();
                    break;
                case HpBannerLinkBase.eCALLBACK_TYPE.OPEN_ANNOUNCE_DETAIL:
                    // The URL opens only if it starts with "announcements", as checked in
                    // ReqAnnouncementList; other callback types need no further step here.
                    this.ReqAnnouncementList(link.linkUrl);
                    break;
            }
        }
    }

    private void AddCustumHeaderForAnnouncementDetail()
    {
        // Called before each Open so every detail request carries the custom header.
        HpAPIDef.AddCustomHeader(detailAnnouncement);
    }

    private void AddCustumHeaderForAnnouncementList()
    {
        HpAPIDef.AddCustomHeader(announcementList);
    }

    private void SaveCurrentTime()
    {
        // Stores the current client time under ANNOUNCE_LAST_ACCESSED_TIME, saves local data and
        // then unloads it.
        HpLocalDataManager.Set<long>("ANNOUNCE_LAST_ACCESSED_TIME", HpDef.GetCurrentClientTime());
        HpLocalDataManager.Save();
        HpLocalDataManager.Unload();
    }
    #endregion
}
