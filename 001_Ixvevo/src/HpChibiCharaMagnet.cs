/*
 * Small character magnet. Create instantiates the prefab; LoadData or LoadDataFromCardId picks the
 * character and loads its mini standing sprite; Start tints the frame with the colour for the
 * character's element. Because Start reads the character, a load method must run before the
 * object's first frame. OnDestroy unloads the character's sprites, and CalcRandomTransform with
 * SetTransform give each magnet a random vertical offset and tilt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HpChibiCharaMagnetTransform
{
    /// <summary>
    /// 回転かける
    /// </summary>
    public float rotate = 0.0f;
    
    public Vector3 localPosition = Vector3.zero;    
}

public class HpChibiCharaMagnet : MonoBehaviour
{
    private const string c_PREFAB_PATH = "Prefab/ChibiCharaMagnet";

    public Image idolImage;
    public Image frameImage;
    public Color[] elementColors;

    private HpMasterCharacter mbrMasterCharacter;


    #region 本体

    void Start()
    {
        ErrorCheck();
		// elementColors is indexed by element value, so it needs one entry per element.
		frameImage.color = elementColors[mbrMasterCharacter.element];
    }

    void OnDestroy()
    {
        if(mbrMasterCharacter != null)
        {
            mbrMasterCharacter.UnloadAllSprites();
        }
    }

    public static HpChibiCharaMagnet Create(Transform pParent)
    {
        GameObject pPrefab = HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);
        HpChibiCharaMagnet pChibiCharaMagnet = HpDef.Create<HpChibiCharaMagnet>(pPrefab, pParent);
        return pChibiCharaMagnet;
    }

    public void LoadData(int sCharacterId, HpMasterDataService pMasterDataService)
    {
        // sCharacterId is a key into the character master data.
        mbrMasterCharacter = pMasterDataService.GetMasterData<HpMasterCharacter>()[sCharacterId];

        mbrMasterCharacter.GetSpriteStandingMini((Sprite pSprite) =>
        {
            if(idolImage != null)
            {
                idolImage.sprite = pSprite;
                idolImage.SetNativeSize();
            }
        },false);
    }

    public void LoadDataFromCardId(int sCardId, HpMasterDataService pMasterDataService)
    {
        HpMasterCard pCard = pMasterDataService.GetMasterData<HpMasterCard>()[sCardId];
        mbrMasterCharacter = pCard.GetMasterCharacter();

        mbrMasterCharacter.GetSpriteStandingMini((Sprite pSprite) =>
        {
            if(idolImage != null)
            {
                idolImage.sprite = pSprite;
                idolImage.SetNativeSize();
            }
        },false);
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so each result runs from x-1 to y inclusive; a
    /// range of (-10, 10) yields -11 to 10. The int casts drop any fractions of the range.
    /// </summary>
    public HpChibiCharaMagnetTransform CalcRandomTransform(Vector2 vPosYRandomRange, Vector2 vAngleRandomRange)
    {
        return new HpChibiCharaMagnetTransform()
        {
            localPosition = new Vector3(0.0f, UnityEngine.Random.Range((int)vPosYRandomRange.x-1, (int)vPosYRandomRange.y + 1), 0.0f),
            rotate = UnityEngine.Random.Range((int)vAngleRandomRange.x-1, (int)vAngleRandomRange.y + 1)
        };
    }

    public void SetTransform(HpChibiCharaMagnetTransform pTransform)
    {
        // Adds to the current position instead of replacing it, so applying the same transform
        // twice doubles the offset.
        transform.localPosition += pTransform.localPosition;
        // Rotates about the local z axis by rotate degrees, tilting the magnet in the UI plane.
        transform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), pTransform.rotate);
    }

	void ErrorCheck()
	{
	}
}
#endregion
