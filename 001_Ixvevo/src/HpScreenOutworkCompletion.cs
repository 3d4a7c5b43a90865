/*
 * Shows the result of a finished outwork. A title animation plays first, then the acquired rewards
 * and fan count, while one chibi per returned character cheers in a centered list; tapping
 * afterwards returns to the outwork screen. Inputs arrive through static fields that
 * SetInputParameter fills before the screen is created, and Awake moves them into instance fields
 * and clears them. During loading, the background sprite and each chibi report to UpdateLoading,
 * which ends loading once all have arrived. OnDestroy stops pending waits and releases the chibis
 * and background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenOutworkCompletion : MonoBehaviour
{
	private void Awake()
	{
		// Taking and then nulling each static value keeps a later screen from reusing this result.
		this.mbrResponse = HpScreenOutworkCompletion.s_RESPONSE;
		HpScreenOutworkCompletion.s_RESPONSE = null;
		this.mbrAcquireFanCount = HpScreenOutworkCompletion.s_ACQUIRE_FAN_COUNT;
		HpScreenOutworkCompletion.s_ACQUIRE_FAN_COUNT = 0;
		this.mbrBgSpritePath = HpScreenOutworkCompletion.s_BG_SPRITE_PATH;
		HpScreenOutworkCompletion.s_BG_SPRITE_PATH = null;
		HpLoadingManager.SetLoadingProcessOnAwake(new Action(this.CbLoading), true);
	}

	private void OnDestroy()
	{
		if (this.mbrWaitTokens != null)
		{
			foreach (HpWaitToken pToken in this.mbrWaitTokens)
			{
				HpWait.Stop(pToken);
			}
		}
		for (int i = 0; i < this.mbrChibiCharaList.Length; i++)
		{
			this.mbrChibiCharaList[i].Unload();
		}
		HpCommonBgManager.I.HideImageBackground();
	}

	private void Start()
	{
		this.ErrorCheck();
		// Back-key presses go to an empty handler, so they do nothing on this screen.
		this.thisScreen.OnBackKeyPressed(delegate
		{
		});
		HpSpriteManager.RequestSprite(this.mbrBgSpritePath, new Action<Sprite>(HpCommonBgManager.I.ShowImageBackground), "ScreenOutworkCompletion", "ScreenOutworkCompletion", true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);
		this.tapScreen.OnClickUp(delegate
		{
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.OUTWORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		});
		this.mbrWaitTokens = new HpWaitToken[this.mbrResponse.user.characters.Length];
		// Start delays are 0.1 s apart; the first N are taken and shuffled by a random sort key.
		// For example, three characters get 0, 0.1 and 0.2 s in random order, so their banzai
		// loops start staggered.
		float[] array = new float[]
		{
			0f,
			0.1f,
			0.2f,
			0.3f,
			0.4f
		};
		array = array.Take(this.mbrResponse.user.characters.Length).ToArray<float>();
		array = (from _ in array
		orderby UnityEngine.Random.value
		select _).ToArray<float>();
		this.centeredList.itemNum = this.mbrResponse.user.characters.Length;
		this.centeredList.Create();
		for (int i = 0; i < this.centeredList.GetListItems().Count; i++)
		{
			GameObject gameObject = this.centeredList.GetListItems()[i].gameObject;
			// Chibi slot i is parented to list item i and started after its own delay. The wait
			// token is kept so OnDestroy can stop it.
			HpChibiChara pChibiChara = this.mbrChibiCharaList[i];
			pChibiChara.transform.SetParent(gameObject.transform, false);
			this.mbrWaitTokens[i] = HpWait.WaitSeconds(array[i], delegate
			{
				this.CbWaitEnd(pChibiChara);
			});
		}
		this.touchObj.SetActive(false);
		this.mbrTitleAnim = HpDef.Create<HpAnimSkipController>(this.titleAnimPrefab, this.animationParent, true);
		this.mbrItemGetAnim = HpDef.Create<HpScreenOutworkCompletionGetItem>(this.itemGetAnimPrefab, this.animationParent, false);
		this.mbrItemGetAnim.SetData(this.mbrResponse.rewards, this.mbrAcquireFanCount);
		// The item animation is created inactive and shown only when the title animation ends.
		// touchObj is activated only after the item animation has finished.
		this.mbrTitleAnim.Play(delegate
		{
			this.mbrTitleAnim.gameObject.SetActive(false);
			this.mbrItemGetAnim.gameObject.SetActive(true);
			this.mbrItemGetAnim.Play(delegate
			{
				this.touchObj.SetActive(true);
			});
		}, null);
	}

	private void Update()
	{
		for (int i = 0; i < this.mbrChibiCharaList.Length; i++)
		{
			if (this.mbrChibiCharaList[i] != null)
			{
				this.mbrChibiCharaList[i].MainUpdate();
			}
		}
	}

	public static void SetInputParameter(HpResponseOutworkReceive pResp, int sAcquireFanCount, string pBgSpritePath)
	{
		HpScreenOutworkCompletion.s_RESPONSE = pResp;
		HpScreenOutworkCompletion.s_ACQUIRE_FAN_COUNT = sAcquireFanCount;
		HpScreenOutworkCompletion.s_BG_SPRITE_PATH = pBgSpritePath;
	}

	private void ErrorCheck()
	{
	}

	private void CbLoading()
	{
		// The expected count is one for the background sprite plus one per character, e.g. 3
		// characters give 4.
		this.mbrMaxLoadingCount++;
		this.mbrMaxLoadingCount += this.mbrResponse.user.characters.Length;
		HpSpriteManager.RequestSprite(this.mbrBgSpritePath, delegate(Sprite pSprite)
		{
			// The sprite loaded here is destroyed at once; this request only advances the loading
			// progress.
			UnityEngine.Object.Destroy(pSprite.texture);
			UnityEngine.Object.Destroy(pSprite);
			this.UpdateLoading();
		}, "ScreenOutworkCompletion", "ScreenOutworkCompletion", true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);
		// A fixed slot-order table: filtering keeps entries below the character count. For
		// example, 3 characters leave {1, 0, 2}, so slot 0 shows characters[1]. With five entries,
		// the table covers up to five characters.
		int[] collection = new int[]
		{
			3,
			1,
			0,
			2,
			4
		};
		List<int> randomIndexes = (from sIndex in collection
		where sIndex < this.mbrResponse.user.characters.Length
		select sIndex).ToList<int>();
		this.mbrChibiCharaList = new HpChibiChara[this.mbrResponse.user.characters.Length];
		for (int i = 0; i < this.mbrChibiCharaList.Length; i++)
		{
			// Copied so each callback stores its chibi in its own slot rather than at the loop's
			// final index.
			int sItemIndex = i;
			int characterId = this.mbrResponse.user.characters[randomIndexes[i]].characterId;
			HpMasterCharacter pMaster = HpMasterManager.GetMasterData<HpMasterCharacter>()[characterId];
			HpChibiChara.Load(base.gameObject, pMaster, delegate(HpChibiChara pChibiChara)
			{
				this.mbrChibiCharaList[sItemIndex] = pChibiChara;
				this.mbrChibiCharaList[sItemIndex].Stop(true);
				this.UpdateLoading();
			}, true, true);
		}
	}

	private void UpdateLoading()
	{
		this.mbrLoadingCount++;
		HpLoadingManager.SetProgress((float)this.mbrLoadingCount, (float)this.mbrMaxLoadingCount);
		// Once every request has reported, progress is pinned to full and loading ends.
		if (this.mbrLoadingCount >= this.mbrMaxLoadingCount)
		{
			HpLoadingManager.SetProgress(1f, 1f);
			HpLoadingManager.EndLoading();
		}
	}

	private void CbWaitEnd(HpChibiChara pChibiChara)
	{
		pChibiChara.Stop(false);
		pChibiChara.Play(eCHIBICHARA_ANIM.BANZAI, null, WrapMode.Loop);
	}

	private static int s_ACQUIRE_FAN_COUNT;

	private static string s_BG_SPRITE_PATH;

	public HpScreen thisScreen;

	public Transform animationParent;

	public GameObject titleAnimPrefab;

	public GameObject itemGetAnimPrefab;

	public HpButtonEX tapScreen;

	public HpCenteredList centeredList;

	public GameObject touchObj;

	private HpAnimSkipController mbrTitleAnim;

	private HpScreenOutworkCompletionGetItem mbrItemGetAnim;

	private static HpResponseOutworkReceive s_RESPONSE = null;

	private HpResponseOutworkReceive mbrResponse;

	private int mbrAcquireFanCount;

	private string mbrBgSpritePath;

	private HpChibiChara[] mbrChibiCharaList;

	private HpWaitToken[] mbrWaitTokens;

	private int mbrMaxLoadingCount;

	private int mbrLoadingCount;
}
