/*
 * Dialog for spending limit-break items on one card. SetInputParam stores the master and user card
 * in statics before the dialog opens. Start finds the condition matching the card's rarity, then
 * sets buttons, texts, icon and labels, and shows the confirm controls only when one step's items
 * are owned. Plus and minus change a pending step count, by tap or by a held press that Update
 * repeats at a rate that speeds up. Confirming calls the API, deducts items locally, refreshes the
 * card detail screen, plays the effect if there is one and opens the result dialog.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogUseLimitBreakItem : MonoBehaviour
{
    /// <summary>
    /// Also seeds mbrHoldTimerTotal when a hold begins, so boost starts 0.8 s after hold events
    /// begin, about 1 s after the press.
    /// </summary>
    private const float c_HOLD_START_SECOND = 0.2f;         // 長押しで回数を変更するまでの時間
    private const float c_HOLD_BOOST_SECOND = 1.0f;         // 長押しで回数の変更動作が加速するまでの時間

    private const float c_HOLD_EVENT_INTERVAL_DEFAULT = 0.1f;       // 長押し中にイベント発火する間隔（秒）：通常時
    /// <summary>
    /// Only one change runs per frame, so at 60 fps the 0.02 s boost interval is passed every
    /// second frame, about 30 changes per second.
    /// </summary>
    private const float c_HOLD_EVENT_INTERVAL_BOOST = 0.02f;        // 長押し中にイベント発火する間隔（秒）：加速時
    
	////////////////////////////////////////////////////////////////
	//        
    // Member Fields
    //

    public HpDialog thisDialog;
    public HpButtonEX plusButton;
    public HpButtonEX minusButton;
    public HpButtonEX cancelButton;
    public HpButtonEX limitBreakButton;
    public HpButtonEX closeButton;
    public Text limitBreakCountText;
    public Text setupLimitBreakText;
    public Text countBeforePossesionItemText;
    public Text countAfterPossesionItemText;
    public Text idolNameText;
    public Text requiredItemText;
    public Text notEnoughtItemText;
    public Image arrowImage;
    public Transform idolIconParent;

    public Transform limitBreakLabel;
    public Transform limitBreakDistLabel;
    public Transform itemPossesionLabel;

    /// <summary>
    /// Set by SetInputParam before Start and cleared in OnDestroy; Start reads both, so both must
    /// be non-null by then.
    /// </summary>
    private static HpUserCard s_UserCard;
    private static HpMasterCard s_MasterCard = null;

    /// <summary>
    /// Rebuilt on every CountLeftLimitBreakItem call, so it always reflects the latest user item
    /// data.
    /// </summary>
    private List<HpUserItem> mbrUserItemList;

    private HpMasterLimitBreakingCondition               mbrSelectedCondition;

    /// <summary>
    /// Pending number of steps for this request; the minus button keeps it at 1 or more, and CanAdd
    /// bounds it above.
    /// </summary>
    private int mbrlimitBreakCount = 1;                               //  初期値

    /// <summary>
    /// Set by the hold handlers, read every frame by CheckButtonHold and cleared when the mouse
    /// button is released.
    /// </summary>
    private bool mbrIsButtonHold;               // ボタンが押され続けている
    private System.Action mbrCbButtonHold;      // ボタンが押された時の処理
    private float mbrHoldTimerTotal;            // ボタン押下開始からの経過時間
    private float mbrHoldEventTimer;            // ボタンが押されてからの経過時間
    /// <summary>
    /// Switches to the boost value during a long hold and goes back to the default on release.
    /// </summary>
    private float mbrHoldEventInterval = c_HOLD_EVENT_INTERVAL_DEFAULT;     // ボタン押し続けに対して処理を行う間隔

    [SerializeField]
    [Header("Label Param")]
    private HpLabel.HpLabelParameter    limitBreakLabelParam;
    [SerializeField]
    private HpLabel.HpLabelParameter    limitBreakDistLabelParam;
    [SerializeField]
    private HpLabel.HpLabelParameter    itemPossesionLabelParam;

    ////////////////////////////////////////////////////////////////
    //        
    // Monobehaviour
    //

    void Start()
    {
        ErrorCheck();

        SetCallback();
        // Must run before ToggleButton, SetText and EnableComponents, which all read
        // mbrSelectedCondition.
        SetCondition();
        ToggleButton();
        SetText();
        SetIdolIcon();

        CreateLabel();

        EnableComponents();
    }

    void Update()
    {
        CheckButtonHold();
    }

    void OnDestroy()
    {
        // Clears the static input, so the next dialog needs fresh values through SetInputParam.
        s_MasterCard = null;
        s_UserCard = null;
    }


    ////////////////////////////////////////////////////////////////
    //        
    // Static Methods
    //

    public static void SetInputParam(
            HpMasterCard masterCard, 
            HpUserCard userCard )
    {
        s_MasterCard = masterCard;
        s_UserCard = userCard;
    }


    ////////////////////////////////////////////////////////////////
    //        
    // Member Methods
    //

    /// <summary>
    /// 毎フレーム呼び出す。ボタン長押しの時間で回数を変更する処理です
    /// </summary>
    private void CheckButtonHold()
    {
        // ボタンを押していない
        if (!mbrIsButtonHold)
        {
            return;
        }

        // ボタン押下後の経過時間を計測
        mbrHoldEventTimer += Time.deltaTime;
        // The total timer drives the switch to boost, and the event timer drives each repeat.
        mbrHoldTimerTotal += Time.deltaTime;

        // ボタン押し続け
        if (Input.GetMouseButton(0))
        {
            // ボタンを押し続けている間隔で回数変更を加速
            if (mbrHoldTimerTotal > c_HOLD_BOOST_SECOND)
            {
                mbrHoldEventInterval = c_HOLD_EVENT_INTERVAL_BOOST;
            }

            // 規定値を超過したら、回数を変更する処理をコール
            if (mbrHoldEventTimer > mbrHoldEventInterval)
            {
                // Resetting to 0 instead of subtracting the interval drops any overshoot.
                mbrHoldEventTimer = 0f;
                mbrCbButtonHold();
            }
        }

        // 指を話す or マウスがオブジェクトの外側で離された(=GUI上で指を離された)
        else if (Input.GetMouseButtonUp(0))
        {
            // mbrHoldTimerTotal is not reset here; the next hold handler seeds it again.
            mbrIsButtonHold = false;
            mbrHoldEventTimer = 0f;
            mbrHoldEventInterval = c_HOLD_EVENT_INTERVAL_DEFAULT;
        }
    }

    /// <summary>
    /// アイコンセットメソッド
    /// </summary>
    private void SetIdolIcon()
    {
        HpFaceIcon faceIcon = HpFaceIcon.LoadFaceIconXS(idolIconParent);
        faceIcon.SetCardData(s_UserCard);
    }
    
    /// <summary>
    /// ラベル生成
    /// </summary>
    private void CreateLabel()
    {
        // ラベル登録
        HpLabel.Create(HpLocalizeManager.GetMessage("limitbreak/count").message,         limitBreakLabelParam);
        HpLabel.Create(HpLocalizeManager.GetMessage("limitbreak/add_limitbreaking").message,      limitBreakDistLabelParam);
        HpLabel.Create(HpLocalizeManager.GetMessage("common/possession_num").message,     itemPossesionLabelParam);
    }

    private void ErrorCheck()
    {}

    /// <summary>
    /// コールバック設置メソッド
    /// </summary>
    private void SetCallback()
    {
        plusButton.OnClickUp(CbPlusButtonClicked);
        // OnHold fires after c_HOLD_START_SECOND. The hold handlers only set the hold flag, seed
        // the total timer and pick the click handler to repeat. CheckButtonHold does the timing.
        plusButton.OnHold(c_HOLD_START_SECOND, CbPlusButtonHold);
        minusButton.OnClickUp(CbMinusButtonClicked);
        minusButton.OnHold(c_HOLD_START_SECOND, CbMinusButtonHold);

        cancelButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });

        limitBreakButton.OnClickUp(() =>
        {
            RequestAPI();
        });

        closeButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });

        thisDialog.OnBackKeyPressed(() =>
        {
            thisDialog.CloseDialog();
        });
    }

    /// <summary>
    /// 条件引き継ぎメソッド
    /// </summary>
    private void SetCondition()
    {
        var selectedRarity = s_MasterCard.rarity;
        var conditions = HpMasterManager.GetMasterData<HpMasterLimitBreakingCondition>();
        // Takes the first condition with the card's rarity; such a condition must exist, since
        // later steps read its itemId and itemCount.
        mbrSelectedCondition = conditions.FirstOrDefault(c => c.Value.rarity == selectedRarity).Value;
    }

    /// <summary>
    /// Returns the owned quantity of itemId, or 0 when the item is absent or its quantity is not
    /// above 0.
    /// </summary>
    private int CountLeftLimitBreakItem(int itemId)
    {
        // 全所持アイテム取得
        mbrUserItemList = HpUserData.GetUserItems().SearchUsableItems();
        // 所持数が1以上のアイテムだけ抽出
        mbrUserItemList = mbrUserItemList.Where(pItem => pItem.GetQuantity() > 0).ToList();

        //  指定アイテムの所持数を返す
        var item = mbrUserItemList.FirstOrDefault(i => i.itemId == itemId);
        int quantity = 0;
        if (item != null)
        {
            quantity = item.GetQuantity();
        }
        return quantity;
    }
    
    /// <summary>
    /// ボタン有効化メソッド
    /// </summary>
    private void ToggleButton()
    {
        //増減ボタンを切り替え
        var canAdd = CanAdd();
        var canReduce = CanReduce();
        
        plusButton.enabled = canAdd;
        plusButton.SwitchToggle(canAdd);

        minusButton.enabled = canReduce;
        minusButton.SwitchToggle(canReduce);
    }

    /// <summary>
    /// 限界突破加算boolメソッド
    /// </summary>
    /// <returns></returns>
    private bool CanAdd()
    {
        // アイテム所持数
        var leftCount = CountLeftLimitBreakItem(mbrSelectedCondition.itemId);
        // 必要アイテム数
        var requiredCount = mbrSelectedCondition.itemCount * mbrlimitBreakCount + mbrSelectedCondition.itemCount;
        // Owned items must cover the pending steps plus one more, and the current count plus the
        // pending steps must stay below the maximum. E.g. with 2 items per step, 1 pending and 4
        // owned, items allow it; with current 3, max 5 and 1 pending, 3+1<5 lets the count reach
        // 2, ending at 5.
        var existUnitCount = leftCount - requiredCount >= 0;

        // 限界突破可能かどうか
        var result = s_UserCard.limitBreakingsCount + mbrlimitBreakCount < s_MasterCard.limitBreakingsMaxCount && existUnitCount;

        return result;
    }

    /// <summary>
    /// 限界突破減算boolメソッド
    /// </summary>
    /// <returns></returns>
    private bool CanReduce()
    {
        // One step is the minimum request.
        return mbrlimitBreakCount > 1;
    }

    /// <summary>
    /// テキスト更新メソッド
    /// </summary>
    private void SetText()
    {
        var message = HpLocalizeManager.GetMessage("limitbreak/idol_limitbreaking").message;
        // Shows the card's current limit-break count against its maximum.
        limitBreakCountText.text = string.Format(message, s_UserCard.limitBreakingsCount.ToString(), s_MasterCard.limitBreakingsMaxCount);

        setupLimitBreakText.text = mbrlimitBreakCount.ToString();
        var itemCount = CountLeftLimitBreakItem(mbrSelectedCondition.itemId);
        countBeforePossesionItemText.text = itemCount.ToString();
        // Stock left after the pending steps, e.g. 10 owned and 2 steps of 3 items shows 4; it can
        // go negative when too few are owned.
        countAfterPossesionItemText.text = (itemCount - mbrlimitBreakCount * mbrSelectedCondition.itemCount).ToString();

        // 規定回数分
        var itemName = HpMasterItems.FindMasterItem(mbrSelectedCondition.itemId).name;
        var multiple = HpLocalizeManager.GetMessage("common/multiple").message;
        // Shows the per-step item cost, not the total for all pending steps.
        requiredItemText.text = itemName + multiple + mbrSelectedCondition.itemCount.ToString();

        // 偶像名
        var masterCard = HpMasterManager.GetMasterDataCard()[s_UserCard.cardId];
        idolNameText.text = masterCard.GetFormattedOneLinedName(s_UserCard.isChanged);
    }

    /// <summary>
    /// Called only from Start, when the pending count is 1. If one step's items are missing, it
    /// hides the confirm and cancel buttons, arrow and after-count and shows the not-enough
    /// message.
    /// </summary>
    private void EnableComponents()
    {
        // アイテム所持数
        var leftCount = CountLeftLimitBreakItem(mbrSelectedCondition.itemId);
        // 必要アイテム数
        var requiredCount = mbrSelectedCondition.itemCount * mbrlimitBreakCount;
        var existUnitCount = leftCount - requiredCount >= 0;

        limitBreakButton.gameObject.SetActive(existUnitCount);
        limitBreakButton.enabled = existUnitCount;
        limitBreakButton.SwitchToggle(existUnitCount);

        cancelButton.gameObject.SetActive(existUnitCount);
        countAfterPossesionItemText.gameObject.SetActive(existUnitCount);
        arrowImage.gameObject.SetActive(existUnitCount);
        notEnoughtItemText.gameObject.SetActive(!existUnitCount);
    }

	/// <summary>
    /// 限界突破叩くAPIメソッド
    /// </summary>
	private void RequestAPI()
	{
        // The back key stays disabled from here until ShowLimitBreakEffect turns it on again.
        HpUIManager.I.InternalSetEnableBackkey(false);
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        var request = new HpRequestUseLimitBreakItem();
        request.userCardId = s_UserCard.id;
        request.additionalLimitBreakingsCount = mbrlimitBreakCount;

        // 限界突破カード情報
        var limitBreakCard = new List<HpLimitBreakCardData>();
        // Records the count before and after, e.g. 2 and 2+3=5 for three pending steps.
        limitBreakCard.Add(new HpLimitBreakCardData(s_UserCard, s_UserCard.limitBreakingsCount, s_UserCard.limitBreakingsCount + mbrlimitBreakCount));

        // On success the deducted item total is pending steps times per-step cost, matching the
        // after-count text.
        HpAPIManager.ReqAPI<HpResponseUseLimitBreakItem>
        (
            HpAPIDef.eAPITYPE.USE_LIMIT_BREAK_ITEM,
            (response) =>
            {
                // アイテム減算
                HpUserData.GetUserItems().ReduceItem(
                    mbrSelectedCondition.itemId,
                    (mbrlimitBreakCount * mbrSelectedCondition.itemCount),
                    true);

				// The detail screen then receives the refreshed card, looked up again by card id.
				HpUserData.GetUserCards().UpdateLimitBreakCount(s_UserCard.cardId, response.user.card);
				  
                // カード情報更新
				HpScreenCardDetail.SetUserCard(HpUserData.GetUserCards().SearchCardFromCardId(response.user.card.cardId));

                ShowLimitBreakEffect(limitBreakCard);

                // Assumes the card detail screen instance exists while this dialog is open.
                HpScreenCardDetail.I.UpdateDialogUi();
                HpScreenCardDetail.I.UpdateCardDetail();

				HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            }, request: request
        );
	}

    private void ShowLimitBreakEffect(List<HpLimitBreakCardData> limitBreakCard)
    {
        //演出が終わった後に呼ぶコールバック
        System.Action cbAfterShowEffect = () =>
        {
            // The back key is enabled again once the effect finishes; without animation it is
            // enabled in the branch below.
            HpUIManager.I.InternalSetEnableBackkey(true);
            ReqLimitBreakDialog(limitBreakCard);
        };

        //限界突破演出
        HpLimitBreakAnimation limitBreakAnimation = HpLimitBreakAnimation.Create(HpUIManager.GetCurrentScreen().transform);
        limitBreakAnimation.AddLimitBreakDatas(limitBreakCard);
        limitBreakAnimation.InitAnimation(false, cbAfterShowEffect);

        //演出が再生される場合はアニメーションを再生
        if (limitBreakAnimation.IsAnimation())
        {
            if (thisDialog != null)
            {
                thisDialog.CloseDialog();
            }

            limitBreakAnimation.Play();
        }
        //演出が再生されない場合はそのままダイアログ呼出
        else
        {
            if (thisDialog != null)
            {
                thisDialog.CloseDialog();
            }

            HpUIManager.I.InternalSetEnableBackkey(true);
            ReqLimitBreakDialog(limitBreakCard);
        }
    }

    private void ReqLimitBreakDialog(List<HpLimitBreakCardData> limitBreakCard)
    {
		List<HpLimitBreakCardData> cardDatas = new List<HpLimitBreakCardData>();
        HpDialogLimitBreakResult.SetInputParameter(limitBreakCard, cardDatas);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIMIT_BREAK_RESULT);
    }

    /// <summary>
    /// プラスボタンのコールバック
    /// </summary>
    private void CbPlusButtonClicked()
    {
        // Held repeats call this too, so the CanAdd check stops a hold at the limit.
        if (CanAdd())
		{
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_005);
			mbrlimitBreakCount++;
			ToggleButton();
			SetText();
		}
	}
    
    /// <summary>
    /// マイナスボタンのコールバック
    /// </summary>
    private void CbMinusButtonClicked()
    {
        if (CanReduce())
		{
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_005);
			// Likewise a held minus stops at 1 through CanReduce.
			mbrlimitBreakCount--;
			ToggleButton();
			SetText();
		}
	}

    /// <summary>
    /// +ボタン押下コールバック
    /// </summary>
    private void CbPlusButtonHold()
    {
        // 長押しタイマーリセット
        mbrHoldTimerTotal = c_HOLD_START_SECOND;

        // 長押し(via .ButtonHold())による影響を反映開始
        mbrIsButtonHold = true;

        // ボタン押し続け時の処理
        mbrCbButtonHold = CbPlusButtonClicked;

    }

    /// <summary>
    /// -ボタン押下コールバック
    /// </summary>
    private void CbMinusButtonHold()
    {
        // 長押しタイマーリセット
        mbrHoldTimerTotal = c_HOLD_START_SECOND;

        // 長押し(via .ButtonHold())による影響を反映開始
        mbrIsButtonHold = true;

        // ボタン押し続け時の処理
        mbrCbButtonHold = CbMinusButtonClicked;
    }
}
