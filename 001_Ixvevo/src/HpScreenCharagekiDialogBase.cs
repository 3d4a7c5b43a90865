/*
 * Abstract base requiring each derived dialog to implement CloseDialog.
 */
using UnityEngine;

public abstract class HpScreenCharagekiDialogBase : MonoBehaviour
{
	public abstract void CloseDialog();
}
