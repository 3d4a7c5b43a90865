using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイドル切り替え確認ダイアログ.
/// Compares the idol in the slot being edited (blank when the slot is empty) with the idol chosen
/// for it. bIsDecide tells the pop-down callback whether the player confirmed.
/// </summary>
public class HpDialogIdolChange : MonoBehaviour
{
	private HpDialog	thisDialog;
	public HpButtonEX	buttonDecide;
	public HpButtonEX	buttonCancel;
	public Transform	faceIconParentBefore;
	public Transform	faceIconParentAfter;
	public Text			textNameBefore;
	public Text			textNameAfter;
	/// <summary>
	/// ボーカル, ダンス, ビジュアル, 総合 の順.
	/// </summary>
	public Text[]		textParamBefore;
	public Text[]		textParamAfter;

	public static HpDialogIdolChange I = null;

	private static HpIdolDataSet s_BEFORE = null;
	private static HpIdolDataSet s_AFTER = null;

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
		SetIdol(s_BEFORE, faceIconParentBefore, textNameBefore, textParamBefore);
		SetIdol(s_AFTER, faceIconParentAfter, textNameAfter, textParamAfter);

		buttonDecide.OnClickUp(() =>
		{
			bIsDecide = true;
			thisDialog.CloseDialog();
		});
		buttonCancel.OnClickUp(thisDialog.CloseDialog);
	}

	/// <summary>
	/// 切り替え前と切り替え後のアイドルを設定. Call before ReqDialog.
	/// </summary>
	public static void SetInputParam(HpIdolDataSet pBefore, HpIdolDataSet pAfter)
	{
		s_BEFORE = pBefore;
		s_AFTER = pAfter;
	}

	public void SetOnPopDownEnd(System.Action cbAction)
	{
		thisDialog.SetOnPopDownEnd(cbAction);
	}

	private static void SetIdol(HpIdolDataSet pIdol, Transform pIconParent, Text pName, Text[] pParams)
	{
		HpUserCard pCard = (pIdol != null) ? pIdol.pUserCard : null;
		if (pCard != null)
		{
			HpFaceIcon.LoadFaceIconM(pIconParent).SetCardData(pCard);
			pName.text = pCard.GetMasterCard().GetFormattedOneLinedName(pCard.isChanged);
		}
		else
		{
			pName.text = string.Empty;
		}

		// A blank slot shows zeros, so the comparison reads as a plain gain.
		int sVocal = (pIdol != null) ? pIdol.GetVocal() : 0;
		int sDance = (pIdol != null) ? pIdol.GetDance() : 0;
		int sVisual = (pIdol != null) ? pIdol.GetVisual() : 0;
		int[] aValues = { sVocal, sDance, sVisual, sVocal + sDance + sVisual };
		for (int i = 0; i < pParams.Length && i < aValues.Length; i++)
		{
			pParams[i].text = aValues[i].ToString();
		}
	}
}
