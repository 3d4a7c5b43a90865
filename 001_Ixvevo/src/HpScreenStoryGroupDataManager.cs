/*
 * Loads the story screen's server data and sprites behind the loading display, as a small state
 * machine in CbLoading. InitializeData registers CbLoading with the loading manager. Each time
 * CbLoading is invoked it updates the progress bar and then, by state, sends the API requests,
 * requests the sprites, or ends loading. API callbacks store their responses on
 * HpScreenStoryGroup.I and count toward c_apiNum, and the last one moves the state to REQ_SPRITE,
 * because the sprite paths include voice drama thumbnails from a response. The sprite callback
 * pools every sprite on the screen and sets END.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenStoryGroupDataManager
{
#region 定数・列挙型定義.

	/// <summary>
	/// Must equal the number of responses requested in ReqAPI: four in the cluster and one sent
	/// directly.
	/// </summary>
	private const int c_apiNum = 5;
	private const int c_loadingNum = 1;
	private const string c_screenStorytName = "ScreenStoryFileGroup";

	private enum eLOADSTATE
	{
		REQ_API,
		REQ_SPRITE,
		WAIT,
		END,
	}

#endregion 定数・列挙型定義.

#region 非公開メンバ変数.

	private int mbrFinishedAPINum;
	private int mbrFinishedLoadingNum;
	private eLOADSTATE mbrLoadState;
	private HpSpriteManagerHelper mbrSpriteManagerHelper;

#endregion 非公開メンバ変数.

#region クラスメンバ関数

	public void InitializeData()
	{
		mbrFinishedAPINum = 0;
		mbrFinishedLoadingNum = 0;
		mbrLoadState = eLOADSTATE.REQ_API;

		// ローディング開始.
		HpLoadingManager.SetLoadingProcessOnAwake(CbLoading, false);
		HpLoadingManager.ShowProgress(true);
	}

	public void UnLoadSpriteData()
	{
		if (mbrSpriteManagerHelper != null)
		{
			mbrSpriteManagerHelper.Destroy();
		}
	}
#endregion クラスメンバ関数

#region コールバック関数

	// ローディング.
	void CbLoading()
	{
		// Progress counts finished APIs plus finished sprite loads out of 6. After three responses
		// the bar shows 3 of 6, and after sprites it shows 6 of 6.
		HpLoadingManager.SetProgress(mbrFinishedAPINum + mbrFinishedLoadingNum, c_apiNum + c_loadingNum);

		switch (mbrLoadState)
		{
			// WAIT does nothing; only the callbacks move the state on.
			case eLOADSTATE.WAIT: { } break;
			case eLOADSTATE.REQ_API:
				{
					ReqAPI();
					mbrLoadState = eLOADSTATE.WAIT;
				}
				break;

			case eLOADSTATE.REQ_SPRITE:
				{
					ReqSprite();
					mbrLoadState = eLOADSTATE.WAIT;
				}
				break;

			case eLOADSTATE.END:
				{
					HpLoadingManager.EndLoading();
				}
				break;
		}
	}

#endregion コールバック関数

#region 非公開関数

	private void ReqAPI()
	{
		HpAPICacheCluster pCluster = new HpAPICacheCluster();
		HpRequestGeneric pReqGeneric = new HpRequestGeneric();
		pReqGeneric.user_id = HpDef.GetUserID();

		// Each callback stores its response on the screen instance, which Awake set before it
		// created this manager.
		pCluster.AddCache<HpResponseEventsOpened>(HpAPIDef.eAPITYPE.EVENT_OPENED, pRes =>
		{
			HpScreenStoryGroup.I.responseEvents = pRes;
			CountFinishedAPI();
		}, pReqGeneric);

		pCluster.AddCache<HpResponseVoiceDramas>(HpAPIDef.eAPITYPE.VOICE_DRAMAS_GET, pResp =>
		{
			HpScreenStoryGroup.I.responseVoiceDramas = pResp;
			CountFinishedAPI();
		}, pReqGeneric);

		pCluster.AddCache<HpResponseExtraStories>(HpAPIDef.eAPITYPE.EXTRA_STORIES, pRes =>
		{
			HpScreenStoryGroup.I.responseExtraStories = pRes;
			CountFinishedAPI();
		}, pReqGeneric);

		pCluster.AddCache<HpResponseItemDramaEvents>(HpAPIDef.eAPITYPE.ITEM_DRAMA_EVENTS, pRes =>
		{
			HpScreenStoryGroup.I.responseItemDramaEvents = pRes;
			CountFinishedAPI();
		}, pReqGeneric);

		HpAPIManager.ReqAPIParallel(pCluster);

		// USER_DRAMAS is sent outside the parallel cluster but counts toward the same total.
		HpAPIManager.ReqAPI<HpResponseUserDramas>(HpAPIDef.eAPITYPE.USER_DRAMAS, pRes =>
		{
			HpScreenStoryGroup.I.responseDramas = pRes;
			CountFinishedAPI();
		}, pReqGeneric);
	}

	private void CountFinishedAPI()
	{
		mbrFinishedAPINum++;
		// Once every response has arrived, the next CbLoading call requests the sprites.
		if (mbrFinishedAPINum >= c_apiNum)
		{
			mbrLoadState = eLOADSTATE.REQ_SPRITE;
		}
	}

	private void ReqSprite()
	{
		mbrSpriteManagerHelper = new HpSpriteManagerHelper();

		// Chapter image and logo paths are added without a check; Distinct below removes any
		// repeats.
		List<HpMasterMainChapter> values = HpMasterManager.GetMasterDataMainChapters().Values.ToList();
		List<string> loadSpriteList = new List<string>();
		foreach (HpMasterMainChapter chapter in values)
		{
			loadSpriteList.Add(chapter.imagePath);
			loadSpriteList.Add(chapter.logoPath);
		}

		List<HpMasterMainArea> areas = HpMasterManager.GetMasterDataMainAreas().Values.ToList();
		foreach (HpMasterMainArea area in areas)
		{
			string path = area.imagePath;
			if (!loadSpriteList.Contains(path))
			{
				loadSpriteList.Add(path);
			}
		}

		List<HpResponseVoiceDrama> voiceDramas = HpScreenStoryGroup.I.responseVoiceDramas.voiceDramas;
		foreach (HpResponseVoiceDrama voiceDrama in voiceDramas)
		{
			string path = voiceDrama.thumbnailImagePath;
			if (!loadSpriteList.Contains(path))
			{
				loadSpriteList.Add(path);
			}
		}

		loadSpriteList.Add("11_B315/btn_b315.png");
		// Duplicates must go because PoolSprite uses Dictionary.Add, which throws on a repeated
		// key.
		loadSpriteList = loadSpriteList.Distinct().ToList();

		mbrSpriteManagerHelper.RequestSprites(loadSpriteList, spriteList =>
		{
			// Pairs each path with the sprite at the same index in spriteList.
			for (int j = 0; j < loadSpriteList.Count; j++)
			{
				HpScreenStoryGroup.I.PoolSprite(loadSpriteList[j], spriteList[j]);
			}
			
			mbrFinishedLoadingNum++;
			mbrLoadState = eLOADSTATE.END;
		}, c_screenStorytName, true);

		mbrLoadState = eLOADSTATE.WAIT;
	}
#endregion 非公開関数
}
