/*
 * Shows an item's picture, or a card face icon for cards, with an optional quantity label. Each
 * public Load overload instantiates the prefab through InternalLoad, then sets a sprite directly
 * or calls UpdateItem. UpdateItem stores the major type, which then chooses between the face icon
 * child and the image: cards create or reuse an HpFaceIcon, and other types fetch a sprite through
 * the static LoadSprite, which picks a master data source per type. HpItemQuantityText sits on the
 * optional quantity prefab, which SetAndShowQuantity creates on first use.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;

using HpDefine = HpDef;

public class HpItemQuantityText : MonoBehaviour
{
    #region CONSTANT

    private const string c_pPrefixQuantity = "×";

    #endregion

	/// <summary>
	/// Item数テキストフィールド
	/// </summary>
	[SerializeField]
	private Text	txtQuantity = null;

    /// <summary>
    /// Item数を設定します
    /// </summary>
    public void SetQuantity(int sQuantity)
    {
        if(txtQuantity == null)
        {
            return;
        }

        // A quantity of 3 shows as ×3.
        txtQuantity.text = c_pPrefixQuantity + sQuantity;
    }
}

public class HpItemThumbnail : MonoBehaviour
{
	#region CONSTANT

	private const string c_pPrefabPath = "Prefab/ItemThumbnail";
    /// <summary>
    /// Key of the HpMasterConst entry whose value LoadSprite requests as the medal sprite path.
    /// </summary>
    private const string c_pMedalImagePathKey = "common_medal_image_path"; // マスターからとる方法がないので定数化

	#endregion

	#region VARIABLE

	/// <summary>
	/// Item数のプレハブ
	/// </summary>
	[SerializeField]
	private GameObject	pfbQuantity		= null;
	/// <summary>
	/// アイテム本体のイメージ
	/// </summary>
	[SerializeField]
	private Image		imgThumbnail	= null;

	/// <summary>
	/// アイテムの種類
	/// </summary>
	private HpDefine.eMAJOR_ITEM		mbrMajorItemType	= HpDefine.eMAJOR_ITEM.NONE;
	/// <summary>
	/// カードフェイスアイコンロード用フィールド
	/// </summary>
	private HpFaceIcon					mbrFaceIcon			= null;
	/// <summary>
	/// Item数テキストフィールド
	/// </summary>
	private HpItemQuantityText			mbrTxtQuantity		= null;

	#endregion

	#region METHOD

	#region METHOD: STATIC

	//see: HpResourceManager.LoadResource
	/// <summary>
	/// サムネイルをロードします
	/// </summary>
	/// <param name="pParent">生成されたサムネイルをぶら下げる親のTransform</param>
	/// <param name="sItemId">アイテムPrimaryId</param>
	/// <param name="pItemType">アイテム種類</param>
	/// <param name="pCallback">ロード終了時に呼ばれるコールバック</param>
	/// <returns></returns>
	public static HpItemThumbnail Load(Transform pParent, int sItemId, string pItemType, Action pCallback = null)
	{
		// pCallback runs once the picture is set, or right away for cards.
		var script = InternalLoad(pParent);

		//ロード
		var majorType = HpDefine.SearchItemMajorTypeEnum(pItemType);
		script.UpdateItem(sItemId, majorType, pCallback);
		return script;
	} // Load ()

	/// <summary>
	/// サムネイルをロードします
	/// </summary>
	/// <param name="pParent">生成されたサムネイルをぶら下げる親のTransform</param>
	/// <param name="sItemId">アイテムPrimaryId</param>
	/// <param name="eItemType">アイテム種類</param>
	/// <param name="pCallback">ロード終了時に呼ばれるコールバック</param>
	public static HpItemThumbnail Load(Transform pParent, int sItemId, HpDefine.eMAJOR_ITEM eItemType, Action pCallback = null)
	{
		var script = InternalLoad(pParent);

		//ロード
		script.UpdateItem(sItemId, eItemType, pCallback);
		return script;
	} // Load ()

	/// <summary>
	/// No item type is recorded here, so the type stays NONE and SetAndShowQuantity will still show
	/// a label.
	/// </summary>
	public static HpItemThumbnail Load(Transform pParent,Sprite pSprite,Material Material = null)
	{
		var script = InternalLoad(pParent);

		//スプライト設置
		script.SetItemSprite(pSprite,Material);
		return script;
	}

	/// <summary>
	/// Returns an empty thumbnail, ready for a later UpdateItem or SetItemSprite call.
	/// </summary>
	public static HpItemThumbnail Load(Transform pParent)
	{
		var script = InternalLoad(pParent);
		return script;
	}

	/// <summary>
	/// スプライトのみロードします(表示には使えません)
	/// </summary>
	/// <param name="sItemId">アイテムPrimaryId</param>
	/// <param name="pItemType">アイテム種類</param>
	/// <param name="cbLoadCompeleted">ロード終了時に呼ばれるコールバック</param>
	public static void LoadSprite(int sItemId, string pItemType, Action<Sprite> cbLoadCompeleted)
	{
		var eItemType = HpDef.SearchItemMajorTypeEnum(pItemType);
		HpItemThumbnail.LoadSprite(sItemId, eItemType, cbLoadCompeleted);
	}

	/// <summary>
	/// スプライトのみロードします(表示には使えません)
	/// </summary>
	/// <param name="sItemId">アイテムPrimaryId</param>
	/// <param name="eItemType">アイテム種類</param>
	/// <param name="cbLoadCompeleted">ロード終了時に呼ばれるコールバック</param>
	public static void LoadSprite(int sItemId, HpDef.eMAJOR_ITEM eItemType, Action<Sprite> cbLoadCompeleted)
	{
		// POINT, MEDAL and the default branch call cbLoadCompeleted(null) at once when their entry
		// is missing. The other paths hand the callback on, and SONG and MEMORIAL_CARD do so only
		// after an asynchronous master lookup.
		switch(eItemType)
		{
			case HpDef.eMAJOR_ITEM.POINT:
			{
				var points = HpMasterManager.GetMasterData<HpMasterPoints>();
				if(!points.ContainsKey(sItemId))
				{
					cbLoadCompeleted(null);
					break;
				}
				points[sItemId].GetSpriteIcon(cbLoadCompeleted);
				break;
			}
			case HpDef.eMAJOR_ITEM.CARD:
			{
				// 進化前カードの情報
				HpMasterCard plainMasterCardData = HpDef.GetMasterCardByCardID(sItemId);
				HpDefine.eCHANGE_STATE ChangeState = HpDef.eCHANGE_STATE.NOT_CHANGE;
				// Cards flagged IsChangeOnly use the CHANGE costume; all others use NOT_CHANGE.
				if (plainMasterCardData.IsChangeOnly())
				{
					ChangeState = HpDefine.eCHANGE_STATE.CHANGE;
				}
				HpMasterCardCostume mastaerCostumeData = HpDef.GetCardCostumeFromMasterCard(plainMasterCardData, ChangeState);
	
				mastaerCostumeData.GetSpriteThumbnail(cbLoadCompeleted);
		
				break;
			}
			case HpDef.eMAJOR_ITEM.SONG:
			{
                HpMasterManager.GetMasterDataSingleAsync<HpMasterSong>(sItemId, (pSong) => {
                    pSong.GetSpriteThumbnail(cbLoadCompeleted);
                }, null);
				break;
			}

			case HpDefine.eMAJOR_ITEM.MEMORIAL_CARD:
			{
				HpMasterManager.GetMasterDataSingleAsync<HpMasterMemorialCard>(sItemId,(HpMasterMemorialCard pMemorialCard)=>{
					pMemorialCard.RequestRewardImage(cbLoadCompeleted);
				}, null);
				break;
			}
            case HpDefine.eMAJOR_ITEM.MEDAL:
            {
                // マスターからとる方法がないので定数で管理
                var pConst = HpMasterManager.GetMasterData<HpMasterConst>().Values.FirstOrDefault(pConst2 => pConst2.key == c_pMedalImagePathKey);
                if (pConst != null)
                {
                    // クランメダルの画像パスもマスターで取れるようにして欲しいところ
                    HpSpriteManager.RequestSprite(
                        pConst.value, 
                        cbLoadCompeleted,
                        string.Empty, 
                        string.Empty, 
                        true,
                        UnityEngine.SpriteMeshType.FullRect,
                        TextureWrapMode.Clamp);
                }
                else
                {
                    cbLoadCompeleted(null);
                }

                break;
            }
			default:
			{
				var items = HpMasterManager.GetMasterItems();
				if(!items.ContainsKey(sItemId))
				{
					cbLoadCompeleted(null);
					break;
				}

				items[sItemId].GetSpriteIcon(cbLoadCompeleted);
				break;
			}
		}
	}

	#endregion


	/// <summary>
	/// スプライトをセットします
	/// </summary>
	public void SetItemSprite(Sprite pSprite,Material Material = null)
	{
		this.imgThumbnail.sprite = pSprite;
		// A null Material keeps the image's current material.
		if(Material != null)
		{
			this.imgThumbnail.material = Material;
		}
	}

	//see: HpItemThumbnailList.cs
	/// <summary>
	/// インスタンスをロードします
	/// </summary>
	private static HpItemThumbnail InternalLoad(Transform pParent)
	{
		var prefab = HpResourceManager.LoadResource<GameObject>(c_pPrefabPath);
		var obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
		// With worldPositionStays set to false, the prefab keeps its local layout under pParent.
		obj.transform.SetParent(pParent, false);
		return obj.GetComponent<HpItemThumbnail>();
	}

    /// <summary>
    /// Item数を設定し、表示します。
    /// </summary>
    public void SetAndShowQuantity(int sQuantity)
    {
        // Cards show their face icon instead, so no label is created for them.
        if(IsCard())
        {
            return;
        }

        LoadQuantityText();

        if(mbrTxtQuantity != null)
        {
            mbrTxtQuantity.SetQuantity(sQuantity);
        }
    }

	/// <summary>
	/// アイテムを更新します。
	/// </summary>
	public void UpdateItem(int sItemId, string pItemType, Action pCallback = null)
	{
		var majorType = HpDefine.SearchItemMajorTypeEnum(pItemType);
		UpdateItem(sItemId, majorType, pCallback);
	}

	/// <summary>
	/// アイテムを更新します。
	/// </summary>
	public void UpdateItem(int sItemId, HpDef.eMAJOR_ITEM eItemType, Action pCallback = null)
	{
		//Item種類更新
		UpdateItemType(eItemType);

		//カード
		if(IsCard())
		{
			// The icon is created once and reused, so repeated calls on one thumbnail do not stack
			// icons.
			if(mbrFaceIcon == null)
			{
				//FaceIconをロード
				mbrFaceIcon = LoadFaceIcon(sItemId, transform);
			}
			else
			{
				//FaceIconを更新する
				UpdateFaceIcon(mbrFaceIcon, sItemId);
			}

			//コールバック呼び出し
			if(pCallback != null)
			{
				pCallback();
			}
		}
		//カード以外
		else
		{
			//アイテム画像をロード
			LoadSprite(sItemId, eItemType, (Sprite pSprite) => {
				//アイテム画像を更新する
				if(imgThumbnail != null)
				{
					// The sprite may be null when LoadSprite found no master entry.
					imgThumbnail.sprite = pSprite;
				}

				//コールバック呼び出し
				if(pCallback != null)
				{
					pCallback();
				}
			});
		}

		//アイテム画像表示状態更新
		if(imgThumbnail != null)
		{
			// Set right after the request, possibly before an asynchronous sprite arrives; the
			// image shows only for non-cards.
			imgThumbnail.enabled = !IsCard();
		}

		//FaceIcon表示状態更新
		if(mbrFaceIcon != null)
		{
			// An icon left from an earlier card is hidden, not destroyed, when the thumbnail
			// switches to another type.
			mbrFaceIcon.gameObject.SetActive(IsCard());
		}
	}

	/// <summary>
	/// カードかどうかを返します。
	/// </summary>
	private bool IsCard()
	{
		return mbrMajorItemType == HpDef.eMAJOR_ITEM.CARD;
	}

	//see: UnitListWindow.SetCurrentUnitName
	/// <summary>
	/// カード用のFaceIconをロードします。
	/// </summary>
	private HpFaceIcon LoadFaceIcon(int sMasterCardId, Transform pTransform)
	{
		var script = HpFaceIcon.LoadFaceIconXS(pTransform);
		script.CreateAndSetNewCardData(sMasterCardId, 1);

		// なんでもセットして一通り表示しないようにしているだけなので、全ての表示をいじる設計は良くないと思います。
		script.SetRarityIconActive(true);
		script.SetKizunaButtonActive(false);
		script.SetSpecialIcon(false);
		script.SetSelected(false);
		script.SetLimitBreakIconActive(false);
		script.SetGray(false);
		return script;
	}

	//see: UnitListWindow.SetCurrentUnitName
	/// <summary>
	/// カード用のFaceIconを更新します。
	/// </summary>
	private void UpdateFaceIcon(HpFaceIcon pFaceIcon, int sMasterCardId)
	{
		if(pFaceIcon != null)
		{
			pFaceIcon.CreateAndSetNewCardData(sMasterCardId, 1);
		}
	}

	/// <summary>
	/// Item数テキストをロードします。
	/// </summary>
	private void LoadQuantityText()
	{
		// Creates the label only once, and does nothing when no prefab is assigned.
		if(mbrTxtQuantity != null)
		{
			return;
		}
		if(pfbQuantity == null)
		{
			return;
		}

        var pQuantityTextObj = Instantiate(pfbQuantity);
        pQuantityTextObj.transform.SetParent(transform, false);

        var pScript = pQuantityTextObj.GetComponent<HpItemQuantityText>();
        mbrTxtQuantity = pScript;
	}

	/// <summary>
	/// Item種類の情報を更新します。
	/// </summary>
	private void UpdateItemType(HpDef.eMAJOR_ITEM eItemType)
	{
		mbrMajorItemType = eItemType;
	}

	#endregion
}
