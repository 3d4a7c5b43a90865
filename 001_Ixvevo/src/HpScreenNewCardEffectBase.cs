/*
 * Fills the shared UI parts from a card record. The character's element picks the name plate
 * sprite and one colour, which is used for the name outlines and the nickname. A rarity icon is
 * set up under its parent, and the name texts and optional first-scout line are filled in.
 * Subclasses call InitializeUI first, then add their own images.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class HpScreenNewCardEffectBase : MonoBehaviour
{
    private const float	c_RARITY_ICON_ADJUSTMENT_RATIO = 1.0f;

    public Transform rarityIconParent;
    public Image	charaNameBackground;
    public Text		characterAnotherName;
    public Text		characterName;
    public Text		characterFurigana;
    public Sprite	physicalNameBackground;
    public Sprite	mentalNameBackground;
    public Sprite	intelliNameBackground;
    public Color physicalNameColor = Color.white;
    public Color mentalNameColor = Color.white;
    public Color intelliNameColor = Color.white;
    public Outline [] characterNameOutlines;
    public Text firstScoutText;

    // Init
    public virtual void InitializeUI(HpMasterCard masterCard)
    {
        //	Get Card
        HpMasterCharacter masterCharacter = HpMasterManager.GetMasterData<HpMasterCharacter>()[masterCard.characterId];

        // Card BackGround
        Color serifColor = Color.white;
        // An element outside the three cases leaves the background sprite as it was and keeps the
        // colour white.
        switch((HpDef.eCHARATYPE)masterCharacter.element)
        {
            case HpDef.eCHARATYPE.PHYSICAL:
                charaNameBackground.sprite = physicalNameBackground;
                serifColor = physicalNameColor;
                break;
      
            case HpDef.eCHARATYPE.MENTAL:
                charaNameBackground.sprite = mentalNameBackground;
                serifColor = mentalNameColor;
                break;
        
            case HpDef.eCHARATYPE.INTELLI:
                charaNameBackground.sprite = intelliNameBackground;
                serifColor = intelliNameColor;
                break;
        
            default:
                break;
        }

        // Rarity
        HpRarityIcon rarityIcon = HpRarityIcon.Load(rarityIconParent);
        rarityIcon.SetCardData((int)masterCard.keyId, 1, masterCard.IsChangeOnly());
        rarityIcon.SetNativeSize();

        // Name
        foreach(Outline outline in characterNameOutlines)
        {
            outline.effectColor = serifColor;
        }
        characterAnotherName.color	= serifColor;
        characterAnotherName.text	= masterCard.nickname;
        characterName.text			= masterCharacter.name;
        characterFurigana.text		= masterCharacter.nameRoman;

        if (firstScoutText != null)
        {
            var words = HpMasterManager.GetMasterData<HpMasterWords>();
            // First throws InvalidOperationException when no words entry matches this scene key
            // and character, so every character shown needs one. The lookup runs only when
            // firstScoutText is assigned.
            firstScoutText.text = words.Values.First(word => word.scene == c_NEW_SCOUT_SERIF_KEY && word.targetId == masterCharacter.keyId).words;
        }
    }
 

    // Check
    public void ErrorCheckCommonOjbect()
    {
    }
}
