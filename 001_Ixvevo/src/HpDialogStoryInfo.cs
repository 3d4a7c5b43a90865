/*
 * Shows an area's story info: title and summary from the main area master, plus a cast line naming
 * each character in the after-quest dramas of that area's quests. SetAreaId must run before the
 * dialog starts, since Start reads the static id once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogStoryInfo : MonoBehaviour
{
	public Text					titleText;
	public Text					summaryText;
	public Text					castText;

	public HpButtonEX			closeButton;
	public HpDialog				thisDialog;

	private static int s_areaId = 0;

	public void Start()
	{
		ErrorCheckPublicObject();

		closeButton.OnClickUp(thisDialog.CloseDialog);

		var master = HpMasterManager.GetMasterDataMainAreas()[s_areaId];

		// Collects every main quest belonging to the area.
		var questIds = HpMasterManager.GetMasterDataMainQuests().Values
			.Where(q => q.areaId == s_areaId)
			.Select(q => (int)q.keyId)
			.ToList();

		var dramaIds = new List<int>();
		foreach (var i in questIds)
			dramaIds.Add(HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.MAIN_QUEST_AFTER, i));

		// Characters are deduplicated and kept in master-data order, not quest order.
		var characterIds = new List<int>();
		foreach (var i in HpMasterManager.GetMasterDramaCharacters().Values)
			if (dramaIds.Contains(i.dramaId) && !characterIds.Contains(i.characterId))
				characterIds.Add(i.characterId);

		var characterList = HpMasterManager.GetMasterDataCharacter();
		var castString = string.Empty;
		foreach (var i in characterIds)
			castString += characterList[i].name + "/";

		// Drops the trailing slash: names A and B build "A/B/" and end as "A/B"; with no
		// characters the text is empty.
		castText.text = castString.TrimEnd('/');

		titleText.text = master.name;
		summaryText.text = master.description;
	}

	public static void SetAreaId(int areaId)
	{
		s_areaId = areaId;
	}
	private void ErrorCheckPublicObject()
	{
	}
}
