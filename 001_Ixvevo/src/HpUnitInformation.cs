/*
 * Shows a swipeable deck panel with per-unit totals. An input parameter object carries the decks,
 * the status type, the edit callback and display flags, and CreateInstance builds the view and
 * runs the first construction. Tab buttons, next/prev buttons and horizontal swipes all end in
 * ChangeCurrentDeck. It refuses while the list is tweening or a dialog is open; otherwise it
 * updates mbrCurrentIndex, redraws the totals and scrolls the list. UpdateDeckData swaps in new
 * decks and rebuilds from index 0 toward the requested start deck.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 渡しデータ
/// </summary>
public class HpUnitInformationInputParam
{
    public HpUserDeck[] pDecks;                // デッキ配列
    public HpDef.eCARD_STATUS eCardStatusType; // パラメータステータスタイプ
    public Action cbOnEditButtonClicked;       // 編集ボタン押下時のコールバック
    /// <summary>
    /// Added once to the sum of the character fan counts of the current deck's cards.
    /// </summary>
    public int sAdditionalFanCount;            // 人数に芳香させるファンの加算値
    /// <summary>
    /// Defaults to 0. ConstructUI moves the view to this index.
    /// </summary>
    public int sInitialDeckIndex;              // 最初に表示するデッキのindex
    public bool bDoShowCondition;              // コ○ドを表示するかどうか
    public bool bDoShowPerformance = true;     // パフォーマンスを表示するかどうか
    public bool bDoShowUnitStatus  = true;     // ユニットステータスを表示するかどうか

	public HpUnitInformationInputParam(HpUserDeck[] pDecks, HpDef.eCARD_STATUS eCardStatusType, Action cbOnEditButtonClicked)
	{
		this.pDecks = pDecks;
		this.eCardStatusType = eCardStatusType;
		this.cbOnEditButtonClicked = cbOnEditButtonClicked;
	}

    // 入力値が正しいかを調査する
    public bool IsValid()
    {
        // Requires exactly five decks and an edit callback. No other field is checked.
        if (this.pDecks == null || this.pDecks.Length != 5) {
            return false;
        }
        if (this.cbOnEditButtonClicked == null) {
            return false;
        }
        return true;
    }
}

/// <summary>
/// ユニット情報View
/// </summary>
public class HpUnitInformation : MonoBehaviour
{
	/// <summary>
	/// Constants.
	/// </summary>
	private const string c_PREFAB_PATH = "Prefab/HpUnitInformation";


	[SerializeField]
    private HpButtonEX[] buttonsTab;       // タブ押下オブジェクト組
	[SerializeField]
    private HpButtonEX buttonNextUnit;
	[SerializeField]
    private HpButtonEX buttonPrevUnit;
    [SerializeField]
    private HpButtonEX buttonPerformance;
	[SerializeField]
    private HpButtonEX buttonDeckEdit;

	[SerializeField]
    private HpInertList inertList;

	// textの表示
	[SerializeField]
    private Text textCurrentUnitName;

	[SerializeField]
    private Text textTotal;
	[SerializeField]
    private Text textVocal;
	[SerializeField]
    private Text textDance;
	[SerializeField]
    private Text textVisual;
	[SerializeField]
    private Text textFan;

    HpUnitInformationInputParam mbrInputParam; // 入力パラメータ
    int mbrCurrentIndex; // 現在表示しているデッキの番号
	/// <summary>
	/// Minimum magnitude of the horizontal swipe vector, in the units GetMouseSwipeVector returns,
	/// before a swipe changes deck.
	/// </summary>
	[SerializeField]
    private float swipeDistance = 1.0f;
    /// <summary>
    /// Set on mouse down when the press starts inside the list's scrollable area, and cleared on
    /// release. Swipes count only while this is true.
    /// </summary>
    private bool mbrIsMouseInScrollableArea = false;

    private bool mbrDoCheckSwipe = true;

    /// <summary>
    /// Callbacks are registered here, after CreateInstance has already run Initialize.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < this.buttonsTab.Length; i++)
        {
            // index copies i so each lambda keeps its own tab number instead of the loop's final
            // value.
            var index = i;
            this.buttonsTab[index].OnClickUp(
                () => { this.cbOnTabButtonClicked(index); }
            );
        }
        this.buttonNextUnit.OnClickUp(
            () => { this.cbOnScrollButtonClicked(true); }
        );
        this.buttonPrevUnit.OnClickUp(
            () => { this.cbOnScrollButtonClicked(false); }
        );
        this.buttonDeckEdit.OnClickUp(this.cbOnDeckEditButtonClicked);
        this.buttonPerformance.OnClickUp(this.cbOnPerformanceButtonClicked);
    }

    void Update()
    {
        // スワイプのチェック
        if (this.mbrDoCheckSwipe) {
            this.ProcessSwipe();
        }
    }

    /*
     *  UnitInformationView生成
     */
	public static HpUnitInformation CreateInstance(Transform pParent, HpUnitInformationInputParam pParam)
	{
		GameObject objResource = Resources.Load<GameObject>(HpUnitInformation.c_PREFAB_PATH);

		GameObject pObjectInst = GameObject.Instantiate(objResource);

		HpUnitInformation pViewInst = pObjectInst.GetComponent<HpUnitInformation>();

        // 親を設定
		pObjectInst.transform.SetParent(pParent, false);

        // 初期化
        pViewInst.Initialize(pParam);
        return pViewInst;
	}

    // deck情報が更新された時
    public void UpdateDeckData(HpUserDeck[] pDecks, int sInitialDeckIndex = -1) {
        // Reset to 0 before ConstructUI, so the rebuild moves from deck 0 toward
        // sInitialDeckIndex. An out-of-range index keeps the previous start index.
        this.mbrCurrentIndex = 0;
        this.mbrInputParam.pDecks = pDecks;
        if (0 <= sInitialDeckIndex && sInitialDeckIndex < pDecks.Length) {
            this.mbrInputParam.sInitialDeckIndex = sInitialDeckIndex;
        }
        this.ConstructUI();
    }

    public void SetDoCheckSwipe(bool value) {
        this.mbrDoCheckSwipe = value;
    }

    /*
     *  デッキ情報
     */
    public HpUserDeck GetUserDeck(int index) {
        return this.mbrInputParam.pDecks[index];
    }
    public HpUserDeck GetCurrentUserDeck() {
        return this.GetUserDeck(this.mbrCurrentIndex);
    }
    public int GetCurrentDeckIndex() {
        return this.mbrCurrentIndex;
    }

    /*
     *  InputParam取得
     */
    public HpUnitInformationInputParam GetInputParam() {
        return this.mbrInputParam;
    }

	/*
	 *  更新処理
	 */
    private void cbOnTabButtonClicked(int sIndex) {
        this.ChangeCurrentDeck(sIndex);
    }
    private void cbOnScrollButtonClicked(bool bIsLeftScroll) {
        int scrollDirection = bIsLeftScroll ? 1 : -1;
        // Adding Length keeps the sum non-negative before the modulo. With five tabs, previous
        // from 0 gives (5+0-1)%5 = 4, and next from 4 gives (5+4+1)%5 = 0. The wrap uses the tab
        // count, so tabs and decks are expected to match in number.
        int nextIndex = (this.buttonsTab.Length + this.mbrCurrentIndex + scrollDirection) % this.buttonsTab.Length;
        this.ChangeCurrentDeck(nextIndex, bIsLeftScroll);
    }
    private void cbOnDeckEditButtonClicked() {
        this.mbrInputParam.cbOnEditButtonClicked();
    }
    // パフォーマンス詳細を表示
    private void cbOnPerformanceButtonClicked() {
        // 選択状態デッキのソートデータ確認
		HpUserDeck cStandardDeck = this.GetCurrentUserDeck();

        // パフォーマンスリストを開く
        HpDialogPerformanceList.SetDeckDara(cStandardDeck);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST);
    }

	/*
	 *  内部処理
	 */
    private void Initialize(HpUnitInformationInputParam pParam)
    {
        this.mbrInputParam = pParam;

        // UI構築
        this.ConstructUI();
    }
    private void ConstructUI() {
        // 描画要素追加
        this.inertList.itemNum = this.mbrInputParam.pDecks.Length;
        this.inertList.Create();

        // パフォーマンス
        this.buttonPerformance.gameObject.SetActive(this.mbrInputParam.bDoShowPerformance);

        // Three cases. Already at the start index: just redraw. List tweening or dialog open: jump
        // straight to the index, bypassing ChangeCurrentDeck's rejection. Otherwise: animate
        // through ChangeCurrentDeck.
        if (this.mbrCurrentIndex == this.mbrInputParam.sInitialDeckIndex) {
            this.UpdateDeckInformationUI();
        } else if (!this.IsUpdatable()) {
            // 動いている最中でも初期indexへ直接切り替える
            bool bDoLeftScroll = this.mbrInputParam.sInitialDeckIndex > this.mbrCurrentIndex;
            this.mbrCurrentIndex = this.mbrInputParam.sInitialDeckIndex;
            this.UpdateDeckInformationUI();
            this.inertList.GoToIndex(bDoLeftScroll, this.mbrCurrentIndex);
        } else {
            // 視点変更
            this.ChangeCurrentDeck(this.mbrInputParam.sInitialDeckIndex);
        }
    }
    /// <summary>
    /// A direction passed in by the scroll buttons wins, so wrapping from 4 to 0 still scrolls
    /// left. Without one, moving to a higher index scrolls left.
    /// </summary>
    private void ChangeCurrentDeck(int sDeckIndex, bool? pDoLeftScroll = null)
    {
        // 動いている最中ならreject
        if (!this.IsUpdatable()) {
            return;
        }
        // 同じ番号ならreject
        if (this.mbrCurrentIndex == sDeckIndex) {
            return;
        }

        // スクロール方向
        bool bDoLeftScroll = false;

        // スクロール方向を決めておく
        if (pDoLeftScroll != null) {
            bDoLeftScroll = pDoLeftScroll.Value;
        } else {
            bDoLeftScroll = sDeckIndex > this.mbrCurrentIndex;
        }

        // 現在表示しているデッキのindex更新
        this.mbrCurrentIndex = sDeckIndex;

        this.UpdateDeckInformationUI();
        this.inertList.GoToIndex(bDoLeftScroll, sDeckIndex);
    }

    // Unit情報UI更新 ここ以降引数は現在のデッキ
    private void UpdateDeckInformationUI()
    {
        HpUserDeck[] decks = this.mbrInputParam.pDecks;
        HpUserDeck crntDeck = decks[this.mbrCurrentIndex];
        HpUserCard[] crntCards = crntDeck.GetCards();

        // タブ押下状態の更新
        for (int i = 0; i < this.buttonsTab.Length; i++) {
            // All tabs are cleared first so that exactly one stays toggled on.
            this.buttonsTab[i].SwitchToggle(false);
        }
        this.buttonsTab[this.mbrCurrentIndex].SwitchToggle(true);

        // ユニット名
        this.textCurrentUnitName.text = crntDeck.name;


        if (this.mbrInputParam.bDoShowUnitStatus) {
            int vocal = 0;
            int dance = 0;
            int visual = 0;
            // Starts from the extra fan count; the loop then adds each card's character fan count.
            int totalFan = this.mbrInputParam.sAdditionalFanCount;

            // デッキのカードが示す値を算出
            for (int i = 0; i < crntCards.Length; i++) {
                HpUserCard crntCard = crntCards[i];

                // 各パラメータ値を取得し判別
                int nVocal = 0;
                int nDance = 0;
                int nVisual = 0;
                crntCard.GetParam(out nVocal, out nDance, out nVisual, this.mbrInputParam.eCardStatusType);

                vocal += nVocal;
                dance += nDance;
                visual += nVisual;
                totalFan += crntCard.GetUserCharacter().fansCount;
            }

            // ユニット情報の表示
            this.textVocal.text   = vocal.ToString();
            this.textDance.text   = dance.ToString();
            this.textVisual.text  = visual.ToString();
            // Total is the sum of the three parameters, e.g. 300 + 250 + 150 = 700.
            this.textTotal.text   = (vocal + dance + visual).ToString();
            this.textFan.text     = totalFan.ToString();
        } else {
            // ユニット情報の表示
            this.textVocal.text   = "-";
            this.textDance.text   = "-";
            this.textVisual.text  = "-";
            this.textTotal.text   = "-";
            this.textFan.text     = "-";
        }
    }

    // 可変処理 ここ以下はいじっちゃらめぇ
    private bool IsUpdatable()
    {
        // False while the list tween runs or any dialog is on screen. It is used both to reject
        // deck changes and to choose the jump path in ConstructUI.
        return !this.inertList.IsTweening() && !HpUIManager.IsDialogExistOnScreen();
    }

    /// <summary>
    /// スワイプのチェック処理
    /// </summary>
    private void ProcessSwipe()
    {
        // Swipes are ignored entirely while a dialog is open.
        if (HpUIManager.IsDialogExistOnScreen()) {
            return;
        }
		Vector3 mouseSwipeVector = HpUIManager.GetMouseSwipeVector();

		// This runs before the mouse down/up check below, so a swipe is judged against the area
		// recorded at an earlier press. While the vector stays over the threshold, a scroll is
		// requested each frame, but ChangeCurrentDeck rejects them while the list tween is
		// running.
		if (Mathf.Abs(mouseSwipeVector.x) >= this.swipeDistance) {
            // デッキの変更処理
            if (!this.mbrIsMouseInScrollableArea) {
                return;
            }

			if (mouseSwipeVector.x > 0) {
                // 指の動きは左なので右スライド処理へ
				this.cbOnScrollButtonClicked(false);
            } else {
                // 指の動きは右なので左スライド処理へ
				this.cbOnScrollButtonClicked(true);
            }
        }

		// Where the press starts is tested against the main canvas, and releasing the button
		// clears the flag.
		if (Input.GetMouseButtonDown(0)) {
            Canvas pMainCanvas = HpUIManager.GetMainCanvas();
            this.mbrIsMouseInScrollableArea = this.inertList.IsMouseInsideScrollableArea(pMainCanvas);
        } else if (Input.GetMouseButtonUp(0)) {
            this.mbrIsMouseInScrollableArea = false;
        }
    }
}
