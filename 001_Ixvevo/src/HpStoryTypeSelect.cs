using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

//////////////////////////////////////////////////////////////////////////
//	使い方
//	1] 画面に HpStoryTypeSelect を持たせる
//	2] HpButtonEX を割り当て
//
//	[参照方法]
//	1] public static HpStoryTypeSelect I = null; を定義
//	2] Awake() で HpStoryTypeSelect.I = this; を実行
//	3] 呼び出したいときに HpStoryTypeSelect.I.関数名 をコール
//
//	[カスタマイズポイント]
//	1] Init()
//////////////////////////////////////////////////////////////////////////
public class HpStoryTypeSelect : MonoBehaviour
{
	public enum eButtonType : int
	{
		PRODUCE			= 0,
		EVENT			= 1,
		IDOL_MEMORY		= 2,
		BACK_TO_SAIKO	= 3,
		SPECIAL_STORY	= 4,
	}
	
	/// <summary>
	/// Badge counts above this limit are shown as this value followed by "+".
	/// </summary>
	public const int c_MAX_BATCH_COUNT					= 99;
	public const string c_B_SAIKO_BUTTON_PATH			= "11_B315/btn_b315.png";
	
	public HpSwitchListItem switchItem					= null;
	
	public static HpStoryTypeSelect I					= null;							// シーンで一つ

	public HpButtonEX normalStoryButton					= null;
	public HpButtonEX eventStoryButton					= null;
	public HpButtonEX idolMemoryStoryButton				= null;
	public HpButtonEX backToSaikoButton					= null;
	public HpButtonEX specialStoryButton				= null;
	
	public Image backToSaikoButtonIamge					= null;
	public Text eventStoryNewBatch						= null;
	public Text idolMemoryNewBatch						= null;
	public Text backToSaikoNewBatch						= null;
	public Text specialStoryNewBatch					= null;
	
	public GameObject buttonGrid						= null;
	public HpScrollGrid scrollGrid						= null;
	
	public Sprite produceStorySprite					= null;
	public Sprite eventStorySprite						= null;
	public Sprite idolMemorySprite						= null;
	public Sprite specialStorySprite					= null;
	
	private int mbrNewEventStoryNum						= 0;
	private int mbrNewIdolMemoryNum						= 0;
	private int mbrNewBackToSaikoNum					= 0;
	private int mbrNewSpecialStoryNum					= 0;
	/// <summary>
	/// Holds the categories on display, in order; position n belongs to scroll item index n. Init
	/// rebuilds it.
	/// </summary>
	private List<eButtonType> mbrTypeList				= new List<eButtonType>();
	
	void Awake()
	{
		I = this;
	}

	// -------------------------------------

	void Start()
	{
		ErrorCheckPublicObject();

		// -------------------------------------

		Init();
		
		// Each switch in runs Init again, which rebuilds the category list and the new counts from
		// the current responses.
		switchItem.OnSwitchInStart = Init;
	}

	// -------------------------------------

	void OnDestroy()
	{
		I = null;							// シーンで一つ
	}
	
	public void SetDataToScrollItem(HpStoryTypeSelectScrollItem pItem, int sScrollIndex)
	{
		// sScrollIndex must be below mbrTypeList.Count, which matches the grid's itemNumPerGroup.
		// Only the back to saiko entry uses the pooled sprite, passes true to drop the image
		// material, and has no label text.
		if (mbrTypeList[sScrollIndex] == eButtonType.PRODUCE)
		{
			pItem.SetData(produceStorySprite, false, HpLocalizeManager.GetMessage("story/normal_story").message, string.Empty, CbOnClickedNormalStoryButton);
		}
		else if (mbrTypeList[sScrollIndex] == eButtonType.EVENT)
		{
			pItem.SetData(eventStorySprite, false, HpLocalizeManager.GetMessage("story/event_story").message, CreateBatchString(mbrNewEventStoryNum), CbOnClickedEventStoryButton);	
		}
		else if (mbrTypeList[sScrollIndex] == eButtonType.IDOL_MEMORY)
		{
			pItem.SetData(idolMemorySprite, false, HpLocalizeManager.GetMessage("story/idol_memory").message, CreateBatchString(mbrNewIdolMemoryNum), CbOnClickedIdolMemoryButton);	
		}
		else if (mbrTypeList[sScrollIndex] == eButtonType.BACK_TO_SAIKO)
		{
			pItem.SetData(HpScreenStoryGroup.I.GetPooledSprite(c_B_SAIKO_BUTTON_PATH), true,  string.Empty, CreateBatchString(mbrNewBackToSaikoNum), CbOnClickedBackToSaikoButton);
		}
		else if (mbrTypeList[sScrollIndex] == eButtonType.SPECIAL_STORY)
		{
			pItem.SetData(specialStorySprite, false, HpLocalizeManager.GetMessage("story/extra_story").message, CreateBatchString(mbrNewSpecialStoryNum), CbOnClickedSpecialStoryButton);
		}
	}

	// -------------------------------------

	// 通常ストーリーが押された
	private void CbOnClickedNormalStoryButton()
	{
		SwitchListItem(HpScreenStoryGroup.eSTORYTYPE.NORMAL);
	}

	// -------------------------------------

	// イベントストーリーが押された
	private void CbOnClickedEventStoryButton()
	{
		// The input parameters are set before the screen request; STORY_FILE is passed as the path
		// given to the event story select screen.
		HpScreenEventStorySelect.SetInputParam(HpScreenStoryGroup.I.responseDramas, HpScreenStoryGroup.I.responseEvents, HpDef.eSCREENPATHTYPE.STORY_FILE);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_STORY_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	// -------------------------------------

	// アイドル記憶ストーリーが押された
	private void CbOnClickedIdolMemoryButton()
	{
		SwitchListItem(HpScreenStoryGroup.eSTORYTYPE.IDOL_MEMORY);
	}

	// -------------------------------------

	// 彩句へ帰ろうシーリーが押された
	private void CbOnClickedBackToSaikoButton()
	{
		SwitchListItem(HpScreenStoryGroup.eSTORYTYPE.BACK_TO_THE_SAIKO);
	}

	// -------------------------------------

	// 特別ストーリーが押された
	private void CbOnClickedSpecialStoryButton()
	{
		HpScreenSpecialStorySelect.SetInputParam(
			HpScreenStoryGroup.I.responseDramas,
			HpScreenStoryGroup.I.responseExtraStories,
			HpScreenStoryGroup.I.responseItemDramaEvents);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void Init()
	{
		List<int> pNewDramaIds						= HpScreenStoryGroup.I.responseDramas.newDramaIds;
		List<HpResponseVoiceDrama> voiceDramaList	= HpScreenStoryGroup.I.responseVoiceDramas.voiceDramas;
		List<HpResponseExtraStory> extraStoryList	= HpScreenStoryGroup.I.responseExtraStories.extraStories;
		
		// Cleared first, so a repeated Init does not append the categories a second time.
		mbrTypeList.Clear();
		
		mbrTypeList.Add(eButtonType.PRODUCE);																// プロデュース用は必ずあるので必ず追加
		
		if (HpScreenStoryGroup.I.responseEvents.IsExist())		mbrTypeList.Add(eButtonType.EVENT);			// イベントストーリーが存在するか
		
		mbrTypeList.Add(eButtonType.IDOL_MEMORY);															// アイドル記憶はメモリがなくてもある
		
		if (voiceDramaList.Count > 0)											mbrTypeList.Add(eButtonType.BACK_TO_SAIKO);			// 彩句へ帰ろうストーリーが存在
		// Count is checked before extraStoryList[0] is read, so an empty list never reaches the
		// index.
		if (extraStoryList.Count > 0 && extraStoryList[0].dramas.Count > 0)		mbrTypeList.Add(eButtonType.SPECIAL_STORY);			// 特別ストーリーが存在

		mbrNewEventStoryNum		= HpScreenStoryGroup.I.responseEvents.GetNewDramaCount(pNewDramaIds);
		// Counts master dramas of type login event, item event or normal drama whose keyId appears
		// in the new ids. For example, with new ids {3, 7}, where drama 3 is an item event and
		// drama 7 is a character trust event, this gives 1, and the idol memory count below also
		// gives 1.
		mbrNewSpecialStoryNum	= HpMasterManager.GetMasterDramas().Values.Where(drama => (drama.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.LOGIN_EVENT)) || 
																						  (drama.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.ITEM_EVENT)) || 
																						  (drama.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.NORMAL_DRAMA))).Count(drama => pNewDramaIds.Any(dramaId => dramaId == drama.keyId));
		mbrNewIdolMemoryNum		= HpMasterManager.GetMasterDramas().Values.Where(drama => (drama.eventType == HpDef.ConvertCharagekiEventTypeToString(HpDef.eCHARAGEKI_EVENT.CHARACTER_TRUST))).Count(drama => pNewDramaIds.Any(dramaId => dramaId == drama.keyId));
		// Back to saiko counts only the voice dramas flagged isNew, not the new drama ids.
		mbrNewBackToSaikoNum	= voiceDramaList.Count(pData => pData.isNew);
		
		// PRODUCE and IDOL_MEMORY are always added, so the list holds 2 to 5 entries. It exceeds 4
		// only when the event, back to saiko and special entries are all present.
		if (mbrTypeList.Count > 4)
		{
			// (注)一度に表示できる上限を越えたらスクロールバーに切り替える
			buttonGrid.SetActive(false);
			// One scroll item is created per category, and each one fetches its data through
			// SetDataToScrollItem.
			scrollGrid.itemNumPerGroup = mbrTypeList.Count;
			scrollGrid.Create();
		}
		else
		{
			// スクロールしない表示
			this.scrollGrid.gameObject.SetActive(false);

			// -------------------------------------
			if (mbrTypeList.Contains(eButtonType.PRODUCE)) this.normalStoryButton.OnClickUp(CbOnClickedNormalStoryButton);
			else this.normalStoryButton.gameObject.SetActive(false);

			// -------------------------------------
			if (mbrTypeList.Contains(eButtonType.EVENT))
			{
				eventStoryButton.OnClickUp(CbOnClickedEventStoryButton);
				eventStoryNewBatch.text = CreateBatchString(mbrNewEventStoryNum);
				// The badge's parent is hidden when the count is zero, so no "0" badge appears.
				eventStoryNewBatch.transform.parent.gameObject.SetActive((mbrNewEventStoryNum > 0));
			}
			else eventStoryButton.gameObject.SetActive(false);

			// -------------------------------------
			if (mbrTypeList.Contains(eButtonType.IDOL_MEMORY))
			{
				idolMemoryStoryButton.OnClickUp(CbOnClickedIdolMemoryButton);
				idolMemoryNewBatch.text = CreateBatchString(mbrNewIdolMemoryNum);
				idolMemoryNewBatch.transform.parent.gameObject.SetActive((mbrNewIdolMemoryNum > 0));
			}
			else idolMemoryStoryButton.gameObject.SetActive(false);

			// -------------------------------------
			if (mbrTypeList.Contains(eButtonType.BACK_TO_SAIKO))
			{
				backToSaikoButtonIamge.sprite = HpScreenStoryGroup.I.GetPooledSprite(c_B_SAIKO_BUTTON_PATH);
				backToSaikoButton.OnClickUp(CbOnClickedBackToSaikoButton);
				backToSaikoNewBatch.text = CreateBatchString(mbrNewBackToSaikoNum);
				backToSaikoNewBatch.transform.parent.gameObject.SetActive((mbrNewBackToSaikoNum > 0));
			}
			else backToSaikoButton.gameObject.SetActive(false);

			// -------------------------------------
			if (mbrTypeList.Contains(eButtonType.SPECIAL_STORY))
			{
				specialStoryButton.OnClickUp(CbOnClickedSpecialStoryButton);
				specialStoryNewBatch.text = CreateBatchString(mbrNewSpecialStoryNum);
				specialStoryNewBatch.transform.parent.gameObject.SetActive((mbrNewSpecialStoryNum > 0));
			}
			else specialStoryButton.gameObject.SetActive(false);
		}
	}

	// -------------------------------------

	private string CreateBatchString(int sNum)
	{
		string result = string.Empty;

		if (sNum > c_MAX_BATCH_COUNT)
		{
			// For example, 150 gives "99+" while 99 gives "99". A zero gives "0", which callers
			// hide.
			result = c_MAX_BATCH_COUNT + "+";
		}
		else result = sNum.ToString();
		return result;
	}

	// -------------------------------------

	private void SwitchListItem(HpScreenStoryGroup.eSTORYTYPE storyType)
	{
		HpScreenStoryGroup.I.SwitchContents(storyType);
	}

	private void ErrorCheckPublicObject()
	{
	}
}
