/*
 * Text overlay for a face icon, built from one of four prefabs chosen by pattern. Load creates it
 * and records the pattern, which HpFaceIcon.ShowText compares to decide whether to replace it.
 * SetCardData fills whichever text fields the prefab provides: names and progress come from the
 * master and user card, and the three stats come from the owning HpFaceIcon. SwitchDisplay cycles
 * the display groups, and SetGray and SetWhite recolor all the texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpFaceIconText : MonoBehaviour
{
   private const string c_pLOG_HEADER = "[HpFaceIconText] ";

   private static string c_pPREFAB_PATH_FULL = "Prefab/FaceIconTextFull";
   private static string c_pPREFAB_PATH_MIDDLE = "Prefab/FaceIconTextMiddle";
   private static string c_pPREFAB_PATH_FAN = "Prefab/FaceIconTextFan";
   private static string c_pPREFAB_PATH_LEVEL = "Prefab/FaceIconTextLevel";
   /// <summary>
   /// Length limit passed to GetSplitNames when splitting the character name and card name.
   /// </summary>
   private const int c_sCARD_NAME_MAXLENGTH = 12;

   public enum ePATTERN {
      FULL,
      MIDDLE,
      FAN,
      LEVEL
   }

   [Header("Display Group 1")]
   [SerializeField]
   private Text textCardName;
   [SerializeField]
   private Text textCharacterName;
   [SerializeField]
   private Text textNameRubi;
   [SerializeField]
   private Text textLevel;
   [SerializeField]
   private Text textVocal;
   [SerializeField]
   private Text textDance;
   [SerializeField]
   private Text textVisual;
   [SerializeField]
   private Image imageVocalUpIcon;
   [SerializeField]
   private Image imageDanceUpIcon;
   [SerializeField]
   private Image imageVisualUpIcon;

   [Header("Display Group 2")]
   [SerializeField]
   private Text textLesson;
   [SerializeField]
   private Text textTrust;
   [SerializeField]
   private Text textFan;

   /// <summary>
   /// Set by Load; HpFaceIcon.ShowText compares it with the requested pattern.
   /// </summary>
   public ePATTERN                                      Pattern;
   private HpFaceIcon                                   mbrFaceIcon;
   private HpMasterCard                                 mbrMasterCard;
   private int                                          mbrDisplayIndex;
   private Text[]                                       mbrTexts;
   [SerializeField]
   private List<GameObject> displayGroup = new List<GameObject>();

   public void SetCardData(HpFaceIcon pFaceIcon, HpMasterCard pMasterCard, HpUserCard pUserCard)
   {
      mbrFaceIcon = pFaceIcon;
      mbrMasterCard = pMasterCard;
      // The icon and master card are stored before this check, so SetSpecialIcon can still read
      // stats from the icon when card data is missing.
      if (pMasterCard == null || pUserCard == null)
      {
         return;
      }

      // Element 0 goes to the card name and element 1 to the character name. Each field is written
      // only if the prefab has it, since the four prefabs carry different sets of texts.
      string[] sCharacterNameAndCardName = pMasterCard.GetSplitNames(c_sCARD_NAME_MAXLENGTH, pUserCard.isChanged);
      if(textCardName != null){
         textCardName.text = sCharacterNameAndCardName[0];
      }
      if (textCharacterName != null)
      {
         textCharacterName.text = sCharacterNameAndCardName[1];
      }
      if (textNameRubi != null)
      {
         textNameRubi.text = mbrMasterCard.GetMasterCharacter().nameRoman;
      }
      if (textLevel != null)
      {
         // Shown as current level over maximum level, for example 35/60.
         textLevel.text = pUserCard.level + "/" + pUserCard.CalculateMaxLevel();
      }
      if (textVocal != null)
      {
         // Stats come from the icon, so they show the standard or event values that HpFaceIcon
         // read last.
         textVocal.text = mbrFaceIcon.GetVocal().ToString();
      }
      if (textDance != null)
      {
         textDance.text = mbrFaceIcon.GetDance().ToString();
      }
      if (textVisual != null)
      {
         textVisual.text = mbrFaceIcon.GetVisual().ToString();
      }
      if (textLesson != null)
      {
         textLesson.text = pUserCard.CalculateLessonProgress() + "%";
      }
      if (textTrust != null)
      {
         textTrust.text = "Lv" + pUserCard.GetUserCharacter().GetTrustLevel();
      }
      if (textFan != null)
      {
         textFan.text = HpDef.CreatePeopleNumString(pUserCard.GetUserCharacter().fansCount, true);
      }
   }

   public void SetSpecialIcon(bool bIsSpecial)
   {
      if(imageVocalUpIcon != null) {
         imageVocalUpIcon.gameObject.SetActive(bIsSpecial);
      }
      if(imageDanceUpIcon != null) {
         imageDanceUpIcon.gameObject.SetActive(bIsSpecial);
      }
      if(imageVisualUpIcon != null) {
         imageVisualUpIcon.gameObject.SetActive(bIsSpecial);
      }
      // Stat texts are rewritten only when the bonus applies, after HpFaceIcon has re-read event
      // values. Turning the bonus off leaves the texts as they were.
      if(bIsSpecial) {
         textVocal.text = mbrFaceIcon.GetVocal().ToString();
         textDance.text = mbrFaceIcon.GetDance().ToString();
         textVisual.text = mbrFaceIcon.GetVisual().ToString();
      }
   }

   public string GetCardName()
   {
      return textCardName.text;
   }

   // 表示を切り替える
   public void SwitchDisplay()
   {
      // Increments, then wraps. With two groups the index goes 0, 1, 0, and exactly one group is
      // active afterwards.
      mbrDisplayIndex = ++mbrDisplayIndex % displayGroup.Count;
      for (int i = 0; i < displayGroup.Count; ++i)
      {
         displayGroup[i].SetActive(mbrDisplayIndex == i);
      }
   }

   public void SetActive(bool bIsActive)
   {
      gameObject.SetActive(bIsActive);
   }

   public void SetGray()
   {
      // The Text components are collected on the first call and reused. The default lookup returns
      // only active ones, so the array reflects what was active at that moment.
      if (mbrTexts == null)
      {
         mbrTexts = GetComponentsInChildren<Text>();
      }
      for(int i = 0; i < mbrTexts.Length; i++)
      {
         mbrTexts[i].color = Color.gray;
      }
   }

   public void SetWhite()
   {
      if (mbrTexts == null)
      {
         mbrTexts = GetComponentsInChildren<Text>();
      }
      for (int i = 0; i < mbrTexts.Length; i++)
      {
         mbrTexts[i].color = Color.white;
      }
   }

   public static HpFaceIconText Load(RectTransform pParent, ePATTERN ePattern)
   {
      // Maps the pattern to its prefab path, creates the prefab under pParent with its local
      // layout kept, and records the pattern on the new component.
      string sPath = string.Empty;
      switch (ePattern) {
         case ePATTERN.FULL:
            sPath = c_pPREFAB_PATH_FULL;
            break;
         case ePATTERN.MIDDLE:
            sPath = c_pPREFAB_PATH_MIDDLE;
            break;
         case ePATTERN.FAN:
            sPath = c_pPREFAB_PATH_FAN;
            break;
         case ePATTERN.LEVEL:
            sPath = c_pPREFAB_PATH_LEVEL;
            break;
      }

      GameObject pPrefab = (GameObject)Resources.Load(sPath);
      GameObject pInstance = Instantiate(pPrefab);
      pInstance.transform.SetParent(pParent, false);
      var pCompo = pInstance.GetComponent<HpFaceIconText>();
      pCompo.Pattern = ePattern;
      return pCompo;
   }
}
