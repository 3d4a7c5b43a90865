/*
 * Drives one idol's chibi character on the work screen. Initialize takes the idol model, logic and
 * a shared motivation gauge from HpScreenWorkGroup by index, starts an async chibi load, and
 * builds hidden result and feeling icons. SetUp runs each turn: it attaches and fills the gauge,
 * decides the rank, shows any feeling icon and resets the announce flags. StartWork,
 * HighlightSelectedIdol and AnnounceResult switch looping chibi animations, while MainUpdate ticks
 * the chibi and the gauge each frame. Callers poll GetHasStartedAnnounced and
 * GetHasFinishedAnnounced to follow the result announcement.
 */
using UnityEngine;
using UnityEngine.UI;

//--------------------------------------------------
//! @brief 1キャラ分のWorking中のちびキャラ
//--------------------------------------------------
public class HpChibiCharaWorking : MonoBehaviour
{
	[SerializeField] private Canvas canvasTop;
	[SerializeField] private Canvas canvasFeelings;
	[SerializeField] private Canvas canvasResults;

	[SerializeField] private GameObject prefabFeelingSpecial;
	[SerializeField] private GameObject prefabFeelingGood;
	[SerializeField] private GameObject gameObjectFeelingParent;
	[SerializeField] private GameObject gameObjectChibiCharaParent;
	[SerializeField] private GameObject gameObjectGaugeParent;
	[SerializeField] private GameObject gameObjectResultParent;
	/// <summary>
	/// There is one prefab per result rank, instantiated in the same order; InternalAnnounceResult
	/// picks an instance by casting the rank to int, so rank value 2 uses the third entry.
	/// </summary>
	[SerializeField] private GameObject[] prefabResults;
	[SerializeField] private Text textIdolName;

	/// <summary>
	/// StartWork indexes this by the assigned work model's index, so its order must match those
	/// indices.
	/// </summary>
	[SerializeField] private eCHIBICHARA_ANIM[] animTypesWorking;
	/// <summary>
	/// This is indexed by the rank cast to int, like prefabResults, so it needs an entry for each
	/// rank value in order.
	/// </summary>
	[SerializeField] private eCHIBICHARA_ANIM[] animTypesAnnounceResult;
	[SerializeField] private eCHIBICHARA_ANIM animTypeIdle = eCHIBICHARA_ANIM.IDLE2;
	[SerializeField] private eCHIBICHARA_ANIM animTypeHighlightSelectedIdol = eCHIBICHARA_ANIM.IDLE2;

	[SerializeField] private float timeMotivaionUp = 1.0f;

	private HpWorkPartAsyncLoadHelper mbrAsyncLoadHelper;

	private HpWorkPartLogic mbrLogic;
	private HpWorkPartIdolModel mbrIdolModel;

	private HpHappyIcon mbrFeelingIconSpecial;
	private HpHappyIcon mbrFeelingIconGood;
	private HpMotivationGauge mbrMotivationGauge;

	private HpDef.eWORK_RESULT_RANK mbrWorkResultRank;
	private HpWorkResult[] mbrWorkResults;

	private HpChibiChara mbrChibiChara;

	private bool mbrHasStartedAnnounced = false;
	private bool mbrHasFinishedAnnounced = false;

	public void Initialize(int sIndex)
	{
		mbrLogic = HpScreenWorkGroup.I.GetLogic();
		mbrIdolModel = HpScreenWorkGroup.I.GetIdolModel(sIndex);
		mbrMotivationGauge = HpScreenWorkGroup.I.GetMotivationGauge(sIndex);

		mbrAsyncLoadHelper = HpScreenWorkGroup.I.GetAsyncLoadHelper();

		textIdolName.text = mbrIdolModel.GetMstChara().name;

		HpMasterCharacter mstChara = mbrIdolModel.GetMstChara();
		GameObject parent = gameObjectChibiCharaParent;

		// mbrChibiChara is set only when the registered callback runs, so SetUp, MainUpdate and
		// the play methods rely on the load having finished. Animation stays disabled until Play
		// turns it back on.
		HpChibiChara.Load(parent, mstChara, mbrAsyncLoadHelper.Register<HpChibiChara>((pChibiChara) =>
		{
			mbrChibiChara = pChibiChara;
			mbrChibiChara.SetAnimEnabled(false);
		}), true, true);
		
		{
			// Result objects are created inactive and parented without keeping their world
			// position, so only the one for the decided rank is shown later.
			mbrWorkResults = new HpWorkResult[prefabResults.Length];

			for (int i = 0; i < mbrWorkResults.Length; ++i)
			{
				mbrWorkResults[i] = Instantiate(prefabResults[i]).GetComponent<HpWorkResult>();
				mbrWorkResults[i].transform.SetParent(gameObjectResultParent.transform, false);
				mbrWorkResults[i].gameObject.SetActive(false);
			}
		}

		{
			mbrFeelingIconSpecial = Instantiate(prefabFeelingSpecial).GetComponent<HpHappyIcon>();
			mbrFeelingIconSpecial.transform.SetParent(gameObjectFeelingParent.transform, false);
			mbrFeelingIconSpecial.Initialize(canvasFeelings);
			mbrFeelingIconSpecial.gameObject.SetActive(false);

			mbrFeelingIconGood = Instantiate(prefabFeelingGood).GetComponent<HpHappyIcon>();
			mbrFeelingIconGood.transform.SetParent(gameObjectFeelingParent.transform, false);
			mbrFeelingIconGood.Initialize(canvasFeelings);
			mbrFeelingIconGood.gameObject.SetActive(false);
		}


	}

	public void SetUp()
	{
		// The gauge belongs to HpScreenWorkGroup and is shared by index, so it is reparented under
		// this character on every SetUp.
		mbrMotivationGauge.transform.SetParent(gameObjectGaugeParent.transform, false);

		mbrMotivationGauge.SetCurrentMotivation(mbrIdolModel.GetMotivation());
		mbrMotivationGauge.SetFeatureMotivation(mbrIdolModel.GetMotivationNext());
		
		mbrMotivationGauge.gameObject.SetActive(true);

		mbrMotivationGauge.SetUp(HpMotivationGauge.eMODE.ACQUIRE, timeMotivaionUp);

		// The rank is decided once per SetUp and reused by InternalAnnounceResult for both the
		// animation and the result object.
		mbrWorkResultRank = mbrLogic.DecideRank(mbrIdolModel);

		for (int i = 0; i < mbrWorkResults.Length; ++i)
		{
			mbrWorkResults[i].gameObject.SetActive(false);
		}

		HpDef.eIDOL_FEELING feeling = mbrIdolModel.GetFeeling();

		// PlayIcon(1) plays the icon's second animation state; any other feeling shows no icon.
		switch (feeling)
		{
			case HpDef.eIDOL_FEELING.SPECIAL:
				mbrFeelingIconSpecial.PlayIcon(1);
				break;
			case HpDef.eIDOL_FEELING.GOOD:
				mbrFeelingIconGood.PlayIcon(1);
				break;
		}

		// Both flags are reset so they describe only the current turn's announcement.
		mbrHasFinishedAnnounced = false;
		mbrHasStartedAnnounced = false;

		mbrChibiChara.Stop(true);
	}

	public void MainUpdate()
	{
		mbrChibiChara.MainUpdate();
		mbrMotivationGauge.MainUpdate();
	}

	public Transform GetChibicharaPerent()
	{
		return gameObjectChibiCharaParent.transform;
	}

	public HpWorkPartIdolModel GetIdolModel()
	{
		return mbrIdolModel;
	}

	public bool GetHasStartedAnnounced()
	{
		return mbrHasStartedAnnounced;
	}

	public bool GetHasFinishedAnnounced()
	{
		return mbrHasFinishedAnnounced;
	}

	public void SetCanvasOrderLayer(int sOrder)
	{
		canvasTop.sortingOrder = sOrder;
	}

	public void HighlightSelectedIdol()
	{
		if (mbrIdolModel.GetIsSelected())
		{
			Play(animTypeHighlightSelectedIdol);
		}
		else
		{
			Play(animTypeIdle);
		}
	}

	public void StartWork()
	{
		Play(animTypesWorking[(int)mbrIdolModel.GetAssignedWorkModel().GetIndex()]);
	}

	public void AnnounceResult(bool bSoundOn)
	{
		InternalAnnounceResult(timeMotivaionUp, bSoundOn);
	}

	/// <summary>
	/// Starts the announcement only for a character not yet announced, so calling this after
	/// AnnounceResult does nothing.
	/// </summary>
	public void AnnounceResultIfNotYet(bool bSoundOn)
	{
		if (!mbrHasStartedAnnounced)
		{
			InternalAnnounceResult(0, bSoundOn);
		}
	}

	public void Hide()
	{
		mbrChibiChara.Hide();
		mbrMotivationGauge.Hide();

		canvasResults.enabled = false;
		canvasTop.enabled = false;
	}

	public void Show()
	{
		canvasResults.enabled = true;
		canvasTop.enabled = true;

		mbrChibiChara.Show();
		mbrMotivationGauge.Show(false);
	}

	/// <summary>
	/// Re-enables animation, which the load callback turned off, and loops the clip.
	/// </summary>
	private void Play(eCHIBICHARA_ANIM eAnim)
	{
		mbrChibiChara.SetAnimEnabled(true);
		mbrChibiChara.Play(eAnim, null, WrapMode.Loop);
	}

	private void InternalAnnounceResult(float fTimeMotivationUp, bool bSoundOn)
	{
		mbrMotivationGauge.SetSound(bSoundOn);
		mbrMotivationGauge.Play();

		Play(animTypesAnnounceResult[(int)mbrWorkResultRank]);

		mbrWorkResults[(int)mbrWorkResultRank].gameObject.SetActive(true);
		// FinishAnnounceResult is passed as the completion callback and sets the finished flag,
		// while the started flag is set at once.
		mbrWorkResults[(int)mbrWorkResultRank].Play(bSoundOn, FinishAnnounceResult);
		mbrHasStartedAnnounced = true;
	}

	private void FinishAnnounceResult()
	{
		mbrHasFinishedAnnounced = true;
	}
}
