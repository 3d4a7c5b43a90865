/*
 * Sends sprite requests by URL to the static HpSpriteManager and returns its int result, while
 * RequestSpriteCache builds an HpSpriteCache directly.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class HpSpriteServiceWithManager : HpSpriteService
{
    public int RequestSprite(string spriteUrl, Action<Sprite> cbOnSuccess, string screenName, string directoryName, bool enableVersionControl = false)
    {
        return HpSpriteManager.RequestSprite(spriteUrl, cbOnSuccess, screenName, directoryName, enableVersionControl);
    }

    public int RequestSprites(List<string> spriteUrl, Action<List<Sprite>> cbOnSuccess, string screenName, string directoryName, bool enableVersionControl = false)
    {
        return HpSpriteManager.RequestSprites(spriteUrl, cbOnSuccess, screenName, directoryName, enableVersionControl);
    }

    public HpSpriteCache RequestSpriteCache(string imagePath, bool enableVersionControl = true)
    {
        // Version control defaults to true here, unlike the two request methods, where it defaults
        // to false.
        return new HpSpriteCache(imagePath, enableVersionControl);
    }
}
