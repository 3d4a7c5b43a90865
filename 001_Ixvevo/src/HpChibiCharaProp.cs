/*
 * Dresses a set of present-box images for a character. SetUp stores the character id, puts the
 * unit sprite on boxes 2 and 3 and the element sprite on boxes 1 and 4, then requests the unique
 * item sprite by path. The character's master data is fetched on first use and kept for later
 * lookups. ShowConfettiParticle and HideConfettiParticle toggle the confetti effect.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サイコ箱　属性箱　ユニット箱　を固定にして、マグネットから呼び出し
/// </summary>
public class HpChibiCharaProp : MonoBehaviour
{   
    public int characterId;
    public Sprite[] unitBox;
    public Sprite[] attributeBox;
    public Sprite   saikoBox;

    /// <summary>
    /// Slots are addressed by the index constants below.
    /// </summary>
    public UnityEngine.UI.Image[] presentBoxes;
    public UnityEngine.UI.Image uniqueItem;

    public UnityEngine.ParticleSystem confettiParticle;

    private const int c_saikoPresentBox1Index = 0;
    private const int c_saikoPresentBox2Index = 5;
    private const int c_attributePresentBox1Index = 1;
    private const int c_attributePresentBox2Index = 4;
    private const int c_unitPresentBox1Index = 2;
    private const int c_unitPresentBox2Index = 3;

    private HpMasterCharacter mbrCharacter;

    public static string c_PRESENT_BOX_PREFAB_PATH = "Prefab/BirthdayChibicharaProps";
    
	// Use this for initialization
	void Start ()
    {       
	    ErrorCheck();
	}
    
    public void SetUp(int masterCharacterId, string uniqueItemPath)
    {
        characterId = masterCharacterId;
        SetUnitBox();
        SetAttributeBox();
        SetUniquePresent(uniqueItemPath);
    }

    public void ShowConfettiParticle()
    {
        // The object is activated before Play so the system can run.
        confettiParticle.gameObject.SetActive(true);
        confettiParticle.Play();
    }

    public void HideConfettiParticle()
    {
        confettiParticle.gameObject.SetActive(false);
    }

    void ErrorCheck()
    {
    }

    

    private void SetUnitBox()
    {
        //0はサイコ, 5はサイコうら
        SetSprite(presentBoxes[c_unitPresentBox1Index], GetUnitBoxSprite());
        SetSprite(presentBoxes[c_unitPresentBox2Index], GetUnitBoxSprite());
    }

    private void SetAttributeBox()
    {
        //1は属性囲, 4は属性うら
        SetSprite(presentBoxes[c_attributePresentBox1Index], GetAttributeBoxSprite());
        SetSprite(presentBoxes[c_attributePresentBox2Index], GetAttributeBoxSprite());
    }

    private void SetUniquePresent(string path)
    {
        var uniqueSpritePath = path;
        // When the path equals string.Empty, no request is made and the unique item keeps its
        // current look.
        if(uniqueSpritePath != string.Empty)
        {
            // Hidden until the requested sprite arrives, so the old sprite is not shown meanwhile.
            uniqueItem.color = Color.clear;
            HpSpriteManager.RequestSprite(uniqueSpritePath, (Sprite sprite)=>
            {
                SetSprite(uniqueItem, sprite);
                // The image may have been destroyed before the sprite arrived.
                if(uniqueItem != null)
                {
                    uniqueItem.color = Color.white;
                }
            });
        }
    }
    

    private Sprite GetAttributeBoxSprite()
    {
        // Cached after the first lookup, so this method and GetUnitBoxSprite share one fetch.
        if(mbrCharacter == null)
        {
            var masterCharacterList = HpMasterManager.GetMasterData<HpMasterCharacter>();
            mbrCharacter = masterCharacterList[characterId];
        }
        return attributeBox[mbrCharacter.element];
    }

    private Sprite GetUnitBoxSprite()
    {
        if(mbrCharacter == null)
        {
            var masterCharacterList = HpMasterManager.GetMasterData<HpMasterCharacter>();
            mbrCharacter = masterCharacterList[characterId];
        }
        // Unit ids map to the entry one lower: unit 1 uses unitBox[0].
        return unitBox[mbrCharacter.unitId-1];
    }

    void SetSprite(Image image, Sprite sprite)
    {
        // A null image or sprite leaves the image unchanged.
        if(image != null && sprite != null)
        {
            image.sprite = sprite;
            image.SetNativeSize();
        }
    }

}
