/*
 * Holds a tab sprite name with idle and active sprite arrays indexed by eSPRITE_POS, and destroys
 * those sprites when asked.
 */
using UnityEngine;

/// <summary>
/// CharaGashaタブ用のスプライトをまとめておくだけのやつ
/// </summary>
public class HpScreenGashaTabSpriteSet
{
    public enum eSPRITE_POS
    {
        LEFT,
        CENTER,
        RIGHT
    }

    private string mbrSpriteName;
    private Sprite[] mbrIdleTabSprites;
    private Sprite[] mbrActiveTabSprites;

    public HpScreenGashaTabSpriteSet(string spriteName, Sprite[] idle, Sprite[] active)
    {
        mbrSpriteName = spriteName;
        mbrIdleTabSprites = idle;
        mbrActiveTabSprites = active;
    }

    public string GetSpriteName()
    {
        return mbrSpriteName;
    }

    public Sprite Get(eSPRITE_POS pos, bool isActive)
    {
        int _pos = (int)pos;
        // The enum value is the array index, so each array needs entries 0 to 2 for LEFT, CENTER
        // and RIGHT.
        return (isActive) ? mbrActiveTabSprites[_pos] : mbrIdleTabSprites[_pos];
    }

    public void DestroyAllSprites()
    {
        if(mbrIdleTabSprites != null)
        {
            for(int i = 0; i < mbrIdleTabSprites.Length; i++)
            {
                Sprite s = mbrIdleTabSprites[i];
                if(s == null)
                {
                    continue;
                }

                // Each sprite's texture is destroyed along with the sprite. The arrays are then
                // set to null, so a second call does nothing and Get can no longer be used.
                Object.Destroy(s.texture);
                Object.Destroy(s);
            }
            mbrIdleTabSprites = null;
        }

        if(mbrActiveTabSprites != null)
        {
            for(int i = 0; i < mbrActiveTabSprites.Length; i++)
            {
                Sprite s = mbrActiveTabSprites[i];
                if(s == null)
                {
                    continue;
                }

                Object.Destroy(s.texture);
                Object.Destroy(s);
            }
            mbrActiveTabSprites = null;
        }
    }
}
