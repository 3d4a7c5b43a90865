/*
 * Collects sprites so that one Destroy call can free each sprite together with its texture. Regist
 * returns the sprite it was given, so it can wrap a value inline.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HpSpriteDestroyer
{
    List<Sprite> spriteList = new List<Sprite>();
    
    public HpSpriteDestroyer()
    {
        spriteList = new List<Sprite>();
    }
    
    public Sprite Regist(Sprite sprite)
    {
        spriteList.Add(sprite);
        return spriteList.Last();
    }
    
    public void Destroy()
    {
        foreach (var sprite in spriteList)
        {
            // Unity's overloaded equality treats already destroyed objects as null, so these are
            // skipped.
            if (sprite != null)
            {
                MonoBehaviour.Destroy(sprite.texture);    
                MonoBehaviour.Destroy(sprite);    
            }
        }
        spriteList.Clear();
    }
}
