/*
 * Shows the current table's notice; SetText replaces the whole label.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogGashaAvailableIdolNotice : MonoBehaviour
{
	[SerializeField]
	private Text	textNotice	= null;

	//------------------------------

	public void SetText(string text)
	{
		textNotice.text	= text;
	}
}
