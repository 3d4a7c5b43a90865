/*
 * Drives the result screen for a party live within a cycle event. It shows the center idol's
 * standing sprite and a clear-rank badge, then animates the appeal-time and LP-boost percentages,
 * the basic and bonus points, the event point total, and a countdown to the next reward. Update
 * runs an eSTATE state machine that starts only when the switch-in callback sets RANK. Each
 * counting state feeds the shared mbrCountUpTime timer to CountToText and resets it to zero when
 * it moves on. When the countdown reaches a reward threshold, a song, card or item dialog opens;
 * its close callback loads the following reward and resumes the countdown from where it stopped.
 * The OK button skips the count-ups, fast-forwards the countdown, or, once activated, switches
 * screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class HpScreenRhythmResultParty : MonoBehaviour {
	/// <summary>
	/// Shown in the percentage fields while they are zero or not yet counted.
	/// </summary>
	private const string c_INIT_VAL_CHAR = "-";
	private const string c_INIT_VAL_NUM = "0";

	public HpSwitchListItem switchListItem;
	public Image centerIdolImage;
	public Image centerIdolShadowImage;
	public Text appealTimeText;
	public Text lpBoostText;
	public Text pointText;
	public Text totalPointText;
	public Text nextRewardPointText;
	public RectTransform nextRewardTransform;
	public GameObject unknownThumbnail;
	public HpButtonEX okButton;
	public Animation touchEffect;
	public GameObject clearRankParent;
	public List<GameObject> clearRanks;

	/// <summary>
	/// Durations and the delays below are seconds compared against mbrCountUpTime in CountToText; a
	/// zero duration makes the phase finish as soon as its delay has passed.
	/// </summary>
	public float appealTimeCountUpDuration = 0f;
	public float lpBoostCountUpDuration = 0f;
	public float pointCountUpDuration = 0f;
	public float bonusCountUpDuration = 0f;
	public float totalPointCountUpDuration = 0f;
	public float nextRewardPointCountDownDuration = 0f;

	public float appealTimeCountUpDelay = 0f;
	public float lpBoostCountUpDelay = 0f;
	public float pointCountUpDelay = 0f;
	public float bonusCountUpDelay = 0f;
	public float totalPointCountUpDelay = 0f;
	public float nextRewardPointCountDownDelay = 0f;

	// イベント区間リザルトで使用
	private int mbrBeforePoint = -1;
	/// <summary>
	/// -1 means not computed yet; the Get*Point methods fill these lazily on first use and return
	/// the cached value afterwards.
	/// </summary>
	private int mbrAfterPoint = -1;
	private int mbrPointDiff = -1;
	private int mbrBasicPoint = -1;
	private int mbrBonusPoint = -1;

	/// <summary>
	/// requiringPoint here is an absolute event total, not the remaining amount, because
	/// GetNextRewardSet adds the base point to it.
	/// </summary>
	private HpEventNextRewardSet mbrNextRewardSet = null;
	private HpItemThumbnail mbrItemThumbnail = null;
	/// <summary>
	/// Index into the response's iteratingPointRewards, advanced once per iterating reward reached.
	/// </summary>
	private int mbrReceiveIteratingCount = 0;
	/// <summary>
	/// -1 until the first countdown pass finishes; it then holds the last counted total so the
	/// countdown resumes there after a reward dialog.
	/// </summary>
	private int mbrNextRewardCount = -1;

	/// <summary>
	/// Update does nothing in WAIT_SWITCH, so no animation starts until CbOnSwitchInEnd runs.
	/// </summary>
	private eSTATE mbrCurrentState = eSTATE.WAIT_SWITCH;
	/// <summary>
	/// Shared by every counting state, so each one must zero it before handing over to the next.
	/// </summary>
	private float mbrCountUpTime = 0f;

	private HpResponseLiveEnding mbrLiveEnding;
	private HpRhythmResultLiveParams mbrLiveParams;
	private HpCycleEventData mbrCycleEventData;

	// Use this for initialization
	// 画面開く
	void Start() {
		CheckError();

		// These sources must be read before GetNextRewardSet and GetBeforePoint, which both read
		// mbrCycleEventData.
		mbrLiveEnding = HpScreenRhythmResultGroup.I.GetResponseLiveEnding();
		mbrLiveParams = HpScreenRhythmResultGroup.I.GetLiveParams();
		mbrCycleEventData = HpEventContainer.I.GetInSessionEvent() as HpCycleEventData;
		// Uses the pre-live total, so the first reward shown is the one the player had not yet
		// reached before this live.
		mbrNextRewardSet = GetNextRewardSet(this.GetBeforePoint());

		// センターアイドル初期化
		this.centerIdolImage.enabled = false;
		this.centerIdolShadowImage.enabled = false;
		HpMasterCardCostume costume = HpDef.GetCardCostumeFromUserCard(this.mbrLiveParams.deck.GetCenterCard());

		// Both images get the same costume offset, added to their existing positions, so the
		// shadow stays aligned with the idol.
		this.centerIdolImage.transform.localPosition += new Vector3(costume.resultPositionRight, costume.resultPositionTop);
		this.centerIdolShadowImage.transform.localPosition += new Vector3(costume.resultPositionRight, costume.resultPositionTop);

		// The images stay disabled until the sprite arrives through this callback; the null checks
		// cover images that no longer exist by then.
		costume.GetSpriteStanding((Sprite sprite) => {
			if (this.centerIdolImage != null) {
				this.centerIdolImage.sprite = sprite;
				this.centerIdolImage.SetNativeSize();
				this.centerIdolImage.enabled = true;
			}
			if (this.centerIdolShadowImage != null) {
				this.centerIdolShadowImage.sprite = sprite;
				this.centerIdolShadowImage.SetNativeSize();
				this.centerIdolShadowImage.enabled = true;
			}
		});

		// InitScoreText reads mbrNextRewardSet, so it has to run after it is assigned above.
		InitScoreText();
		SetNextRewardThumbnail(mbrNextRewardSet);

		this.switchListItem.OnSwitchInEnd = this.CbOnSwitchInEnd;

		this.okButton.OnClickUp(this.CbOnClickedOKButton);

		// totalRank indexes clearRanks directly; rank 0 or a rank past the list end shows no
		// badge. The badge becomes visible in ProcessRank, when its parent is activated.
		if (mbrLiveEnding.partyLiveResult.totalRank != 0 && mbrLiveEnding.partyLiveResult.totalRank < clearRanks.Count) {
			GameObject clearRank = GameObject.Instantiate<GameObject>(clearRanks[mbrLiveEnding.partyLiveResult.totalRank]);
			clearRank.transform.SetParent(clearRankParent.transform, false);
		}
	}

	// Update is called once per frame
	void Update() {
		// WAIT_SWITCH, WAIT_USER_INPUT and OK_ACTIVATED have no case here; they change only
		// through callbacks.
		switch (this.mbrCurrentState) {
			case eSTATE.RANK: ProcessRank(); break;
			case eSTATE.COUNT_UP_APPEAL_TIME: ProcessCountUpAppealTime(); break;
			case eSTATE.COUNT_UP_LP_BOOST: ProcessCountUpLpBonus(); break;
			case eSTATE.COUNT_UP_POINT: ProcessCountUpPoint(); break;
			case eSTATE.COUNT_UP_BONUS: ProcessCountUpBonus(); break;
			case eSTATE.COUNT_UP_TOTAL: ProcessCountUpTotal(); break;
			case eSTATE.COUNT_DOWN_NEXT_REWARD: ProcessCountDownReward(); break;
			case eSTATE.ARRIVE_REWARD_POINT: ProcessArriveRewardPoint(); break;
			case eSTATE.ACTIVATE_OK: ProcessActivateOK(); break;
		}
	}


	// =========================================================函数
	private void CbOnSwitchInEnd() {
		this.mbrCurrentState = eSTATE.RANK;
	}

	private void CbOnClosedRewardDialog() {
		// Passing the threshold just reached finds the reward after it; the countdown then
		// continues from mbrNextRewardCount.
		mbrNextRewardSet = GetNextRewardSet(mbrNextRewardSet.requiringPoint);
		SetNextRewardThumbnail(mbrNextRewardSet);

		mbrCurrentState = eSTATE.COUNT_DOWN_NEXT_REWARD;
	}

	private void CbOnClickedOKButton() {
		// Taps in any state not listed, such as while a reward dialog is open, are ignored.
		switch (this.mbrCurrentState) {
		case eSTATE.COUNT_UP_APPEAL_TIME: case eSTATE.COUNT_UP_LP_BOOST: case eSTATE.COUNT_UP_POINT:
		case eSTATE.COUNT_UP_BONUS: case eSTATE.COUNT_UP_TOTAL:
			SkipCountUpPoint();
			break;

		case eSTATE.COUNT_DOWN_NEXT_REWARD:
			SkipCountDownReward();
			break;

		case eSTATE.OK_ACTIVATED:
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_004);
			switchListItem.SwitchScreen(4);
			break;

		default:
			break;
		}
	}

	//===================================================================================
	// エラーチェック
	//===================================================================================
	private void CheckError() {
	}


	//===================================================================================
	// 初期化
	//===================================================================================
	private void InitScoreText() {
		appealTimeText.text = c_INIT_VAL_CHAR;
		lpBoostText.text = c_INIT_VAL_CHAR;
		pointText.text = c_INIT_VAL_NUM;
		totalPointText.text = GetBeforePoint().ToString();
		// Remaining points before the live, e.g. a total of 1200 with the next reward at 1500
		// shows 300.
		nextRewardPointText.text = (mbrNextRewardSet.requiringPoint - GetBeforePoint()).ToString();
	}


	//===================================================================================
	// 報酬表示設定
	//===================================================================================
	private void SetNextRewardThumbnail(HpEventNextRewardSet pNextRewardSet) {
		// Removes the previous thumbnail so only the current reward's thumbnail is shown.
		if (this.mbrItemThumbnail != null) {
			UnityEngine.GameObject.Destroy(this.mbrItemThumbnail.gameObject);
		}

		// Only point rewards have a known item to show; other reward types display the generic
		// placeholder object instead.
		if (pNextRewardSet.rewardType == HpDef.eREWARD_TYPE.POINT_REWARD) {
			this.mbrItemThumbnail = HpItemThumbnail.Load(this.nextRewardTransform, pNextRewardSet.itemId, pNextRewardSet.itemType, null);
		} else {
			unknownThumbnail.SetActive(true);
		}
	}


	//===================================================================================
	// カウント処理
	//===================================================================================

	// 数値カウントアップ(表示用文字列も設定します)
	// true=カウント終了、false=カウント中
	private bool CountToText(ref int sNowCount, int sEndCount, float fCountUpDuration, float fDelay = 0f) {
		// The timer accumulates across frames. Callers pass a fresh start value every frame, so
		// the result is start + ceil((end - start) * progress) and not a step from the last frame.
		this.mbrCountUpTime += Time.deltaTime;
		// Example: start 0, end 30, duration 1s, delay 0.5s. At 0.75s the value is 0 + ceil(30 *
		// 0.25) = 8; at 1.5s it snaps to 30 and returns true. A zero duration is caught here
		// before the division below.
		if (this.mbrCountUpTime >= fDelay + fCountUpDuration) {
			// カウント終了
			sNowCount = sEndCount;
			return true;
		} else if (this.mbrCountUpTime >= fDelay) {
			// カウント中
			sNowCount = sNowCount + Mathf.CeilToInt((float)(sEndCount - sNowCount) * (this.mbrCountUpTime - fDelay) / fCountUpDuration);
			return false;

		} else {
			// カウント開始前
			return false;
		}
	}


	//===================================================================================
	// 各ポイント判定用メソッド
	//
	// ※UserからくるAPの各値は、ライブ合計なので使用しない
	//===================================================================================
	private int GetBeforePoint() {
		// The total before the live comes from the event data held on the client, while
		// GetAfterPoint uses the total in the live-ending response.
		if (this.mbrBeforePoint < 0) {
			mbrBeforePoint = mbrCycleEventData.GetDetail().cycle.totalPoint;
		}
		return this.mbrBeforePoint;
	}

	private int GetAfterPoint() {
		if (this.mbrAfterPoint < 0) {
			mbrAfterPoint = mbrLiveEnding.user.cycle.totalPoint;
		}
		return this.mbrAfterPoint;
	}

	private int GetPointDiff() {
		if (this.mbrPointDiff < 0) {
			mbrPointDiff = GetAfterPoint() - GetBeforePoint();
		}
		return this.mbrPointDiff;
	}

	private int GetBasicPoint() {
		if (this.mbrBasicPoint < 0) {
			// Splits the gain by the combined multiplier 1 + appeal% + LP%. Example: a gain of 150
			// with 20% and 30% gives 150 / 1.5 = 100 basic and 50 bonus. The ceiling rounds basic
			// up, so the bonus absorbs any rounding.
			mbrBasicPoint = Mathf.CeilToInt((float)GetPointDiff() / (1f + (float)mbrLiveEnding.partyLiveResult.appealTimeAdditionalPercent / 100f + (float)mbrLiveEnding.partyLiveResult.lpBoostAdditionalPercent / 100f));
		}
		return this.mbrBasicPoint;
	}

	private int GetBonusPoint() {
		if (this.mbrBonusPoint < 0) {
			mbrBonusPoint = GetPointDiff() - GetBasicPoint();
		}
		return this.mbrBonusPoint;
	}

	private HpEventNextRewardSet GetNextRewardSet(int sPoint)
	{
		// FindNextReward gives the points still needed from sPoint; the next line turns that into
		// an absolute threshold, e.g. 1200 + 300 = 1500.
		HpEventNextRewardSet rewardSet = mbrCycleEventData.FindNextReward(sPoint);
		rewardSet.requiringPoint += sPoint;

		// For repeating rewards, the threshold starts at the highest fixed cycle threshold and
		// steps by iteratingPoint until it passes sPoint. For example, with a max of 5000, a step
		// of 1000 and sPoint 6200, the threshold is 7000. Max requires at least one cycle point
		// row for this cycle.
		if (rewardSet.rewardType == HpDef.eREWARD_TYPE.ITERATING_REWARD) {
			// マスタ参照用に獲得済の報酬インデックスを取得
			// マスタ参照して、次の参照用位置（ポイント）を取得
			HpMasterCycleIteratingPoints objCurrentIteratingPoint =
				HpMasterManager.GetMasterData<HpMasterCycleIteratingPoints>().Values.FirstOrDefault(iteratingPoint => iteratingPoint.cycleId == mbrCycleEventData.GetId());

			if (objCurrentIteratingPoint != null) {
				int requiringPoint =
					HpMasterManager.GetMasterData<HpMasterCyclePoints>().Values.Where(cyclePoint => cyclePoint.cycleId == mbrCycleEventData.GetId()).Max(arg => arg.requiringPoint);

				while (requiringPoint <= sPoint) {
					requiringPoint += objCurrentIteratingPoint.iteratingPoint;
				}

				rewardSet.requiringPoint = requiringPoint;
			}
		}
		return rewardSet;
	}
		

	//===================================================================================
	// State処理
	//===================================================================================
	// 順位表示
	private void ProcessRank() {
		// Shows the badge created in Start, then moves straight on to counting.
		clearRankParent.SetActive(true);
		this.mbrCurrentState = eSTATE.COUNT_UP_APPEAL_TIME;
	}

	// アピールタイム加算表示(%)
	private void ProcessCountUpAppealTime() {
		// A zero or negative percent skips this phase and leaves the "-" shown by InitScoreText.
		if (mbrLiveEnding.partyLiveResult.appealTimeAdditionalPercent > 0) {
			int nType = 0;
			if (this.CountToText(ref nType, mbrLiveEnding.partyLiveResult.appealTimeAdditionalPercent,
				this.appealTimeCountUpDuration, this.appealTimeCountUpDelay)) {
				this.mbrCountUpTime = 0f;
				this.mbrCurrentState = eSTATE.COUNT_UP_LP_BOOST;
			}
			// Early frames, when the value has not yet risen above 0, keep "-" instead of showing
			// "0%".
			if (nType == 0) {
				appealTimeText.text = c_INIT_VAL_CHAR;
			} else {
				appealTimeText.text = string.Format(HpLocalizeManager.GetMessage("common/percentage").message, nType);
			}
		} else {
			this.mbrCurrentState = eSTATE.COUNT_UP_LP_BOOST;
		}
	}

	// LPボーナス加算表示(%)
	private void ProcessCountUpLpBonus() {
		if (mbrLiveEnding.partyLiveResult.lpBoostAdditionalPercent > 0) {
			int nType = 0;
			if (this.CountToText(ref nType, mbrLiveEnding.partyLiveResult.lpBoostAdditionalPercent,
				this.lpBoostCountUpDuration, this.lpBoostCountUpDelay)) {
				this.mbrCountUpTime = 0f;
				this.mbrCurrentState = eSTATE.COUNT_UP_POINT;
			}
			// Unlike the appeal-time field, this one shows a formatted 0 during the delay.
			lpBoostText.text = String.Format(HpLocalizeManager.GetMessage("common/percentage").message, nType);
		} else {
			this.mbrCurrentState = eSTATE.COUNT_UP_POINT;
		}
	}

	// 基本ポイント表示
	private void ProcessCountUpPoint() {
		// Counts from 0 up to the basic point only; the bonus is added in the next state.
		int nPoint = 0;
		if (this.CountToText(ref nPoint, this.GetBasicPoint(),
			this.pointCountUpDuration, this.pointCountUpDelay)) {
			this.mbrCountUpTime = 0f;
			this.mbrCurrentState = eSTATE.COUNT_UP_BONUS;
		}
		pointText.text = nPoint.ToString();
	}

	// ボーナスポイント表示
	private void ProcessCountUpBonus() {
		// Starts at the basic point and counts to the full gain in the same text field, so the
		// number keeps rising from where the previous state left it.
		int nPoint = this.GetBasicPoint();
		if (this.CountToText(ref nPoint, this.GetPointDiff(),
			this.bonusCountUpDuration, this.bonusCountUpDelay)) {
			this.mbrCountUpTime = 0f;
			this.mbrCurrentState = eSTATE.COUNT_UP_TOTAL;
		}
		pointText.text = nPoint.ToString();
	}

	// 累計加算表示
	private void ProcessCountUpTotal() {
		// Counts the event total from the pre-live value to the post-live value.
		int nPoint = this.GetBeforePoint();
		if (this.CountToText(ref nPoint, this.GetAfterPoint(),
			this.totalPointCountUpDuration, this.totalPointCountUpDelay)) {
			this.mbrCountUpTime = 0f;
			this.mbrCurrentState = eSTATE.COUNT_DOWN_NEXT_REWARD;
		}
		totalPointText.text = nPoint.ToString();
	}

	// 次報酬ポイントカウントダウン(現在の回の累計ポイントが100%になるまで)
	private void ProcessCountDownReward() {
		// 前回カウントポイントから処理再開
		int nPoint = mbrNextRewardCount != -1 ? mbrNextRewardCount : GetBeforePoint();
		// The target is capped at the lower of the threshold and the post-live total. Example:
		// before 1200, after 1800, threshold 1500: the count goes 1200 to 1500 and the text goes
		// 300 to 0, then a reward is reached. The next threshold of 2000 then counts 1500 to 1800
		// and ends showing 200.
		if (this.CountToText(ref nPoint, Mathf.Min(mbrNextRewardSet.requiringPoint, GetAfterPoint()),
			this.nextRewardPointCountDownDuration, this.nextRewardPointCountDownDelay)) {
			mbrNextRewardCount = nPoint;
			this.mbrCountUpTime = 0f;
			// A threshold at or below the post-live total means a reward was earned in this live;
			// otherwise the animation is done.
			if (mbrNextRewardSet.requiringPoint <= GetAfterPoint()) {
				// 次報酬到達
				this.mbrCurrentState = eSTATE.ARRIVE_REWARD_POINT;
			} else {
				this.mbrCurrentState = eSTATE.ACTIVATE_OK;
			}
		}
		// 項目に表示
		int toNextReward = mbrNextRewardSet.requiringPoint - nPoint;
		nextRewardPointText.text = toNextReward.ToString();
	}

	// 次報酬到達(✕ボタン押下可)
	private void ProcessArriveRewardPoint() {
		// The details of an iterating reward come from the response list, used in order, one entry
		// per threshold reached.
		if (mbrNextRewardSet.rewardType == HpDef.eREWARD_TYPE.ITERATING_REWARD &&
			mbrReceiveIteratingCount < mbrLiveEnding.user.cycle.iteratingPointRewards.Count) {
			HpResponseEventIteratingPointReward objResponseIteratingReward = mbrLiveEnding.user.cycle.iteratingPointRewards[mbrReceiveIteratingCount];

			HpEventNextRewardSet iteratingReward = mbrCycleEventData.FindIteratingPointReward(
				objResponseIteratingReward.pointId,
				objResponseIteratingReward.rewardId
			);
			mbrNextRewardSet.itemId = iteratingReward.itemId;
			mbrNextRewardSet.itemType = iteratingReward.itemType;
			mbrNextRewardSet.quantity = iteratingReward.quantity;

			mbrReceiveIteratingCount++;
		}

		// Every branch passes CbOnClosedRewardDialog, which restarts the countdown when the
		// presentation closes.
		switch (HpDef.SearchItemMajorTypeEnum(mbrNextRewardSet.itemType)) {
		case HpDef.eMAJOR_ITEM.SONG:
			// 楽曲演出
			HpDialogReleaseSong.SetInputParam(mbrNextRewardSet.itemId, CbOnClosedRewardDialog);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_SONG);
			break;
		case HpDef.eMAJOR_ITEM.CARD:
			/** アイドルスカウト演出 */
			HpRewardIdolScout.Load(this.transform, mbrNextRewardSet.itemId, CbOnClosedRewardDialog);
			break;
		default:
			// 獲得報酬ダイアログ
			HpDialogRewardSingle.SetInputParam(mbrNextRewardSet.itemId, mbrNextRewardSet.itemType, mbrNextRewardSet.quantity, CbOnClosedRewardDialog);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.REWARD_SINGLE);
			break;
		}
		// Stays idle here until the dialog callback changes the state; OK taps do nothing
		// meanwhile.
		this.mbrCurrentState = eSTATE.WAIT_USER_INPUT;
	}

	// Okボタン有効
	private void ProcessActivateOK() {
		// The touch effect marks the point from which OK taps leave the screen.
		this.touchEffect.gameObject.SetActive(true);
		this.mbrCurrentState = eSTATE.OK_ACTIVATED;
	}


	//===================================================================================
	// 演出スキップ
	//===================================================================================
	// ポイント表示
	private void SkipCountUpPoint() {
		// Writes the final values directly. Zero percentages keep "-", the same as the animated
		// path.
		if (mbrLiveEnding.partyLiveResult.appealTimeAdditionalPercent > 0) {
			appealTimeText.text = String.Format(HpLocalizeManager.GetMessage("common/percentage").message, mbrLiveEnding.partyLiveResult.appealTimeAdditionalPercent);
		}
		if (mbrLiveEnding.partyLiveResult.lpBoostAdditionalPercent > 0) {
			lpBoostText.text = String.Format(HpLocalizeManager.GetMessage("common/percentage").message, mbrLiveEnding.partyLiveResult.lpBoostAdditionalPercent);
		}
		// Shows the full gain, basic plus bonus, as the bonus state would end.
		pointText.text = this.GetPointDiff().ToString();
		totalPointText.text = this.GetAfterPoint().ToString();
		this.mbrCountUpTime = 0f;
		this.mbrCurrentState = eSTATE.COUNT_DOWN_NEXT_REWARD;
	}

	// 次報酬到達までカウントダウン
	private void SkipCountDownReward() {
		// Pushes the timer past the end so the next CountToText call completes at its target;
		// ProcessCountDownReward still decides whether a reward was reached.
		this.mbrCountUpTime = nextRewardPointCountDownDuration + nextRewardPointCountDownDelay;
	}

	/// <summary>
	/// Listed in the order the screen normally goes through them.
	/// </summary>
	private enum eSTATE {
		WAIT_SWITCH,
		RANK,
		COUNT_UP_APPEAL_TIME,
		COUNT_UP_LP_BOOST,
		COUNT_UP_POINT,
		COUNT_UP_BONUS,
		COUNT_UP_TOTAL,
		COUNT_DOWN_NEXT_REWARD,
		ARRIVE_REWARD_POINT,
		WAIT_USER_INPUT,
		ACTIVATE_OK,
		OK_ACTIVATED,
	}
}
