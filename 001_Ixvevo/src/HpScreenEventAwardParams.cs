/*
 * Holds what one awards screen needs: the award list from the server response, the event id, the
 * user's total point and the user's rank. It filters awards by point and orders them by priority,
 * and it names the ending animation clip by how many awards were reached. Title logo and
 * background sprites each get one lazily created cache, whose path comes from a format each
 * subclass supplies. Subclasses also decide how a viewed event is saved and which screen follows.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public abstract class HpScreenEventAwardParams
{
    private const string c_ANIMATION_CLIP_FORMAT = "event_ending_reward_{0}p";
    private const int c_EVENT_ID_AND_EVENT_ASSET_FOLER_NAME_DIFF = 100;

    protected int mbrEventId;
    private int mbrUserRank;
    private int mbrTotalPoint;
    private HpResponseEventAwardData mbrResponseAwards;
    private HpSpriteCache mbrTitleLogoSpriteCache;
    private HpSpriteCache mbrBackgroundSpriteCache;

    public HpScreenEventAwardParams(
        HpResponseEventAwardData pReseponAwards,
        int sEventId,
        int sTotalPoint,
        int sUserRank)
    {
        mbrResponseAwards = pReseponAwards;
        mbrEventId = sEventId;
        mbrTotalPoint = sTotalPoint;
        mbrUserRank = sUserRank;
    }

    public int GetUserRank()
    {
        return mbrUserRank;
    }

    public int GetTotalEventPoint()
    {
        return mbrTotalPoint;
    }

    public string GetAnimationClipName()
    {
        // Only awards reached by the total point are counted, e.g. three reached awards give
        // event_ending_reward_3p.
        return string.Format(c_ANIMATION_CLIP_FORMAT, GetSortedValidAwardList().Count());
    }

    public List<HpResponseEventAward> GetSortedAwardList()
    {
        return mbrResponseAwards.awards.OrderBy(pAward => pAward.priority).ToList();
    }

    public List<HpResponseEventAward> GetSortedValidAwardList()
    {
        // An award is valid when the total point is at least its requiringPoint, and the result is
        // ascending by priority.
        return mbrResponseAwards.awards
            .Where(pAward => (mbrTotalPoint >= pAward.requiringPoint))
            .OrderBy(pAward => pAward.priority)
            .ToList();
    }

    public void LoadTitleSprites(Action<Sprite> pOnSuccess)
    {
        // The cache is built on the first call and reused afterwards, so every later call goes
        // through the same cache.
        if (mbrTitleLogoSpriteCache == null)
        {
            string path = string.Format(GetTitleLogoPathFormat(), GetEventAssetFolerName());
            mbrTitleLogoSpriteCache = new HpSpriteCache(path, true);
        }

        mbrTitleLogoSpriteCache.GetAsync(pOnSuccess);
    }

    public void LoadBackgroundSprite(Action<Sprite> pOnSuccess)
    {
        if (mbrBackgroundSpriteCache == null)
        {
            string path = string.Format(GetBackgroundPathFormat(), GetEventAssetFolerName());
            mbrBackgroundSpriteCache = new HpSpriteCache(path, true);
        }

        mbrBackgroundSpriteCache.GetAsync(pOnSuccess);
    }

    public void UnLoadAllSprites()
    {
        if (mbrTitleLogoSpriteCache != null)
        {
            mbrTitleLogoSpriteCache.Unload();
        }

        if (mbrBackgroundSpriteCache != null)
        {
            mbrBackgroundSpriteCache.Unload();
        }
    }

    protected abstract string GetTitleLogoPathFormat();
    protected abstract string GetBackgroundPathFormat();

    public abstract void SaveLocalData();
    public abstract void ReqScreen();

    private string GetEventAssetFolerName()
    {
        // Asset folder names are the event id minus 100, e.g. event 105 loads from folder 5.
        return (mbrEventId - c_EVENT_ID_AND_EVENT_ASSET_FOLER_NAME_DIFF).ToString();
    }
}
