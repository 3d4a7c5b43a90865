/*
 * Registers with HpLoadingManager a chain that loads BGM, supporter voice and the fixed bonus
 * background, then every bonus's background, voice and item sprites, advancing the loading bar as
 * each load finishes. Start picks the first bonus, and Update then steps a state machine through
 * it. The order is all comeback bonuses, then the fixed bonus if it has received items, then each
 * event bonus. A fade-in and fade-out pair covers every switch. The fixed bonus uses
 * fixedLoginBonus, event and comeback bonuses share eventLoginBonus, and after the last bonus the
 * next screen is requested.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;
using BestHTTP;

public class HpScreenLoginBonus : MonoBehaviour
{
	#region 制御用エリア
	/// <summary>
	/// Each PLAY_ step moves to its WAIT_ step at once, and each WAIT_ step polls every frame until
	/// its animation ends.
	/// </summary>
	private enum eLOGIN_BONUS_PROCESS : int
	{
		PLAY_FIXED = 0,
		WAIT_FIXED,
		PLAY_EVENT,
		WAIT_EVENT,
		PLAY_FADE_IN,
		WAIT_FADE_IN,
		PLAY_FADE_OUT,
		WAIT_FADE_OUT,
		REQ_SCREEN,
		END
	}
	/// <summary>
	/// Which bonus is shown now or set up next; EVENT and COMEBACK both use the eventLoginBonus
	/// view.
	/// </summary>
	public enum eLOGIN_BONUS_TYPE : int
	{
		FIXED = 0,
		EVENT,
		COMEBACK
	}
	#endregion

	#region メンバ変数エリア
	public HpScreenFixedLoginBonus fixedLoginBonus;
	public HpScreenEventLoginBonus eventLoginBonus;
	public HpScreen thisScreen;
	[Header("LogInBonus Item Animation")]
	public HpUnityAnimation stampedAnim;
	public Animation fadeinAnim;
	public Animation fadeoutAnim;

	/// <summary>
	/// Every Event, Normal and Comeback bonus in the response, filled by LoadLoginBonusDatas;
	/// Start, the Find methods, OnDestroy and progress counting all read it, so it must be set
	/// before they run.
	/// </summary>
	private List<HpResponseLoginBonuses> mbrResponseLoginBonuses;
	private List<HpResponseLoginBonuses> mbrEventLoginBonusDatas = new List<HpResponseLoginBonuses>();
	private List<HpResponseLoginBonuses> mbrComebackLoginBonusDatas = new List<HpResponseLoginBonuses>();
	
	private int mbrLoadedItemNum = 0;
	private int mbrMaxLoadingVoiceNum = 0;
	private eLOGIN_BONUS_PROCESS mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_FIXED;
	/// <summary>
	/// InitializeLoginBonus sets up this bonus, and WAIT_FADE_OUT reads it to choose PLAY_FIXED or
	/// PLAY_EVENT.
	/// </summary>
	private eLOGIN_BONUS_TYPE mbrNextLoginBonus = eLOGIN_BONUS_TYPE.FIXED;

	private HpResponseLoginBonuses mbrFixedLoginBonusData = null;
	/// <summary>
	/// Event bonuses finished so far, which is also the index of the next one in
	/// mbrEventLoginBonusDatas; the comeback counter below works the same way.
	/// </summary>
	private int mbrPlayedEventLoginBonusCount;
	private int mbrPlayedComebackLoginBonusCount;

	private float mbrMinProgress = 0.0f;
	private float mbrMaxProgress = 0.0f;

	/// <summary>
	/// Static so the response can be handed over before this screen exists; the fixed bonus also
	/// takes its user from it.
	/// </summary>
	private static HpResponseLoginBonus s_ReceivedLogInBonus;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; HpScreenLoginBonusItem uses it to create stamp
	/// animations.
	/// </summary>
	public static HpScreenLoginBonus I = null;
	#endregion

	#region Unityイベント関数
	/** 初期化前処理 */
	public void Awake()
	{
		I = this;
		// Each step of the chain is started by the previous step's callback: RequestLoginBonus,
		// RequestSupporterVoice, RequestFixedLoginBonusBackground, then LoadLoginBonusDatas.
		HpLoadingManager.SetLoadingProcessOnAwake(RequestLoginBonus);
	}
	/** 終了処理 */
	public void OnDestroy()
	{
		// Releases what LoadLoginBonusDatas loaded; a voice is unloaded only for bonuses that have
		// one.
		for (int i = 0; i < this.mbrResponseLoginBonuses.Count; ++i)
		{
			this.mbrResponseLoginBonuses[i].UnloadBackGround();
			if (this.mbrResponseLoginBonuses[i].IsLoginBonusesVoiceExist())
			{
				this.mbrResponseLoginBonuses[i].UnloadLoginBonusesVoice();
			}
		}

		HpUIAudioPlayer.UnloadSupporterVoice();
		HpCommonBgManager.I.HideImageBackground();
		I = null;
	}
	/** 初期化 */
	void Start()
	{
		ErrorCheck();
		HpUIAudioPlayer.PlayBgm(HpAcbManager.eBGM_CUE_ID.BGM0004_LOGBO);

		// These filters read mbrResponseLoginBonuses, so they rely on LoadLoginBonusDatas having
		// run.
		mbrFixedLoginBonusData = FindFixedLoginBonusData();
		mbrEventLoginBonusDatas = FindEventLoginBonusDatas();
		mbrComebackLoginBonusDatas = FindComebackLoginBonusDatas();

		// The first bonus follows the fixed order comeback, fixed, event; a fixed bonus with no
		// received items is skipped, and with nothing to show the screen goes straight to the next
		// one.
		if(mbrComebackLoginBonusDatas.Count > 0)
		{
			mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_EVENT;
			mbrNextLoginBonus = eLOGIN_BONUS_TYPE.COMEBACK;
		}
		else if (mbrFixedLoginBonusData != null && mbrFixedLoginBonusData.receivedItems.Count > 0)
		{
			mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_FIXED;
			mbrNextLoginBonus = eLOGIN_BONUS_TYPE.FIXED;
		}
		else if (mbrPlayedEventLoginBonusCount < this.mbrEventLoginBonusDatas.Count)
		{
			mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_EVENT;
			mbrNextLoginBonus = eLOGIN_BONUS_TYPE.EVENT;
		}
		else
		{
			mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.REQ_SCREEN;
		}

		// The first bonus is loaded into its view now, without a fade.
		if(mbrCurrentLoginBonusProcess != eLOGIN_BONUS_PROCESS.REQ_SCREEN)
		{
			InitializeLoginBonus(mbrNextLoginBonus);
		}

		thisScreen.OnBackKeyPressed(() => { });
	}
	/** 記録されているエラーが無いかチェック */
	private void ErrorCheck()
	{

	}
	/** 更新処理 */
	void Update()
	{
		UpdateProcess();
	}
	#endregion

	#region 通信受信データ受け渡し用エリア
	public static void SetReceiveLogInBonusData(HpResponseLoginBonus pLogInBonus)
	{
		s_ReceivedLogInBonus = pLogInBonus;
	}
	#endregion

	#region 外部参照用関数 
	/// <summary>
	/// True only when a response is set and holds at least one Event, Normal or Comeback bonus;
	/// other types such as Birthday don't count.
	/// </summary>
	public static bool IsExsitLoginBonus()
	{
		if (s_ReceivedLogInBonus == null) { return false; }
		return s_ReceivedLogInBonus.loginBonuses.Any(pData => pData.type == "LoginBonus::Event" || pData.type == "LoginBonus::Normal" || pData.type == "LoginBonus::Comeback");
	}
	/// <summary>
	/// Clones the stampedAnim template under pParent at zero local position and unit scale, then
	/// activates it.
	/// </summary>
	public HpUnityAnimation CreateStampedAnimationObject(Transform pParent)
	{
		var animObj = GameObject.Instantiate(stampedAnim);
		animObj.transform.SetParent(pParent);
		animObj.transform.localPosition = Vector3.zero;
		animObj.transform.localScale = Vector3.one;
		animObj.gameObject.SetActive(true);
		return animObj;
	}
	#endregion

	#region ログインボーナス処理
	private void UpdateProcess()
	{
		switch (mbrCurrentLoginBonusProcess)
		{
			case eLOGIN_BONUS_PROCESS.PLAY_FIXED:
				{
					// Nothing is started here; the fixed view's animation is only polled in
					// WAIT_FIXED.
					mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.WAIT_FIXED;
				}
				break;

			case eLOGIN_BONUS_PROCESS.WAIT_FIXED:
				{
					if (fixedLoginBonus.IsEndAnimation())
					{
						// All comeback bonuses come before the fixed one, so afterwards only event
						// bonuses can remain.
						if (mbrPlayedEventLoginBonusCount >= mbrEventLoginBonusDatas.Count)
						{
							mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.REQ_SCREEN;
						}
						else
						{
							mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_FADE_IN;
							mbrNextLoginBonus = eLOGIN_BONUS_TYPE.EVENT;
						}
					}
				}
				break;

			case eLOGIN_BONUS_PROCESS.PLAY_EVENT:
				{
					mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.WAIT_EVENT;

					eventLoginBonus.PlayAnimation();
				}
				break;

			case eLOGIN_BONUS_PROCESS.WAIT_EVENT:
				{
					if (eventLoginBonus.IsEndAnimation())
					{
						if (mbrNextLoginBonus == eLOGIN_BONUS_TYPE.EVENT) 
						{
							// The count marks this event as done and selects the next one for
							// InitializeLoginBonus.
							mbrPlayedEventLoginBonusCount++;
							if (mbrPlayedEventLoginBonusCount >= mbrEventLoginBonusDatas.Count)
							{
								mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.REQ_SCREEN;
							}
							else
							{
								mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_FADE_IN;
								mbrNextLoginBonus = eLOGIN_BONUS_TYPE.EVENT;
							}
						}
						else if (mbrNextLoginBonus == eLOGIN_BONUS_TYPE.COMEBACK) 
						{
							mbrPlayedComebackLoginBonusCount++;
							// Fade-in is the default, replaced by REQ_SCREEN below when nothing is
							// left. Example: two comebacks, a fixed bonus with items and one event
							// play comeback 0, comeback 1, fixed, event 0, then the next screen.
							mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_FADE_IN;

							if (mbrPlayedComebackLoginBonusCount >= mbrComebackLoginBonusDatas.Count)
							{
								if (mbrFixedLoginBonusData != null && mbrFixedLoginBonusData.receivedItems.Count > 0)
								{
									mbrNextLoginBonus = eLOGIN_BONUS_TYPE.FIXED;
								}
								else if(mbrPlayedEventLoginBonusCount < mbrEventLoginBonusDatas.Count)
                                {
									mbrNextLoginBonus = eLOGIN_BONUS_TYPE.EVENT;
								}
								else
                                {
									mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.REQ_SCREEN;
								}
							}
							else
							{
								mbrNextLoginBonus = eLOGIN_BONUS_TYPE.COMEBACK;
							}
						}
					}
				}
				break;

			case eLOGIN_BONUS_PROCESS.PLAY_FADE_IN:
				{
					mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.WAIT_FADE_IN;

					fadeinAnim.gameObject.SetActive(true);
					fadeinAnim.Play();
				}
				break;

			case eLOGIN_BONUS_PROCESS.WAIT_FADE_IN:
				{
					if (!fadeinAnim.isPlaying)
					{
						mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_FADE_OUT;

						// The next bonus is set up while the fade-in covers the screen, so the
						// swap is hidden before fading out.
						InitializeLoginBonus(mbrNextLoginBonus);
					}
				}
				break;

			case eLOGIN_BONUS_PROCESS.PLAY_FADE_OUT:
				{
					mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.WAIT_FADE_OUT;

					fadeinAnim.gameObject.SetActive(false);
					fadeoutAnim.gameObject.SetActive(true);
					fadeoutAnim.Play();
				}
				break;

			case eLOGIN_BONUS_PROCESS.WAIT_FADE_OUT:
				{
					if (!fadeoutAnim.isPlaying)
					{
						fadeoutAnim.gameObject.SetActive(false);

						if (mbrNextLoginBonus == eLOGIN_BONUS_TYPE.FIXED)
						{
							mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_FIXED;
						}
						else if (mbrNextLoginBonus == eLOGIN_BONUS_TYPE.EVENT || mbrNextLoginBonus == eLOGIN_BONUS_TYPE.COMEBACK)
						{
							mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.PLAY_EVENT;
						}
					}
				}
				break;

			case eLOGIN_BONUS_PROCESS.REQ_SCREEN:
				{
					// Moving to END first means the next screen is requested once; END falls to
					// the default case and does nothing.
					mbrCurrentLoginBonusProcess = eLOGIN_BONUS_PROCESS.END;
					MoveNextScreen();
				}
				break;

			default: { } break;
		}
	}
	/// <summary>
	/// Branches on mbrNextLoginBonus and indexes the event and comeback lists by their played
	/// counters, which the state machine keeps below the list counts.
	/// </summary>
	private void InitializeLoginBonus(eLOGIN_BONUS_TYPE eType)
	{
		if(mbrNextLoginBonus == eLOGIN_BONUS_TYPE.FIXED)
        {
			fixedLoginBonus.SetFixedLoginBonusData(mbrFixedLoginBonusData, s_ReceivedLogInBonus.user);

			ChangeLoginBonusType(eLOGIN_BONUS_TYPE.FIXED);
		}
		else if (mbrNextLoginBonus == eLOGIN_BONUS_TYPE.EVENT)
		{
			eventLoginBonus.SetEventLoginBonusData(mbrEventLoginBonusDatas[mbrPlayedEventLoginBonusCount], HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE.EVENT);

			ChangeLoginBonusType(eLOGIN_BONUS_TYPE.EVENT);
		}
		else if (mbrNextLoginBonus == eLOGIN_BONUS_TYPE.COMEBACK)
		{
			eventLoginBonus.SetEventLoginBonusData(mbrComebackLoginBonusDatas[mbrPlayedComebackLoginBonusCount], HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE.COME_BACK);

			ChangeLoginBonusType(eLOGIN_BONUS_TYPE.COMEBACK);
		}
	}
	private void ChangeLoginBonusType(eLOGIN_BONUS_TYPE eType)
	{
		// Exactly one view is active: the fixed view for FIXED, the event view for EVENT or
		// COMEBACK.
		fixedLoginBonus.gameObject.SetActive(eType == eLOGIN_BONUS_TYPE.FIXED);
		eventLoginBonus.gameObject.SetActive(eType == eLOGIN_BONUS_TYPE.EVENT || eType == eLOGIN_BONUS_TYPE.COMEBACK);
	}
	#endregion

	#region サーバーから受信したデータからリソースをロード
	private void RequestLoginBonus()
	{
		// This screen's share of the loading bar, used by UpdateLoadingProgress.
		HpLoadingManager.GetProgress(out mbrMinProgress, out mbrMaxProgress);
		HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.BGM, RequestSupporterVoice, this.gameObject.name);
	}
	private void RequestSupporterVoice()
	{
		HpUIAudioPlayer.RequestSupporterVoice(RequestFixedLoginBonusBackground, this.gameObject.name);
	}
	private void RequestFixedLoginBonusBackground()
	{
		HpDef.GetMypageSprite(pSprite =>
		{
			fixedLoginBonus.SetBackground(pSprite);
			LoadLoginBonusDatas();
		});
	}
	private void LoadLoginBonusDatas()
	{
		// Bonuses of other types are neither loaded nor shown.
		mbrResponseLoginBonuses = s_ReceivedLogInBonus.loginBonuses.Where(pData => pData.type == "LoginBonus::Event" || pData.type == "LoginBonus::Normal" || pData.type == "LoginBonus::Comeback").ToList();
		int totalLoadItemNum = CalcLoginBonusesItemNum();

		// With no bonuses at all this adds one tick now so loading ends; otherwise the callbacks add every tick.
		if (totalLoadItemNum + this.mbrResponseLoginBonuses.Count <= 0)
		{
			UpdateLoadingProgress();
		}

		// Each bonus adds one background load, one voice load if it has a voice and one load per
		// stamp card item, and every load reports through UpdateLoadingProgress.
		for (int i = 0; i < this.mbrResponseLoginBonuses.Count; i++)
		{
			var cards = this.mbrResponseLoginBonuses[i].stampCard.items;
			this.mbrResponseLoginBonuses[i].LoadBackGround(_ =>
			{
				UpdateLoadingProgress();
			});

			if (this.mbrResponseLoginBonuses[i].IsLoginBonusesVoiceExist())
			{
				mbrMaxLoadingVoiceNum++;
				this.mbrResponseLoginBonuses[i].LoadLoginBonusVoice(UpdateLoadingProgress, this.gameObject.name);
			}

			if (cards.Count <= 0)
			{
				continue;
			}

			for (int j = 0; j < cards.Count; j++)
			{
				cards[j].LoadItemSprite(UpdateLoadingProgress);
			}
		}
	}
	/// <summary>
	/// The total is recomputed on each call. Example: range 0.2 to 0.6, 2 bonuses, 5 items and 1
	/// voice give 8; after 4 calls the bar is at 0.2 + 0.4 / 8 * 4 = 0.4, and loading ends when the
	/// count reaches 8.
	/// </summary>
	private void UpdateLoadingProgress()
	{
		this.mbrLoadedItemNum++;

		int totalLoadItemNum = CalcLoginBonusesItemNum() + mbrResponseLoginBonuses.Count + mbrMaxLoadingVoiceNum;
		// Holds the offset for all loads finished so far, not for one.
		float oneProgressSize = (mbrMaxProgress - mbrMinProgress) / totalLoadItemNum * this.mbrLoadedItemNum;

		HpLoadingManager.SetProgress(this.mbrMinProgress + oneProgressSize, this.mbrMaxProgress);
		if (totalLoadItemNum <= this.mbrLoadedItemNum)
		{
			HpLoadingManager.EndLoading();
		}
	}
	private int CalcLoginBonusesItemNum()
	{
		return mbrResponseLoginBonuses.Select(pBonus => pBonus.stampCard.items.Count).Sum();
	}
	#endregion

	private HpResponseLoginBonuses FindFixedLoginBonusData()
	{
		// Null when there is no Normal bonus; callers also check its received items.
		return mbrResponseLoginBonuses.FirstOrDefault(pLogBo => pLogBo.type == "LoginBonus::Normal");
	}
	private List<HpResponseLoginBonuses> FindEventLoginBonusDatas()
	{
		// Bonuses with no received items are dropped, so every listed one has something to show.
		return mbrResponseLoginBonuses.Where(pLogBo => pLogBo.type == "LoginBonus::Event" && pLogBo.receivedItems.Count > 0).ToList();
	}
	private List<HpResponseLoginBonuses> FindComebackLoginBonusDatas()
	{
		return mbrResponseLoginBonuses.Where(pLogBo => pLogBo.type == "LoginBonus::Comeback" && pLogBo.receivedItems.Count > 0).ToList();
	}

	/// <summary>
	/// A pending birthday bonus comes first, then a new card promotion, then my page.
	/// </summary>
	private void MoveNextScreen()
	{
		if (HpScreenLoginIdolBirthday.IsExistLoginBonus())
		{
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.BIRTHDAY_LOGIN_BONUS);
		}
		else if(HpScreenNewCard.GetHasNewPromotion())
		{
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.NEW_CARD);
		}
		else
        {
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
		}
	}
}
