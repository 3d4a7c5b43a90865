/*
 * Sets up a dialog with a close button and three lists of buttons for score, combo and clear. Each
 * button passes its position in its own list to the handler that matches the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogMusicMissionDetail : MonoBehaviour
{
	[SerializeField]
	private HpDialog						thisDialog;

	[SerializeField]
	private HpButton					buttonClose;

	[SerializeField]
	private List<HpButton>	ScoreButtons = new List<HpButton>();

	[SerializeField]
	private List<HpButton>	ComboButtons = new List<HpButton>();

	[SerializeField]
	private List<HpButton>	ClearButtons = new List<HpButton>();

	private void Start()
	{
		Init();
	}

	public void Update()
	{
	}

	// ----------------------------------------------

	public void Init()
	{
		buttonClose.OnClickUp(CbClose);

		ApplyCallback(ScoreButtons, OnScoreClick);
		ApplyCallback(ComboButtons, OnComboClick);
		ApplyCallback(ClearButtons, OnClearClick);
	}

	// ----------------------------------------------
	#region Callback Button events.

	public void CbClose()
	{
		thisDialog.CloseDialog();
	}
	
	private void ApplyCallback(List<HpButton> buttons, System.Action<int> cbAction)
	{
		for(int i = 0; i < buttons.Count; ++i)
		{
			// Captures a per-iteration copy so that button 2 calls its handler with 2, not with
			// the loop's final count.
			int index = i;

			buttons[index].OnClickUp(() => cbAction(index));
		}
	}

	private void OnScoreClick(int index)
	{
	}

	private void OnComboClick(int index)
	{
	}

	private void OnClearClick(int index)
	{
	}

	#endregion
}
