/*
 * Screen component for the outwork feature: it owns an HpScreenOutworkDomain and wires it to the
 * loading manager, header, switch list and app lifecycle. Awake creates the domain and registers
 * its loading step, Start connects the view, and OnDestroy releases the domain's sprites.
 */
using UnityEngine;

/**
 * アウトワークのトップクラスになります。
 * 現在トップ画面と、カード選択画面がこのクラスで操作されるようになっております。
 * 
 * また、データ保持クラスは、HpScreenOutworkDomain. 
 * 
 */
public class HpScreenOutworkGroup : MonoBehaviour
{
    /// <summary>
    /// Filled with a job number by the domain to key each slot's saved magnet layout.
    /// </summary>
    public const string c_MAGNET_LIST_LOCAL_NAMESPACE_FORMAT = "OUTWORK{0}_MAGNETS_TRANSFORM";
    public HpScreenOutworkGroupView view;					//!< このスクリーンのビュークラス
    private HpScreenOutworkDomain mbrDomain;			//!< このスクリーンのドメインクラス

    private void Awake()
    {
        // Created in Awake so the domain exists before the loading step and Start use it.
        mbrDomain = new HpScreenOutworkDomain(HpServiceLocator.GetOrCreateInstance());

		// ローディング画面のセットアップと処理の設定
        HpLoadingManager.SetLoadingProcessOnAwake(() =>
        {
            // The domain's load count decides when loading ends, because EndLoading is passed as
            // its finish callback.
            mbrDomain.CbLoading(HpLoadingManager.EndLoading);
        }, true);

    }

    /* 破棄 */
    private void OnDestroy()
    {
        if (mbrDomain != null)
        {
            // Releases sprites the domain loaded; guarded because the domain may not exist.
            mbrDomain.Unload();
        }
	}

    // Use this for initialization
    void Start()
    {
        // The top screen receives the shared domain before the switch list and header are wired.
        HpScreenOutworkTop.SetInputParameter(mbrDomain);
        HpSwitchList lSwtichList = view.GetSwitchList();

		// 画面切り替え開始時にヘッダのテキストを更新
        lSwtichList.OnSwitchInStart = () =>
        {
            // The header is refreshed at each switch so its text follows the domain's current
            // screen.
            SetHeaderTitle();
        };

        mbrDomain.SetSwitchList(lSwtichList);

        // The header's back button routes to the domain, which decides between a screen switch and
        // leaving.
        view.CreateHeader(mbrDomain.GetCurrentHeaderTitle(),
            () => mbrDomain.CbBackScreen());

        view.CreateGlobalMenu();
    }

    /// <summary>
    /// アプリ復帰時
    /// </summary>
    /// <param name="isPause">If set to <c>true</c> is pause.</param>
    void OnApplicationPause(bool isPause)
    {
        // Runs only when the app resumes; the server-change check hides the loading dialog when it
        // responds.
        if (!isPause)
        {
            // APIの通信
            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            HpAPIManager.ReqAPI<HpResponseChangeServer>(HpAPIDef.eAPITYPE.CHECK_CHANGE_SERVER, 
                (pRes) =>{ HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);});
        }
    }

    /**
    * ヘッダのテキストを設定する。
    */
    void SetHeaderTitle()
    {
        string lHeader = mbrDomain.GetCurrentHeaderTitle();
        view.SetHeaderText(lHeader);

    }
}
