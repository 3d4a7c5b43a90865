/*
 * Shows a row of banners that scroll by themselves, with a page indicator, and runs a banner's
 * link when it is tapped rather than swiped. HpGlobalBannerItem pairs one banner's sprite with a
 * link object built from its data. HpGlobalMenuBanner holds an array of them, built either from
 * sprites passed to the second LoadGlobalBanner or from sprites fetched by RequestBannerImage.
 * Start sizes the scroll list and page indicator from that array, and each list cell then pulls
 * its sprite, tab and click handlers through SetBannerItemData. currentIndex is shared by the
 * timer in Update, the cells' centering check and cbClickUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One banner's sprite plus the link object that decides its tab, whether it reacts to taps, its
/// target screen and whether it is kept at all.
/// </summary>
[Serializable]
public class HpGlobalBannerItem
{
	#region VARIABLE

	private Sprite mbrBannerSprite;
	private HpBannerLinkBase mbrBannerLink;

	#endregion

	#region METHOD

	public HpGlobalBannerItem(HpBannerData bannerData, Sprite sprite)
	{
		this.mbrBannerSprite = sprite;

		// The link is built once here from linkTo, and IsValid, IsReqScreenType, GetScreenPath and
		// FireEvent all read from it.
		this.InitializeBannerLink(bannerData.linkTo);
	}

	//see: HpBannerLinkFactory.Create
	private void InitializeBannerLink(string toLink)
	{
        this.mbrBannerLink = HpBannerLinkFactory.Create(toLink);
	}

	#endregion

	#region METHOD: EVENT

	public void InitializeBannerItem(
		HpGlobalMenuBannerItem bannerItem,
		Action cbOnClickDown,
		Action cbOnClickUp)
	{
		var image = bannerItem.GetComponent<Image>();
		image.sprite = this.mbrBannerSprite;

		// バナーのrawも引いてたものを表示して非表示の始末が面倒なのでやめる
		bannerItem.bannerText.enabled = false;

		bannerItem.SetTabImage(this.mbrBannerLink.bannerTabType);

		// Banners whose link has callback type NONE get no click handlers, so they only display
		// and never reach FireEvent through cbClickUp.
		if(this.mbrBannerLink.callbackType != HpBannerLinkBase.eCALLBACK_TYPE.NONE)
		{
			var button = bannerItem.GetComponent<HpButtonEX>();
			button.OnClickDown(cbOnClickDown);
			button.OnClickUp(cbOnClickUp);
		}
	}

	public void FireEvent()
	{
		this.mbrBannerLink.MakeTransition();
	}

	public bool IsValid()
	{
		return this.mbrBannerLink.isValid;
	}

	public bool IsReqScreenType()
	{
		return this.mbrBannerLink.callbackType == HpBannerLinkBase.eCALLBACK_TYPE.REQ_SCREEN;
	}

	public HpDef.eSCREENPATHTYPE GetScreenPath()
	{
		return this.mbrBannerLink.screenPath;
	}

	#endregion
}

public class HpGlobalMenuBanner : MonoBehaviour
{
    #region VARIABLE

    public const string c_PREFAB_PATH = "Prefab/GlobalBanner";

    public HpScrollLoop bannerList;
    public HpCenteredList bannerPageList;
    public int spacePerBannerItem = 0;
    public int spacePerPageItem = 0;
    public Sprite basicPageImage = null;
    public Sprite currentPageImage = null;
    public float scrollThreshold = 0.0f;
    public float scrollInterval = 0.0f;
    public float scrollDuration = 0.0f;
    public float scrollEase = 0.0f;
    public bool scrollToRight = true;
    /// <summary>
    /// Index into mbrBanners and into the page indicator items; moved by Update and ScrollBanner
    /// and read by cbClickUp.
    /// </summary>
    [SerializeField]
    private int currentIndex = 0;

	private List<HpBannerData> mbrBannerDatas = new List<HpBannerData>();
	/// <summary>
	/// Holds only banners whose link is valid, so its indices can differ from those of
	/// mbrBannerDatas.
	/// </summary>
	private HpGlobalBannerItem[] mbrBanners = null;

	private float mbrScrollTimer = 0.0f;
	/// <summary>
	/// Set on press; cleared on release, or once the pointer moves scrollThreshold horizontally and
	/// the press becomes a swipe.
	/// </summary>
	private bool mbrBannerClicking = false;
	private bool mbrBannerSwiping = false;
	private Vector3 mbrTouchPos = Vector3.zero;

	private HpSpriteManagerHelper mbrSpriteManager = null;

	private string mbrCurrentScreenName = string.Empty;

    private Func<HpDef.eSCREENPATHTYPE, Action, bool> mbrOnBeforeReqScreen = null;

    // 7 月キャン ローディング終了通知
    private Action mbrCbOnLoadSuccess = null;

    /// <summary>
    /// Records that Start has run, so a sprite response arriving later builds the lists itself.
    /// </summary>
    private bool mbrStarted = false;

    #endregion

    #region METHOD

    #region METHOD: UNITY

    //see: http://docs.unity3d.com/ScriptReference/MonoBehaviour.OnDestroy.html
    private void OnDestroy()
    {
        // The sprite manager exists only after Initialize, which the second LoadGlobalBanner
        // overload does not call.
        if(this.mbrSpriteManager != null)
        {
            this.mbrSpriteManager.Destroy();
        }
    } // OnDestroy ()

    private void Start()
    {
		// Builds once MakeBannerItems has filled mbrBanners; if the sprites are still loading, the
		// sprite response calls Start again.
		this.mbrStarted = true;
		if(this.mbrBanners == null)
		{
			return;
		}
		this.bannerList.itemNumPerGroup = this.mbrBanners.Length;
		this.bannerList.spacePerItem = this.spacePerBannerItem;
		this.bannerList.Create();

		this.bannerPageList.itemNum = this.mbrBanners.Length;
		this.bannerPageList.spacePerItem = this.spacePerPageItem;
		this.bannerPageList.Create();

		foreach(var li in this.bannerPageList.GetListItems())
		{
			var image = li.GetComponent<Image>();
			image.sprite = this.basicPageImage;
		}

		// With no valid banners the page list is empty and there is no item to highlight.
		if(this.mbrBanners.Length > 0)
		{
			this.SetCurrentBannerImage(this.currentPageImage);
		}
    }

    private void Update()
    {
		// Auto scroll needs at least two banners, and holding the mouse button inside the area
		// pauses it.
		if(this.bannerList.itemNumPerGroup > 1)
		{
			if(this.bannerList.IsMouseInsideScrollableArea(HpUIManager.GetMainCanvas()) && Input.GetMouseButton(0))
			{
				this.mbrScrollTimer = 0.0f;
			}
			else
			{
				this.mbrScrollTimer += Time.deltaTime;
				if(this.mbrScrollTimer >= this.scrollInterval)
				{
					// Carries over the excess time: with scrollInterval 5 and a timer of 5.02, the
					// next scroll comes 4.98 seconds later.
					this.mbrScrollTimer = Mathf.Max(this.mbrScrollTimer - this.scrollInterval, 0.0f);
					// Wraps around: with 3 banners and currentIndex 2, the next index is (2+1)%3 =
					// 0.
					this.ScrollBanner((this.currentIndex + 1) % this.bannerList.itemNumPerGroup);
					this.bannerList.MoveNextItem(this.scrollDuration, this.scrollEase);
				}
			}
		}

		if(this.mbrBannerClicking)
		{
			if(Mathf.Abs(Input.mousePosition.x - this.mbrTouchPos.x) >= this.scrollThreshold)
			{
				this.mbrBannerClicking = false;
				this.mbrBannerSwiping = true;
			}
		}
		// The swipe state lasts until the button is released, so IsBannerSwiped stays true for the
		// whole drag.
		if(this.mbrBannerSwiping && !Input.GetMouseButton(0))
		{
			this.mbrBannerSwiping = false;
		}
    }

	private void SetCurrentBannerImage(Sprite sprite)
	{
		var image = this.bannerPageList.GetListItems()[this.currentIndex].GetComponent<Image>();
		image.sprite = sprite;
	}

	private void SetOnBeforeReqScreen(Func<HpDef.eSCREENPATHTYPE, Action, bool> pOnBeforeReqScreen)
	{
		this.mbrOnBeforeReqScreen = pOnBeforeReqScreen;
	}


    /// <summary>
    /// Pairs sprites[i] with mbrBannerDatas[i], so sprites needs at least as many entries as the
    /// data list; invalid banners are dropped afterwards.
    /// </summary>
    private void MakeBannerItems(List<Sprite> sprites)
    {
        mbrBanners = new HpGlobalBannerItem[mbrBannerDatas.Count];
        for (int i = 0; i < mbrBannerDatas.Count; ++i)
        {
            mbrBanners[i] = new HpGlobalBannerItem(mbrBannerDatas[i], sprites[i]);
        }

		this.mbrBanners = this.mbrBanners.Where(pBannerItem => pBannerItem.IsValid()).ToArray();
    } // MakeBannerItems ()

    //see: HpSpriteManager.RequestSprites
    private void cbResponseBannerSprites(List<Sprite> sprites)
    {
        // Builds the banners first, so that a repeated Start and the success callback both see the
        // final array.
        this.MakeBannerItems(sprites);

		if(this.mbrStarted)
		{
			this.Start();
		}

		if(this.mbrCbOnLoadSuccess != null)
		{
			this.mbrCbOnLoadSuccess();
		}
	} // cbResponseBannerSprites ()

    //see: HpButtonEX.OnClickDown
    private void cbClickDown()
    {
        this.mbrBannerClicking = true;
        this.mbrTouchPos = Input.mousePosition;
    } // cbClickDown ()

    //see: HpButtonEX.OnClickUp
    private void cbClickUp()
    {
        // A press that turned into a swipe does nothing on release.
        if(!this.mbrBannerClicking)
        {
            return;
        }

        var fire = true;

        var selectBannerItem = this.mbrBanners[this.currentIndex];
        // For REQ_SCREEN links with a hook set, the hook gets the target screen and FireEvent; if
        // it returns false, the transition runs only if the hook calls that action itself.
        if((selectBannerItem.IsReqScreenType()) &&
			(this.mbrOnBeforeReqScreen != null))
        {
            fire = this.mbrOnBeforeReqScreen(
				selectBannerItem.GetScreenPath(),
				selectBannerItem.FireEvent);
        }

        if(fire)
        {
            selectBannerItem.FireEvent();
        }

        this.mbrBannerClicking = false;
    } // cbClickUp ()
    #endregion

    #region METHOD: STATIC

    //see: HpAssetBundleLoader.LoadAssetSync
    public static HpGlobalMenuBanner LoadGlobalBanner(
        Transform screenTransform,
        List<HpBannerData> bannerDatas,
		string screenName,
        Action onLoadSuccess)
    {
		var prefab = HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);

        var globalBanner = (GameObject)UnityEngine.Object.Instantiate(prefab);
        globalBanner.transform.SetParent(screenTransform, false);
        globalBanner.SetActive(true);

		var script = globalBanner.GetComponent<HpGlobalMenuBanner>();
		// Initialize has to come before RequestBannerImage, which uses the sprite manager it
		// creates; the banners are built later in cbResponseBannerSprites.
		script.Initialize();
        script.SetParameter(bannerDatas, screenName, onLoadSuccess);
		script.RequestBannerImage();	// バナー画像取得リクエスト

        return script;
    }

	public static HpGlobalMenuBanner LoadGlobalBanner(		// ファイルからレイアウトした画像を表証するバージョン
		Transform pParent,
		List<HpBannerData> bannerDataList,
		List<Sprite> bannerSprites,
		Func<HpDef.eSCREENPATHTYPE, Action, bool> pOnBeforeReqScreen = null)
	{
		var prefab = HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);

		var globalBanner = (GameObject)UnityEngine.Object.Instantiate(prefab);
		globalBanner.transform.SetParent(pParent, false);
		globalBanner.SetActive(true);

		var script = globalBanner.GetComponent<HpGlobalMenuBanner>();
		// Sprites are supplied directly here, so no sprite manager or load-success callback is set
		// up.
		script.mbrBannerDatas = bannerDataList;
		script.MakeBannerItems(bannerSprites);

		script.SetOnBeforeReqScreen(pOnBeforeReqScreen);

		return script;
	}

    #endregion

    ///フィールド読み込み後に呼び出して未初期化部分を追加
    public void Initialize()
    {
        mbrSpriteManager = new HpSpriteManagerHelper();
    }

    //バナー情報設定
    public void SetParameter(
        List<HpBannerData> bannerDatas,
        string screenName,
		Action onLoadSuccess)
    {
        mbrBannerDatas = bannerDatas;
        mbrCurrentScreenName = screenName;
		this.mbrCbOnLoadSuccess = onLoadSuccess;
    }

    //バナー画像リクエスト
    public void RequestBannerImage()
    {
        // URLs are listed in mbrBannerDatas order, matching how MakeBannerItems pairs sprites with
        // data by index.
        var imageUrls = new List<string>();
        foreach(var banner in mbrBannerDatas)
        {
            imageUrls.Add(banner.imageUrl);
        }

        mbrSpriteManager.RequestSprites(
            imageUrls,
            this.cbResponseBannerSprites,


			this.mbrCurrentScreenName,			// どのシーンで使われているか。スプライトキャッシュの管理に使われる
			this.gameObject.name,				// リトライ時、結果の返却に元のオブジェクトを使うために必要。今は使用していない

			true								// 常駐。キャッシュに保持されディスクからは破棄される
            );
    }

	/// <summary>
	/// Resets the old page item to basicPageImage before moving, then highlights the new one.
	/// </summary>
	public void ScrollBanner(int toIndex)
	{
		this.SetCurrentBannerImage(this.basicPageImage);
		this.currentIndex = toIndex;
		this.SetCurrentBannerImage(this.currentPageImage);
	} // ScrollBanner ()

    //see: HpGlobalMenuBanner.cs
    public void SetBannerItemData(HpGlobalMenuBannerItem bannerItem)
    {
        // The cell's scroll item index picks the banner, so it has to stay below
        // mbrBanners.Length.
        mbrBanners[bannerItem.thisItem.itemIndex].InitializeBannerItem(bannerItem, cbClickDown, cbClickUp);
    }

	#region ACCESSOR

	public bool IsBannerSwiped()
	{
		return (this.mbrBannerSwiping || this.mbrBannerClicking);
	} // IsBannerSwiped ()

    #endregion

    #endregion
}
