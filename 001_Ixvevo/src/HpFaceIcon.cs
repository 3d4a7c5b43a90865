/*
 * Shows one card as a face icon. SetCardData looks up the card's master record, picks frame and
 * rarity sprites by index, reads the stats and loads the costume art asynchronously. It then
 * refreshes the limit-break icon, badge, event-bonus icon and optional text overlay. The static
 * loaders create a prefab per size, and Init hides every overlay before any card is set. The stats
 * stored here are what HpFaceIconText prints, and SetSpecialIcon can switch them from standard to
 * event values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HpFaceIcon : MonoBehaviour
{

   private const string c_pLOG_HEADER = "[HpFaceIcon] ";

   private static string c_pPREFAB_PATH = "Prefab/FaceIcon";

   private static string c_pPREFAB_PATH_thumb = "Prefab/FaceIcon_thumb";

   /// <summary>
   /// Default hold duration that SetHold passes to SetFaceIconHold.
   /// </summary>
   private const double c_dHOLD_EVENT_SECONDS = 0.5;

   /// <summary>
   /// Together with c_sELEMENT_COUNT this gives the offset GetRarityImageIndex adds for changed
   /// cards: 4 × 3 = 12.
   /// </summary>
   private const int c_sRARITY_COUNT = 4;

   private const int c_sELEMENT_COUNT = 3;

   /// <summary>
   /// Rarity image scale for S, M and L; XS uses the smaller factor on the next line.
   /// </summary>
   private const float c_fRARITY_IMAGE_SCALE = 0.7f;
   private const float c_fRARITY_IMAGE_XS_SCALE = 0.6f;

   public enum eSIZE
   {
      XS,
      S,
      M,
      L
   }

   //キャッシュ参照用
   [SerializeField] private RectTransform mostParentObject;
   [SerializeField]
   private Image imageidol;
   [SerializeField]
   private Image imageFrame;
   [SerializeField]
   private Image imageRarity;

   [SerializeField]
   private GameObject markInDeckForL;
   [SerializeField]
   private GameObject markInDeckForM;
   [SerializeField]
   private Image selectedFrame;

   [SerializeField]
   private List<GameObject> positionBadges = new List<GameObject>();
   [SerializeField]
   private Transform limitBreakIconParent;
   [SerializeField]
   private GameObject conditionIcon;
   [SerializeField]
   private GameObject specialIcon;
   [SerializeField]
   private Text specialPercentText;

   [Header("Resources")]
   //使用するSprite達
   [SerializeField]
   private List<Sprite> frameList = new List<Sprite>();

   [SerializeField]
   private List<Sprite> rarityList = new List<Sprite>();
   [Header("Buttons")]
   [SerializeField]
   private HpButtonEX buttonFaceIcon;
   [SerializeField]
   private HpButtonEX buttonKizuna;
   [SerializeField] private RectTransform textParent;

   private HpMasterCardCostume
      mbrMasterCardCostume;

   private HpMasterCard
      mbrMasterCard;

   private HpUserCard
      mbrUserCard;

   private RectTransform                                mbrMyTransform;
   /// <summary>
   /// Stays M until Init runs. SetCardData reads it to choose tanzaku or thumbnail art, and
   /// SetSelected reads it to choose the deck mark.
   /// </summary>
   private eSIZE                                        mbrCurrentSize              = eSIZE.M;
   private bool                                         mbrIsGray                   = false;
   private int                                          mbrVocal;
   private int                                          mbrDance;
   private int                                          mbrVisual;
   private HpFaceIconText                               mbrFaceIconText;
   private HpLimitBreakIcon                             mbrLimitBreakIcon;
   private bool                                         mbrIsLock;
   private bool                                         mbrIsCenter;
   /// <summary>
   /// Last value passed to SetSpecialIcon, so that SetCardData and Reload can reapply the event
   /// state to a new card.
   /// </summary>
   private bool                                         mbrIsEventParam;
   /// <summary>
   /// Width and height that SetSize applies to mostParentObject; only XS is square.
   /// </summary>
   private Dictionary<eSIZE,Vector2> mbrIconSize = new Dictionary<eSIZE, Vector2>()
   {
      { eSIZE.XS, new Vector2(140f, 140f) },
      { eSIZE.S, new Vector2(228f, 288f) },
      { eSIZE.M, new Vector2(228f, 408f) },
      { eSIZE.L, new Vector2(228f, 586f) }
   };

   /// <summary>
   /// LoadFaceIcon calls this once right after instantiation. It applies the size and hides the
   /// deck marks, selection frame, condition icon, special icon and every position badge, so a
   /// fresh icon shows none of them until asked.
   /// </summary>
   void Init(eSIZE eSize)
   {
      SetSize(eSize);
      markInDeckForL.SetActive(false);
      markInDeckForM.SetActive(false);
      selectedFrame.gameObject.SetActive(false);
      conditionIcon.SetActive(false);
      specialIcon.SetActive(false);
      for(int sBig = 0;sBig < positionBadges.Count;sBig++){
         positionBadges[sBig].SetActive(false);
      }
   }

   /// <summary>
   /// Index into frameList. Rarity 0 uses the value from FindElement; any other rarity uses 2 +
   /// rarity, so rarity 1 maps to 3 and rarity 2 maps to 4.
   /// </summary>
   public static int GetFrameIndex(HpMasterCard pMasterCard)
   {
      if(pMasterCard.rarity == 0){
         return pMasterCard.FindElement();
      }else {
         return 2 + pMasterCard.rarity;
   
      }
   }


   /// <summary>
   /// Index into rarityList: rarity × 3 + element, raised by 12 when the user card is changed or
   /// the master card is change-only. Example: rarity 2 with element 1 gives 7, or 19 when changed.
   /// </summary>
   public static int GetRarityImageIndex(HpMasterCard pMasterCard, HpUserCard pUserCard)
   {
      int sIndex = (pMasterCard.rarity * c_sELEMENT_COUNT) + pMasterCard.FindElement();
      if(pUserCard.isChanged || pMasterCard.IsChangeOnly()) {
         sIndex += (c_sRARITY_COUNT * c_sELEMENT_COUNT);
      }
      return sIndex;
   }

   /// <summary>
   /// Fetches the RectTransform on first use and keeps it for later SetScale calls.
   /// </summary>
   RectTransform GetCachedTransform()
   {
      if (mbrMyTransform == null)
      {
         mbrMyTransform = GetComponent<RectTransform>();
      }
      return mbrMyTransform;
   }

   void SetSize(eSIZE eSize)
   {
      mbrCurrentSize  = eSize;
      mostParentObject.sizeDelta = mbrIconSize[eSize];
   }

   /// <summary>
   /// Builds a temporary user card at the given level for a master id, picks one costume for it and
   /// shows it through SetCardData. If no costume row has this card id, nothing is set and the icon
   /// keeps its earlier content.
   /// </summary>
   public void CreateAndSetNewCardData(int sMasterCardId, int sLevel = 1)
   {
      HpUserCard hpUserCardTmp = new HpUserCard(sMasterCardId);
      hpUserCardTmp.level = sLevel;

      IEnumerable<HpMasterCardCostume> emuCostume = HpMasterManager.GetMasterData<HpMasterCardCostume>().Values.Where(pMstCostumeTmp => pMstCostumeTmp.cardId == sMasterCardId);
      if(emuCostume != null && emuCostume.Count() > 0) {
         // 同一カードに違うコスチュームがある場合にはコスチュームタイプ基準で優先順位をつける
         // おはかわ→ドレス→普段着
         HpMasterCardCostume masterCardCostumeTmp = null;
         foreach(HpMasterCardCostume mstTmp in emuCostume) {
            if(masterCardCostumeTmp == null) {
               masterCardCostumeTmp = mstTmp;
            } else {
               // Keeps the costume with the lowest costume type id; on a tie the one found first
               // stays.
               if(masterCardCostumeTmp.GetCostumeTypeId() > mstTmp.GetCostumeTypeId()) {
                  masterCardCostumeTmp = mstTmp;
               }
            }
         }

         hpUserCardTmp.currentCostume.cardCostumeId = (int)masterCardCostumeTmp.keyId;
         SetCardData(hpUserCardTmp);
      }
   }

   //Spriteを設定して大きさを調整
   public void SetCardData(HpUserCard pUserCard, bool bIsCenter = false, bool bIsLock = false, Action onCompleteLoading = null)
   {
      // The flags are stored before the validity check, so Reload repeats them even after a
      // rejected card.
      mbrUserCard = pUserCard;
      mbrIsLock = bIsLock;
      mbrIsCenter = bIsCenter;
      Dictionary<int, HpMasterCard> masterCardTmp = HpMasterManager.GetMasterDataCard();

      // A null card, or an id absent from master data, disables the button and still invokes
      // onCompleteLoading before returning.
      if (mbrUserCard == null || !masterCardTmp.ContainsKey(mbrUserCard.cardId))
      {
         SetEnabled(false);
         if(onCompleteLoading != null){
            onCompleteLoading();
         }

         return;
      }

      mbrMasterCard                        = masterCardTmp[mbrUserCard.cardId];

      int  sFrameListIndex = GetFrameIndex(mbrMasterCard);
      imageFrame.sprite     = frameList[sFrameListIndex];
      int  sListIndex        = GetRarityImageIndex(mbrMasterCard, mbrUserCard);
      imageRarity.sprite     = rarityList[sListIndex];

      // Stats start as standard values. SetSpecialIcon replaces them with event values when the
      // bonus applies.
      pUserCard.GetParam(out mbrVocal, out mbrDance, out mbrVisual, HpDef.eCARD_STATUS.STANDARD);
      mbrMasterCardCostume = HpDef.GetCardCostumeFromUserCard(pUserCard);
      // Without a costume record the method stops here. The art, limit-break icon, badge, button
      // state and text keep their earlier values.
      if(mbrMasterCardCostume == null) {
         return;
      }
      // Captured so the asynchronous sprite callback can tell whether the icon still shows the
      // same costume.
      long lMasterCostumeId = mbrMasterCardCostume.keyId;

      if(mbrCurrentSize != eSIZE.XS){
         mbrMasterCardCostume.GetSpriteTanzaku((Sprite sprite) => {
            // Applies the sprite and fires onCompleteLoading only if the image still exists and no
            // later SetCardData has switched costume. A late load for an earlier card is dropped.
            if(imageidol != null && lMasterCostumeId == mbrMasterCardCostume.keyId) {
               imageidol.sprite = sprite;
               imageidol.SetNativeSize();
               if(onCompleteLoading != null) {
                  onCompleteLoading();
               }
            }
         });
         // Sizes other than XS get the tanzaku art and a 0.7 rarity scale. SetNativeSize then
         // sizes the rarity image to its sprite's own pixels.
         imageRarity.GetComponent<Transform>().localScale = Vector3.one * c_fRARITY_IMAGE_SCALE;
         imageRarity.SetNativeSize();
      }else {
         // XS uses the thumbnail art and a 0.6 rarity scale.
         mbrMasterCardCostume.GetSpriteThumbnail((Sprite sprite) => {
            if(imageidol != null && lMasterCostumeId == mbrMasterCardCostume.keyId) {
               imageidol.sprite = sprite;
               imageidol.SetNativeSize();
               if(onCompleteLoading != null) {
                  onCompleteLoading();
               }
            }
         });
         imageRarity.GetComponent<Transform>().localScale = Vector3.one * c_fRARITY_IMAGE_XS_SCALE;
         imageRarity.SetNativeSize();
      }

      // The limit-break icon is created once under limitBreakIconParent and reused on later calls.
      if(mbrLimitBreakIcon == null) {
         mbrLimitBreakIcon = HpLimitBreakIcon.Load(limitBreakIconParent);
      }

      mbrLimitBreakIcon.SetCardData(pUserCard, true);

      // Only badge 0 is touched here: it is shown when the card is the center and hidden
      // otherwise.
      SetBadge(bIsCenter);
      SetEnabled(true);
      // Reapplies the last event state so that the special icon and stats match the new card.
      SetSpecialIcon(mbrIsEventParam);
      // The overlay is refreshed only if ShowText has created it and its component is enabled.
      if(mbrFaceIconText != null && mbrFaceIconText.enabled) {
         mbrFaceIconText.SetCardData(this, mbrMasterCard, mbrUserCard);
      }
   }

   // フェイスアイコンのリロード処理
   public void Reload()
   {
      // Repeats SetCardData with the stored card and flags, but with no loading callback.
      SetCardData(mbrUserCard, mbrIsCenter, mbrIsLock);
   }

   public string GetCardName()
   {
      return string.Empty;
   }

   // 有効・無効を切り替える
   public void SetEnabled(bool bIsEnabled)
   {
      buttonFaceIcon.SwitchToggle(bIsEnabled);
   }

   // キズナボタンの表示非表示を切り替える
   public void SetKizunaButtonActive(bool bIsActive)
   {
      buttonKizuna.gameObject.SetActive(bIsActive);
   }

   /// <summary>
   /// The bonus icon shows only when bIsActive is true and this card's in-session bonus is above 0.
   /// The percent text is formatted from the bonus either way.
   /// </summary>
   public void SetSpecialIcon(bool bIsActive)
   {
      mbrIsEventParam = bIsActive;
      float evnQV = HpEventContainer.I.GetInSessionEventSpecial(mbrUserCard);
      bool isSpecial = false;
      if(bIsActive) {
         isSpecial = evnQV > 0.0f;
      }
      specialIcon.SetActive(isSpecial);
      
      string text_status_up = HpLocalizeManager.GetMessage("marathon/status_up_format").message;
      specialPercentText.text = string.Format(text_status_up, evnQV);

      // Without a text overlay the method stops here, so the stored stats keep their standard
      // values.
      if(mbrFaceIconText == null) {
         return;
      }
      // When the bonus is shown, the stats are re-read as event values before the overlay prints
      // them.
      if(isSpecial) {
        mbrUserCard.GetParam(out mbrVocal, out mbrDance, out mbrVisual, HpDef.eCARD_STATUS.EVENT);
      }
      mbrFaceIconText.SetSpecialIcon(isSpecial);
   }
   public bool IsDisplaySpecialIcon()
   {
      return specialIcon.activeSelf;
   }

   // 選択状態にする
   public void SetSelected(bool bSelected)
   {
      // The in-deck mark follows the size. L and M each have their own mark, while S and XS show
      // only the selection frame.
      selectedFrame.gameObject.SetActive(bSelected);
      markInDeckForL.SetActive(bSelected && mbrCurrentSize == HpFaceIcon.eSIZE.L);
      markInDeckForM.SetActive(bSelected && mbrCurrentSize == HpFaceIcon.eSIZE.M);
   }
   /// <summary>
   /// A negative or too-large sNum hides every badge. Otherwise only badge sNum changes, and
   /// showing it also sets the center flag: true for index 0, false for any other index.
   /// </summary>
   public void SetBadge(bool bActive, int sNum = 0)
   {
      if(sNum < 0 || positionBadges.Count <= sNum) {
         for(int i = 0; i < positionBadges.Count; i++) {
            positionBadges[i].SetActive(false);
         }
         return;
      }

      if(bActive){
         bool isCenter = sNum == 0;
         mbrIsCenter = isCenter;
      }
      positionBadges[sNum].SetActive(bActive);
   }
   // グレー状態かどうかを切り替える
   public void SetGray(bool bIsGray)
   {
      // Tints only the card art; the text overlay is colored through SetGrayText and SetWhiteText.
      imageidol.color = !bIsGray ? Color.white : Color.gray;
      mbrIsGray = bIsGray;
   }

   // 空白・ダミー時に文字をグレーに描画する
   public void SetGrayText()
   {
      // Both text color methods rely on ShowText having already created the overlay.
      mbrFaceIconText.SetGray();
   }

   // 空白・ダミー時以外に文字を白く描画する
   public void SetWhiteText()
   {
      mbrFaceIconText.SetWhite();
   }

   public bool IsGray()
   {
      return mbrIsGray;
   }

   public void SetScale(float fScale)
   {
      // Z stays at 1, so only the 2D size changes.
      GetCachedTransform().localScale = new Vector3(fScale, fScale, 1);
   }
   public void SetScale(Vector2 vScale)
   {
      GetCachedTransform().localScale = new Vector3(vScale.x, vScale.y, 1);
   }
   // 絵柄条件良の表示、非表示切替
   public void SetConditionIcon(HpDef.eSAIKO_LIVE_CONDITION eCondition)
   {
      // Only NONE and GOOD change the icon; any other condition leaves it as it was.
      switch (eCondition)
      {
         case HpDef.eSAIKO_LIVE_CONDITION.NONE:
            conditionIcon.SetActive(false);
            break;
         case HpDef.eSAIKO_LIVE_CONDITION.GOOD:
            conditionIcon.SetActive(true);
            break;
      }
   }

   public void ShowConditionIdon()
   {
      // Reads the cached live condition for the current master card's character, so card data must
      // be set first.
      HpDef.eSAIKO_LIVE_CONDITION sCondition = HpAPICacheData.GetSaikoLiveCache().GetConditionByCharaID(GetMaster().characterId);
      SetConditionIcon(sCondition);
   }
   // ボタンをクリックした時の音をセットする用
   public void SetClickUpSe(HpAcbManager.eSE_CUE_ID eSeCueId)
   {
      buttonFaceIcon.CueId = eSeCueId;
   }
   // 無効ボタンはデフォルト音がないため、setter
   public void SetClickUpSoundON(bool bON)
   {
      buttonFaceIcon.soundON = bON;
   }

   public void SetLimitBreakIconActive(bool bIsActive)
   {
      limitBreakIconParent.gameObject.SetActive(bIsActive);
   }

   public void SetRarityIconActive(bool bIsActive)
   {
      imageRarity.gameObject.SetActive(bIsActive);
   }

   public HpUserCard GetUserCard()
   {
      return mbrUserCard;
   }

   //タッチアップイベントをコールバックとしてセット
   public void SetClickUp(Action cbClickUp)
   {
      buttonFaceIcon.OnClickUp(cbClickUp);
   }

   //長押しでコールバックを呼び出す
   public void SetHold(Action cbHold)
   {
      SetFaceIconHold(c_dHOLD_EVENT_SECONDS, cbHold);
   }

   // 長押しに要する時間を変更でき、長押しでコールバックを呼び出す
   public void SetFaceIconHold(double dSeconds, Action cbHold)
   {
      // During the tutorial no hold callback is registered.
      if(!HpTutorialManager.IsInTutorial()) {
         buttonFaceIcon.OnHold(dSeconds, cbHold);
      }
   }

   // キズナボタンにタッチアップでコールバックを呼び出す
   public void SetKizunaClickUp(Action cbClickUp)
   {
      buttonKizuna.OnClickUp(cbClickUp);
   }

   public HpMasterCard GetMaster(){
      return mbrMasterCard;
   }

   public int GetVocal()
   {
      return mbrVocal;
   }

   public int GetDance()
   {
      return mbrDance;
   }

   public int GetVisual()
   {
      return mbrVisual;
   }

   public void SwitchDisplay()
   {
      if(mbrFaceIconText == null) {
         return;
      }
      mbrFaceIconText.SwitchDisplay();
   }

   /// <summary>
   /// Creates the overlay on first use and replaces it when a different pattern is requested. For
   /// the same pattern it only reactivates the existing overlay, without refreshing its data.
   /// </summary>
   public void ShowText(HpFaceIconText.ePATTERN ePattern)
   {
      if(mbrFaceIconText == null) {
         mbrFaceIconText = HpFaceIconText.Load(textParent, ePattern);
         mbrFaceIconText.SetCardData(this, mbrMasterCard, mbrUserCard);
      } else if(mbrFaceIconText.Pattern != ePattern) {
         Destroy(mbrFaceIconText.gameObject);
         mbrFaceIconText = HpFaceIconText.Load(textParent, ePattern);
         mbrFaceIconText.SetCardData(this, mbrMasterCard, mbrUserCard);
      } else {
         mbrFaceIconText.gameObject.SetActive(true);
      }
   }
   public void HideText()
   {
      if(mbrFaceIconText == null) {
         return;
      }
      mbrFaceIconText.SetActive(false);
   }

   private static HpFaceIcon LoadFaceIcon(Transform pParent, eSIZE eSize)
   {
      // XS uses the thumbnail prefab. S, M and L share one prefab and differ only in the size Init
      // applies.
      string sPath = eSize != eSIZE.XS ? c_pPREFAB_PATH : c_pPREFAB_PATH_thumb;
      var pPrefab = (GameObject)Resources.Load(sPath);
      var pInstance = Instantiate(pPrefab);
      // Passing false keeps the prefab's local layout under the new parent, and the anchors then
      // center it in that parent.
      pInstance.transform.SetParent(pParent, false);
      RectTransform pTransform = pInstance.GetComponent<RectTransform>();
      pTransform.anchorMin = new Vector2(0.5f, 0.5f);
      pTransform.anchorMax = new Vector2(0.5f, 0.5f);
      var pCompo = pInstance.GetComponent<HpFaceIcon>();
      pCompo.Init(eSize); 
      return pCompo;
   }

   public static HpFaceIcon LoadFaceIconL(Transform pParent)
   {
      return LoadFaceIcon(pParent,eSIZE.L);
   }

   public static HpFaceIcon LoadFaceIconM(Transform pParent)
   {
      return LoadFaceIcon(pParent, eSIZE.M);
   }

   public static HpFaceIcon LoadFaceIconS(Transform pParent)
   {
      return LoadFaceIcon(pParent, eSIZE.S);
   }

   public static HpFaceIcon LoadFaceIconXS(Transform pParent)
   {
      return LoadFaceIcon(pParent, eSIZE.XS);
   }

   /// <summary>
   /// Same as the private loader but with the size first; an enum value outside the four sizes
   /// falls back to M.
   /// </summary>
   public static HpFaceIcon LoadFaceIcon(HpFaceIcon.eSIZE eSize, Transform pParent)
   {
      switch (eSize)
      {
         case eSIZE.XS:
            return LoadFaceIconXS(pParent);
         case eSIZE.S:
            return LoadFaceIconS(pParent);
         case eSIZE.M:
            return LoadFaceIconM(pParent);
         case eSIZE.L:
            return LoadFaceIconL(pParent);
         default:
            return LoadFaceIconM(pParent);
      }
   }
}
