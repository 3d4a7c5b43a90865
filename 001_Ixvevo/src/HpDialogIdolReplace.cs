using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイドル入れ替え確認ダイアログ.
/// Asks whether the idol chosen from another slot of the deck should swap places with the idol in
/// the slot being edited (none when that slot is empty). bIsDecide tells the pop-down callback
/// whether the player confirmed.
/// </summary>
public class HpDialogIdolReplace : MonoBehaviour
{
	private HpDialog	thisDialog;
	public HpButtonEX	buttonDecide;
	public HpButtonEX	buttonCancel;
	public Transform	faceIconParentBefore;
	public Transform	faceIconParentAfter;
	public Text			textNameBefore;
	public Text			textNameAfter;

	public static HpDialogIdolReplace I = null;

	private static HpUserCard s_BEFORE = null;
	private static HpUserCard s_AFTER = null;

	/// <summary>
	/// True only after the decide button; stays false when the dialog is closed any other way.
	/// </summary>
	public bool bIsDecide = false;

	public void Awake()
	{
		thisDialog = GetComponent<HpDialog>();
		I = this;
	}

	public void OnDestroy()
	{
		if (I == this)
		{
			I = null;
		}
	}

	private void Start()
	{
		SetCard(s_BEFORE, faceIconParentBefore, textNameBefore);
		SetCard(s_AFTER, faceIconParentAfter, textNameAfter);

		buttonDecide.OnClickUp(() =>
		{
			bIsDecide = true;
			thisDialog.CloseDialog();
		});
		buttonCancel.OnClickUp(thisDialog.CloseDialog);
	}

	/// <summary>
	/// 編集中の枠のカードと入れ替えるカードを設定. Call before ReqDialog.
	/// </summary>
	public static void SetInputParam(HpUserCard pBefore, HpUserCard pAfter)
	{
		s_BEFORE = pBefore;
		s_AFTER = pAfter;
	}

	public void SetOnPopDownEnd(System.Action cbAction)
	{
		thisDialog.SetOnPopDownEnd(cbAction);
	}

	private static void SetCard(HpUserCard pCard, Transform pIconParent, Text pName)
	{
		if (pCard == null)
		{
			pName.text = string.Empty;
			return;
		}
		HpFaceIcon.LoadFaceIconM(pIconParent).SetCardData(pCard);
		pName.text = pCard.GetMasterCard().GetFormattedOneLinedName(pCard.isChanged);
	}
}
