/*
 * Loads sprites on request and tracks which screen is showing. RequestSprites queues a request
 * object and returns its id. Each frame, Update first follows the current screen name from
 * HpUIManager. Then it advances every pending request, calls OnLoadingFinish on each one that
 * reports done and removes it from the queue. Whenever the current screen changes from one valid
 * screen to another, the loaded-sprite cache list is pruned. CreateSprite and LoadSprite build
 * sprites synchronously from image bytes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


public class HpSpriteManager : MonoBehaviour
{
    /// <summary>
    /// Neither name is ever adopted as the current screen by UpdateScreenName.
    /// </summary>
    public const string c_NULL_SCREEN_NAME = "Null";
    public const string c_INITIAL_SCREEN_NAME = "ScreenInitialLoading";

    public static HpSpriteManager I = null;

    /// <summary>
    /// A copy of this texture replaces any image that decodes to 8 by 8.
    /// </summary>
    public Texture2D textureForBogus;
    string mbrCurentScreenName;
    List<HpLoadedSpriteCache> mbrLoadedCaches = new List<HpLoadedSpriteCache>();
    List<HpRequestSpriteCacheBase> mbrRequestedCaches = new List<HpRequestSpriteCacheBase>();
    List<HpRequestSpriteCacheBase> mbrDoneCaches = new List<HpRequestSpriteCacheBase>();

    //--------------------------------------------------------------------------
    public void Awake()
    {
        I = this;
    }

    public void OnDestroy()
    {
        I = null;
    }

    public void Start()
    {
        // Starting at Null means the first valid screen is adopted without a cache check.
        mbrCurentScreenName = c_NULL_SCREEN_NAME;
    }

    public void Update()
    {
        // Screen tracking runs before the requests are processed, so any cache check happens first
        // in the frame.
        UpdateScreenName(DetermineCurrentScreenName());

        ProcessSpriteRequests();
    }

    //--------------------------------------------------------------------------
    public static int RequestSprite(
        string spriteUrl,
        Action<Sprite> cbOnSuccess,
        string screenName = "",
        string directoryName = "",
        bool enableVersionControl = false,
        SpriteMeshType spriteMeshType = SpriteMeshType.FullRect,
        TextureWrapMode textureWrapMode = TextureWrapMode.Clamp
        )
    {
        var spriteUrlList = new List<string>();
        Action<List<Sprite>> cbOnSuccessForList = sprites =>
        {
            // Only the first sprite is forwarded, and this request has exactly one URL.
            cbOnSuccess(sprites[0]);
        };
        spriteUrlList.Add(spriteUrl);

        return RequestSprites(spriteUrlList, cbOnSuccessForList, screenName, directoryName, enableVersionControl, spriteMeshType, textureWrapMode);

    }

    public static int RequestSprites(
        List<string> spriteUrl,
        Action<List<Sprite>> cbOnSuccess,
        string screenName = "",
        string directoryName = "",
        bool enableVersionControl = false,
        SpriteMeshType spriteMeshType = SpriteMeshType.FullRect,
        TextureWrapMode textureWrapMode = TextureWrapMode.Clamp
        )
    {
        // An empty list is answered at once with an empty sprite list and id 0, and nothing is
        // queued.
        if (spriteUrl.Any() == false)
        {
            if (cbOnSuccess != null)
            {
                cbOnSuccess(new List<Sprite>());
            }
            return 0;
        }
        // The default "" counts as a valid screen name. A request with "" therefore switches the
        // current name to "", and the next Update switches it back to the real screen.
        I.UpdateScreenName(screenName);
        // The request gets its own copy, so later changes to the caller's list do not affect it.
        var spriteUrlCopy = new List<string>(spriteUrl);
        HpRequestSpriteCacheBase reqSpriteCache = null;
        if (enableVersionControl) 
        {
            reqSpriteCache = new HpRequestSpriteCacheWithVersionControl(screenName, directoryName, spriteUrlCopy, cbOnSuccess, spriteMeshType, textureWrapMode);
        } 
        else 
        {
            reqSpriteCache = new HpRequestSpriteCache(screenName, directoryName, spriteUrlCopy, cbOnSuccess, spriteMeshType, textureWrapMode);
        }
        I.mbrRequestedCaches.Add(reqSpriteCache);
        return reqSpriteCache.GetId();
    }

    public static Sprite LoadSprite(string assetPath, float pivotX = 0.5f, float pivotY = 0.5f, SpriteMeshType spriteMeshType = SpriteMeshType.FullRect, TextureWrapMode textureWrapMode = TextureWrapMode.Clamp)
    {
        var binary = System.IO.File.ReadAllBytes(assetPath);
        return CreateSprite(binary, pivotX, pivotY, spriteMeshType, textureWrapMode);
    }

    public static Sprite CreateSprite(byte[] bytes, float pivotX = 0.5f, float pivotY = 0.5f, SpriteMeshType spriteMeshType = SpriteMeshType.FullRect, TextureWrapMode textureWrapMode = TextureWrapMode.Clamp)
    {
        // The 2x2 size is only a starting size, since LoadImage resizes the texture. Passing true
        // frees its CPU-side copy.
        var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        texture.wrapMode = textureWrapMode;
        var result = texture.LoadImage(bytes, true);

        if (texture.width == 8 && texture.height == 8)
        {
            Destroy(texture);
            // The bogus texture is instantiated so that destroying this sprite's texture never
            // destroys the shared field.
            texture = Instantiate(I.textureForBogus);
        }

        // The rect covers the whole texture. The pivot is a fraction of it, centred by default, at
        // 100 pixels per unit with no extrusion.
        return Sprite.Create(
            texture, 
            new Rect(0.0f, 0.0f, texture.width, texture.height), 
            new Vector2(pivotX, pivotY), 
            100.0f, 
            0, 
            spriteMeshType);
    }

    public static int GetCacheNum()
    {
        // Counts only requests still pending, not loaded sprites.
        return I.mbrRequestedCaches.Count;
    }

    public static float GetProgressById(int id)
    {
        // Finished requests leave the list, so their id reads 0, the same as an unknown id.
        var request = I.mbrRequestedCaches.FirstOrDefault(req => req.GetId() == id);
        if (request != null)
        {
            return request.GetProgress();
        }
        else
        {
            return 0.0f;
        }
    }

    public static string GetCurrentScreenName()
    {
        return I.mbrCurentScreenName;
    }

    //------------------------------------------------------------ Logic Function
    static string DetermineCurrentScreenName()
    {
        var screen = HpUIManager.GetCurrentScreen();
        if (screen != null)
        {
            return screen.name;
        }
        else
        {
            return c_NULL_SCREEN_NAME;
        }
    }

    void UpdateScreenName(string screenName)
    {
        // Example: with the current name Null and the screen Title, Title is adopted with no
        // check. Moving then to Battle runs CheckMemoryLeak and adopts Battle.
        // ScreenInitialLoading is ignored and Battle stays current.
        bool isScreenValid = (screenName != c_NULL_SCREEN_NAME) && (screenName != c_INITIAL_SCREEN_NAME);
        if (screenName != I.mbrCurentScreenName && isScreenValid)
        {
            if (I.mbrCurentScreenName != c_NULL_SCREEN_NAME && isScreenValid)
            {
                I.CheckMemoryLeak();
            }
            I.mbrCurentScreenName = screenName;
        }
    }

    void ProcessSpriteRequests()
    {
        // The count is taken once and done requests are removed only after the loop. Requests
        // added during this loop therefore wait until the next frame, and the indices never shift
        // mid-loop.
        var cnt = mbrRequestedCaches.Count;
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                var req = mbrRequestedCaches[i];
                req.Update();
                if (req.IsDone())
                {
                    req.OnLoadingFinish();
                    mbrDoneCaches.Add(req);
                }
            }

            var doneCnt = mbrDoneCaches.Count;
            if (doneCnt > 0)
            {
                for (int i = 0; i < doneCnt; i++)
                {
                    mbrRequestedCaches.Remove(mbrDoneCaches[i]);
                }
                mbrDoneCaches.Clear();
            }
        }
    }

    HpLoadedSpriteCache FindCache(string spriteName)
    {
        var cnt = mbrLoadedCaches.Count;
        for (int i = 0; i < cnt; i++)
        {
            var cache = mbrLoadedCaches[i];
            if (cache.spriteName == spriteName)
            {
                return cache;
            }
        }
        return null;
    }

    void AddSpriteCache(Sprite sprite, Texture2D texture2D, string spriteName, string screenName)
    {
        var cache = new HpLoadedSpriteCache();
        cache.spriteName = spriteName;
        cache.screenName = screenName;
        cache.texture = texture2D;
        cache.sprite = sprite;
        mbrLoadedCaches.Add(cache);
    }

    /// <summary>
    /// Entries whose sprite and texture both compare null (destroyed, under Unity's equality) are
    /// removed. Entries with either one still alive are kept.
    /// </summary>
    void CheckMemoryLeak()
    {
        var cnt = mbrLoadedCaches.Count;
        if (cnt > 0)
        {
            var destroyedCacheList = new List<HpLoadedSpriteCache>();
            var strBld = new System.Text.StringBuilder();
            var leakedCnt = 0; 
            for (int i = 0; i < cnt; i++)
            {
                var cache = mbrLoadedCaches[i];
                bool destroyed = cache.sprite == null && cache.texture == null;
                if (destroyed)
                {
                    destroyedCacheList.Add(cache);
                }
                else
                {
                    strBld.Append(leakedCnt);
                    strBld.Append(" - At ");
                    strBld.Append(cache.screenName);
                    strBld.Append(", Sprite ");
                    strBld.Append(cache.spriteName);
                    strBld.Append(" is not destroyed!!!");
                    strBld.AppendLine();
                    leakedCnt++;
                } 
            }

            // Removal is a second pass, so the first loop indexes an unchanged list.
            cnt = destroyedCacheList.Count;
            for (int i = 0; i < cnt; i++)
            {
                var cache = destroyedCacheList[i];
                mbrLoadedCaches.Remove(cache);
            }
        }
    }
}
