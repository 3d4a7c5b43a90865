/*
 * Preview dialog that shows a changed idol's name. A caller stores the user card and the close
 * callback in static fields before the dialog opens. Start then wires the cancel button and the
 * pop-down callback and chooses a one-line or a formatted name. Start dereferences s_UserCard, so
 * SetChangedIdolData must be called first.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 変更アイドルを変更ダイアログのプレビューのスクリプト
/// </summary>
public class HpDialogSpecialLessonChangedIdol : MonoBehaviour {
    
    //
    //　HpDialogSpecialLessonChange.cs　から呼びされる処理
    //

    private static HpUserCard s_UserCard = null;

	/// <summary>
	/// Cleared in OnDestroy, so a later instance gets no callback unless SetCloseCallback is called
	/// again.
	/// </summary>
	private static Action s_OnClose;

	// thisDialogComponent
	public HpDialog thisDialogComponent;
	// cancelButton
	public HpButtonEX cancelButton;
	// changedIdolNameText
	public Text changedIdolNameText;

	//----------------------
	//
	//----------------------
	// Use this for initialization
	private void Start ()
    {
		cancelButton.OnClickUp(thisDialogComponent.CloseDialog);

		thisDialogComponent.SetOnPopDownEnd(s_OnClose);

        HpMasterCard masterCard = s_UserCard.GetMasterCard();
        string[] namelist = masterCard.GetSplitNames(s_UserCard.isChanged);
        // An empty first part of the split name selects the one-line format. GetSplitNames must
        // return at least one entry.
        if (string.IsNullOrEmpty(namelist[0]))
        {
            // 変更前にアイドル名がない場合は１行表示
            changedIdolNameText.text = masterCard.GetFormattedOneLinedName(s_UserCard.isChanged);
        }
        else
        {
            changedIdolNameText.text = masterCard.GetFormattedName(s_UserCard.isChanged);
        }
    }

	private void OnDestroy()
	{
		s_OnClose = null;
	}

	// プレハブの setting 漏れ チェック
	private void ErrorCheckObject()
	{ 
	}

	public static void SetChangedIdolData(HpUserCard pUserCard)
	{
		s_UserCard = pUserCard;
	}

	public static void SetCloseCallback(Action pCbOnClose)
	{
		s_OnClose = pCbOnClose;
	}
}
