/*
 * Drives the idol file screen, joining its data domain to its view. Awake registers CbLoading with
 * the loading manager. CbLoading builds the domain for the stored unit id and ends loading once
 * the domain is initialized. Start reads that domain and wires the view's common, footer, idol and
 * detail parts to this object's handlers, then starts the tutorial check. The footer's callback,
 * SelectIdol, sets the selected character that each detail handler passes to the domain. The
 * static unit and character ids persist across instances until OnDestroy resets them to -1.
 */
using System;
using System.Linq;
using UnityEngine;

public class HpScreenIdolFileGroup : MonoBehaviour
{
	public enum eSCREEN_TYPE
	{
		TUTORIAL,
		TOP,
		DETAIL
	}

	/// <summary>
	/// Line width passed to GetText when fetching comment text.
	/// </summary>
	private const int c_COMMENT_LINE_LENGHT = 33;

	public static HpScreenIdolFileGroup I;

	[SerializeField]
	private HpScreenIdolFileView thisView;

	[SerializeField]
	private HpScreenTutorialIdolFileTop idolFileTopTutorialManager;

	private HpScreenIdolFileDomain mbrDomain;

	private HpMasterCharacter mbrSelectedCharacter;

	/// <summary>
	/// Starts at TOP. Outside the tutorial, the back button acts only for TOP and DETAIL.
	/// </summary>
	private HpScreenIdolFileGroup.eSCREEN_TYPE mbrCurrentScreenType = HpScreenIdolFileGroup.eSCREEN_TYPE.TOP;

	private static int s_SELECTED_UNIT_ID = -1;

	private static int s_SELECTED_CHARACTER_ID = -1;

	private void Awake()
	{
		I = this;
		// CbLoading creates mbrDomain, which Start reads.
		HpLoadingManager.SetLoadingProcessOnAwake(new Action(this.CbLoading), true);
	}

	private void Start()
	{
		bool flag = HpTutorialManager.IsInTutorial();
		this.thisView.InitializeCommonView(new Action(this.CbBack), flag);
		// The stored character id, -1 when unset, tells the footer which idol to select first. The
		// footer calls SelectIdol at once, so the comment and details are filled during Start.
		this.thisView.InitialzieFooterView(this.mbrDomain.GetMasterCharacters(), new Action<int>(this.SelectIdol), HpScreenIdolFileGroup.s_SELECTED_CHARACTER_ID, flag);
		HpScreenIdolFileIdolViewButtonActionPayload actions = default(HpScreenIdolFileIdolViewButtonActionPayload);
		actions.updateComment = new Action(this.UpdateComment);
		actions.showIdolImage = new Action(this.ShowIdolImage);
		actions.showIdolChibiChara = new Action(this.ShowIdolChibiChara);
		actions.chibiCharaAnimChange = new Action(this.ChangeChibiCharaAnim);
		this.thisView.InitializeIdolView(HpScreenIdolFileIdolView.eIDOL_VIEW_MODE.IMAGE, actions);
		HpScreenIdolFileIdolDetailButtonActionPayload buttonActionPayload = default(HpScreenIdolFileIdolDetailButtonActionPayload);
		buttonActionPayload.showDetail = new Action(this.ShowIdolDetail);
		buttonActionPayload.scoutIdol = new Action(this.ScoutIdol);
		buttonActionPayload.showResume = new Action(this.ShowResume);
		buttonActionPayload.updateComment = new Action(this.UpdateComment);
		buttonActionPayload.idolMemory = new Action(this.ShowIdolMemory);
		buttonActionPayload.showRelationship = new Action(this.ShowRelationship);
		buttonActionPayload.showIntroduction = new Action(this.ShowIntroduction);
		buttonActionPayload.kizunePicutreBook = new Action(this.ShowKizunaPictureBook);
		buttonActionPayload.voiceList = new Action(this.ShowVoiceList);
		buttonActionPayload.cardAlbum = new Action(this.ShowCardAlbum);
		this.thisView.InitializeIdolDetailView(buttonActionPayload, flag);
		// The tutorial check receives PlayVoice. PlayVoice stays silent until the tutorial
		// explanation is finished.
		this.idolFileTopTutorialManager.TutorialCheck(new Action(this.PlayVoice));
	}

	private void OnDestroy()
	{
		HpScreenIdolFileGroup.s_SELECTED_UNIT_ID = -1;
		HpScreenIdolFileGroup.s_SELECTED_CHARACTER_ID = -1;
		// Releases the sprites and voice held by the domain.
		this.mbrDomain.UnLoadSprites();
		this.mbrDomain.UnloadVoice();
		HpScreenIdolFileGroup.I = null;
	}

	public static void SetSelectedUnitId(int sUnitId)
	{
		HpScreenIdolFileGroup.s_SELECTED_UNIT_ID = sUnitId;
	}

	public static void SetSelectedCharacterId(int sCharacterId)
	{
		HpScreenIdolFileGroup.s_SELECTED_CHARACTER_ID = sCharacterId;
	}

	public static int GetSelectedUnitId()
	{
		return HpScreenIdolFileGroup.s_SELECTED_UNIT_ID;
	}

	public void SetCurrentScreenType(HpScreenIdolFileGroup.eSCREEN_TYPE eType)
	{
		this.mbrCurrentScreenType = eType;
	}

	public HpResponseUserDramas GetUserDramas()
	{
		return this.mbrDomain.GetResponseUserDrama();
	}

	private void CbLoading()
	{
		this.mbrDomain = new HpScreenIdolFileDomain(new HpUIServiceWithManager(), new HpMasterDataServiceWithManager(), new HpApiServiceWithManager(), new HpUserDataServiceWithManager());
		// EndLoading runs only after the domain finishes initializing, so the loading screen stays
		// up until then.
		this.mbrDomain.Initialize(HpScreenIdolFileGroup.s_SELECTED_UNIT_ID, delegate
		{
			HpLoadingManager.EndLoading();
		});
	}

	private void CbBack()
	{
		if (HpTutorialManager.IsInTutorial())
		{
			this.CbBackForTutorial();
		}
		else
		{
			this.CbBackForNormal();
		}
	}

	private void CbBackForTutorial()
	{
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PRODUCE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void CbBackForNormal()
	{
		// TUTORIAL has no case here, so back does nothing while the type is TUTORIAL.
		switch (this.mbrCurrentScreenType)
		{
		case HpScreenIdolFileGroup.eSCREEN_TYPE.TOP:
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			break;
		case HpScreenIdolFileGroup.eSCREEN_TYPE.DETAIL:
			this.ShowIdolTop();
			break;
		}
	}

	private void SelectIdol(int sCharacterId)
	{
		// First throws if no master character has this id. The id normally comes from the same
		// list via the footer.
		this.mbrSelectedCharacter = this.mbrDomain.GetMasterCharacters().First((HpMasterCharacter pChara) => pChara.masterCharacterId == sCharacterId);
		this.UpdateComment();
		int kizunaRelaseRate = this.mbrDomain.GetKizunaRelaseRate(sCharacterId);
		int idolMemoryReleaseRate = this.mbrDomain.GetIdolMemoryReleaseRate(this.mbrSelectedCharacter);
		int voiceListReleaseNum = this.mbrDomain.GetVoiceListReleaseNum(sCharacterId, HpDef.GetCurrentClientTime());
		int cardAlbumReleaseNum = this.mbrDomain.GetCardAlbumReleaseNum(sCharacterId);
		this.thisView.SetIdol(this.mbrSelectedCharacter, kizunaRelaseRate, idolMemoryReleaseRate, voiceListReleaseNum, cardAlbumReleaseNum);
	}

	private void ShowIdolDetail()
	{
		this.mbrCurrentScreenType = HpScreenIdolFileGroup.eSCREEN_TYPE.DETAIL;
		this.thisView.ShowIdolDetail();
	}

	private void ShowIdolTop()
	{
		this.mbrCurrentScreenType = HpScreenIdolFileGroup.eSCREEN_TYPE.TOP;
		this.thisView.ShowIdolTop();
	}

	private void ScoutIdol()
	{
		this.mbrDomain.ScoutIdol(this.mbrSelectedCharacter);
	}

	private void ShowIdolImage()
	{
		this.thisView.ShowIdolImage();
	}

	private void ShowIdolChibiChara()
	{
		this.thisView.ShowIdolChibiChara(this.mbrSelectedCharacter);
	}

	private void ChangeChibiCharaAnim()
	{
		this.thisView.ChangeIdolChibiCharaAnim();
	}

	private void UpdateComment()
	{
		// Picks a new current word for the character's key, shows it wrapped at 33, then tries to
		// speak it.
		this.mbrDomain.UpdateCurrentWord((int)this.mbrSelectedCharacter.keyId);
		string text = this.mbrDomain.GetCurrentWord().GetText(33, true);
		this.thisView.UpdateCommentText(text);
		this.PlayVoice();
	}

	private void PlayVoice()
	{
		if (!this.idolFileTopTutorialManager.TutorialExplanationFinished())
		{
			return;
		}
		// The button stays disabled while the voice loads, so requests do not stack.
		this.thisView.DisablePlayVoiceButton();
		HpMasterWords pPlayVoiceWords = this.mbrDomain.GetCurrentWord();
		HpUIAudioPlayer.RequestVoice(pPlayVoiceWords.fileName, delegate
		{
			// The callback can arrive after the screen is destroyed. Unity's equality operator
			// reports a destroyed object as null.
			if (this == null)
			{
				return;
			}
			this.thisView.EnablePlayVoiceButton();
			// If the word changed while loading, the old voice is unloaded instead of played, so
			// only the latest comment is heard.
			if (this.mbrDomain.GetCurrentWord().keyId == pPlayVoiceWords.keyId)
			{
				HpUIAudioPlayer.PlayVoice(pPlayVoiceWords.fileName, pPlayVoiceWords.cueName, false, 0L, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
			}
			else
			{
				HpUIAudioPlayer.UnloadVoice(pPlayVoiceWords.fileName);
			}
		}, base.gameObject.name);
	}

	private void ShowResume()
	{
		this.mbrDomain.ShowResume(this.mbrSelectedCharacter);
	}

	private void ShowIdolMemory()
	{
		this.mbrDomain.TransitToIdolMemory(this.mbrSelectedCharacter);
	}

	private void ShowRelationship()
	{
		this.mbrDomain.ShowRelationship(this.mbrSelectedCharacter);
	}

	private void ShowIntroduction()
	{
		this.mbrDomain.ShowIntroduction(this.mbrSelectedCharacter);
	}

	private void ShowKizunaPictureBook()
	{
		this.mbrDomain.TransitToKizunaPictureBook(this.mbrSelectedCharacter);
	}

	private void ShowVoiceList()
	{
		this.mbrDomain.TransitToVoiceList(this.mbrSelectedCharacter);
	}

	private void ShowCardAlbum()
	{
		this.mbrDomain.TransitToCardAlbum(this.mbrSelectedCharacter);
	}
}
