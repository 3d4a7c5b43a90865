/*
 * Wraps one user card for the outwork idol selection screen. At construction it caches the card's
 * vocal, dance and visual stats and their sum. Display state such as selection, badge, level text
 * and gray or white tint is kept here where it has a field, and pushed to each
 * HpScreenOutworkIdolSelectListItem bound to it. A recycled list item showing this card must
 * therefore be bound through AddBindComponent to receive later changes. Master-data getters return
 * -1 or 0 when the card's master entry was not found.
 */
using System;
using System.Collections.Generic;

public class HpOutworkIdolDataSet
{
	public HpOutworkIdolDataSet(HpUserCard pCard, bool bIsMarathonEdit = false)
	{
		this.pUserCard = pCard;
		this.pUserCharacter = this.pUserCard.GetUserCharacter();
		Dictionary<int, HpMasterCard> masterDataCard = HpMasterManager.GetMasterDataCard();
		// When the card id has no master entry the constructor stops here. That leaves mbrMaster
		// null and all four cached stats at 0, so the master getters fall back to -1 or 0.
		if (!masterDataCard.ContainsKey(this.pUserCard.cardId))
		{
			return;
		}
		this.mbrMaster = masterDataCard[this.pUserCard.cardId];
		this.mbrCacheVocal = this.GetVocal();
		this.mbrCacheDance = this.GetDance();
		this.mbrCacheVisual = this.GetVisual();
		// The total is the plain sum of the three standard stats, e.g. 120 + 90 + 150 = 360. These
		// cached values do not follow later changes to the card.
		this.mbrCacheTotal = this.mbrCacheVocal + this.mbrCacheDance + this.mbrCacheVisual;
	}

	public void SetSelected(bool bSelected)
	{
		this.mbrIsSelected = bSelected;
		for (int i = 0; i < this.mbrBindComponents.Count; i++)
		{
			this.mbrBindComponents[i].SetSelected(this.mbrIsSelected);
		}
	}

	public bool IsSelected()
	{
		return this.mbrIsSelected;
	}

	public int GetPositionNumber()
	{
		return this.mbrPositionNumber;
	}

	public void SetText(bool bActive)
	{
		for (int i = 0; i < this.mbrBindComponents.Count; i++)
		{
			this.mbrBindComponents[i].SetText(bActive);
		}
	}

	/// <summary>
	/// The position number is stored only while the badge is active and reset to -1 otherwise; both
	/// values are then forwarded to each bound item. Nothing happens when the master entry is
	/// missing.
	/// </summary>
	public void SetBadge(bool bActive, int sPositionNum = -1)
	{
		if (this.mbrMaster == null)
		{
			return;
		}
		if (bActive)
		{
			this.SetPositionNumber(sPositionNum);
		}
		else
		{
			this.SetPositionNumber(-1);
		}
		for (int i = 0; i < this.mbrBindComponents.Count; i++)
		{
			this.mbrBindComponents[i].SetBadge(bActive, sPositionNum);
		}
	}

	public void SetPositionNumber(int sPositionNum = -1)
	{
		this.mbrPositionNumber = sPositionNum;
	}

	public void SetGray()
	{
		for (int i = 0; i < this.mbrBindComponents.Count; i++)
		{
			this.mbrBindComponents[i].SetGray();
		}
	}

	public void SetWhite()
	{
		for (int i = 0; i < this.mbrBindComponents.Count; i++)
		{
			this.mbrBindComponents[i].SetWhite();
		}
	}

	public void SetIndex(int sIndex = 0)
	{
		this.mbrIndex = sIndex;
	}

	public int GetIndex()
	{
		return this.mbrIndex;
	}

	/// <summary>
	/// A component is added at most once, so repeated binding of the same item is harmless.
	/// </summary>
	public void AddBindComponent(HpScreenOutworkIdolSelectListItem pCom)
	{
		if (this.mbrBindComponents.Contains(pCom))
		{
			return;
		}
		this.mbrBindComponents.Add(pCom);
	}

	public bool IsBindComponents(HpScreenOutworkIdolSelectListItem pCom)
	{
		for (int i = 0; i < this.mbrBindComponents.Count; i++)
		{
			if (this.mbrBindComponents.Contains(pCom))
			{
				return true;
			}
		}
		return false;
	}

	public void ClearBindComponents()
	{
		this.mbrBindComponents.Clear();
	}

	public HpMasterCard GetMasterCard()
	{
		return this.mbrMaster;
	}

	public int GetElement()
	{
		if (this.mbrMaster == null)
		{
			return -1;
		}
		return this.mbrMaster.FindElement();
	}

	public int GetRarity()
	{
		if (this.mbrMaster == null)
		{
			return -1;
		}
		return this.mbrMaster.rarity;
	}

	/// <summary>
	/// The unit comes from the card's master character rather than from the card itself.
	/// </summary>
	public int GetUnit()
	{
		if (this.mbrMaster == null)
		{
			return -1;
		}
		return this.mbrMaster.GetMasterCharacter().unitId;
	}

	public int GetCacheVocal()
	{
		return this.mbrCacheVocal;
	}

	public int GetCacheDance()
	{
		return this.mbrCacheDance;
	}

	public int GetCacheVisual()
	{
		return this.mbrCacheVisual;
	}

	public int GetCacheTotal()
	{
		return this.mbrCacheTotal;
	}

	/// <summary>
	/// Reads the standard-status value from the card on each call, unlike GetCacheVocal, which
	/// returns the value taken at construction.
	/// </summary>
	public int GetVocal()
	{
		if (this.pUserCard == null)
		{
			return 0;
		}
		return this.pUserCard.GetVocal(HpDef.eCARD_STATUS.STANDARD);
	}

	public int GetDance()
	{
		if (this.pUserCard == null)
		{
			return 0;
		}
		return this.pUserCard.GetDance(HpDef.eCARD_STATUS.STANDARD);
	}

	public int GetVisual()
	{
		if (this.pUserCard == null)
		{
			return 0;
		}
		return this.pUserCard.GetVisual(HpDef.eCARD_STATUS.STANDARD);
	}

	public int GetCharacterID()
	{
		if (this.mbrMaster == null)
		{
			return 0;
		}
		return this.mbrMaster.characterId;
	}

	public ulong GetUserCardID()
	{
		if (this.pUserCard == null)
		{
			return 0UL;
		}
		return this.pUserCard.id;
	}

	public int GetCardLevel()
	{
		if (this.pUserCard == null)
		{
			return 0;
		}
		return this.pUserCard.level;
	}

	public long GetCreatedAt()
	{
		if (this.pUserCard == null)
		{
			return 0L;
		}
		return this.pUserCard.createdAt;
	}

	public HpUserCard pUserCard;

	public HpUserCharacter pUserCharacter;

	private HpMasterCard mbrMaster;

	private bool mbrIsSelected;

	private int mbrIndex;

	private List<HpScreenOutworkIdolSelectListItem> mbrBindComponents = new List<HpScreenOutworkIdolSelectListItem>();

	private int mbrCacheVocal;

	private int mbrCacheDance;

	private int mbrCacheVisual;

	private int mbrCacheTotal;

	/// <summary>
	/// -1 means the card holds no position.
	/// </summary>
	private int mbrPositionNumber = -1;
}
