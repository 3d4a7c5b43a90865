/*
 * Tracks a group of HpSpriteManager requests for one owner. Each request's URLs, completion flag
 * and id are recorded. Sprites delivered to the caller are first registered with an
 * HpSpriteDestroyer. Completion and progress are reported over the whole group, and Destroy frees
 * every sprite delivered so far.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class HpSpriteManagerHelper
{
    class HpSpriteManagerProgress
    {
        public List<string> urlList = new List<string>();
        public bool loadCompleteFlag;
        public int cacheId;
    }

    HpSpriteDestroyer mbrSpriteDestroyer = new HpSpriteDestroyer();
    List<HpSpriteManagerProgress> mbrSpriteManagerProgressList = new List<HpSpriteManagerProgress>();

    public HpSpriteManagerHelper()
    {
        mbrSpriteDestroyer = new HpSpriteDestroyer();
        mbrSpriteManagerProgressList = new List<HpSpriteManagerProgress>();
    }

    public int RequestSprites(
        List<string> spriteUrlList,
        Action<List<Sprite>> cbOnSuccess,
        string screenName,
        string directoryName,
        bool userVersionCheck = false
        )
    {
        var data = new HpSpriteManagerProgress();
        data.urlList = spriteUrlList.ToList();
        data.loadCompleteFlag = false;
        mbrSpriteManagerProgressList.Add(data);
        // The list only grows, so this index stays valid inside the callback.
        var index = mbrSpriteManagerProgressList.Count - 1;

        // The flag is set before the caller sees the sprites, which are passed through the
        // destroyer unchanged.
        Action<List<Sprite>> cbOnSucces = (List<Sprite> spriteList) =>
        {
            mbrSpriteManagerProgressList[index].loadCompleteFlag = true;
            cbOnSuccess(
                spriteList
                .Select(sprite => mbrSpriteDestroyer.Regist(sprite))
                .ToList()
            );
        };

        // For an empty URL list the manager invokes the callback synchronously, so the flag is
        // already true and the id stored is 0.
        mbrSpriteManagerProgressList[index].cacheId = HpSpriteManager.RequestSprites(spriteUrlList, cbOnSucces, screenName, directoryName, userVersionCheck);

        return mbrSpriteManagerProgressList[index].cacheId;
    }

    public int RequestSprites(
            List<string> spriteUrlList,
            Action<List<Sprite>> cbOnSuccess,
            string name = "",
            bool userVersionCheck = false
            )
    {
        // The one name serves as both the screen name and the directory name.
        return RequestSprites(spriteUrlList, cbOnSuccess, name, name, userVersionCheck);
    }

    public bool LoadComplete()
    {
        // With no requests recorded, this returns true.
        return mbrSpriteManagerProgressList
            .All(spriteManagerProgress => spriteManagerProgress.loadCompleteFlag);
    }

    public float ComputeProgress()
    {
        int totalCount = 0;
        int currentCount = 0;
        foreach (var spriteManagerProgress in mbrSpriteManagerProgressList)
        {
            totalCount += spriteManagerProgress.urlList.Count;
            if (spriteManagerProgress.loadCompleteFlag)
            {
                currentCount += spriteManagerProgress.urlList.Count;
            }
            else
            {
                // Example: a finished request of 4 URLs plus one of 6 URLs at progress 0.5 gives 4
                // + 3 = 7 of 10, or 0.7. A request the manager has already removed reads 0 here
                // until its flag is set.
                currentCount += Mathf.RoundToInt(HpSpriteManager.GetProgressById(spriteManagerProgress.cacheId) * spriteManagerProgress.urlList.Count);
            }
        }

        if (totalCount == 0)
        {
            // With no URLs requested, the group counts as fully loaded.
            return 1.0f;
        }
        else
        {
            return (float)currentCount / (float)totalCount;
        }
    }

    public void Destroy()
    {
        mbrSpriteDestroyer.Destroy();
    }
}
