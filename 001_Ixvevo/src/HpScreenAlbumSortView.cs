/*
 * Wires the sort button to the given action and lets the screen set the label naming the current
 * sort kind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenAlbumSortView : MonoBehaviour
{
    [SerializeField]
    private HpButtonEX sortButton;

    [SerializeField]
    private Text sortKindText;

    public void Initialize(Action pOnSort)
    {
        sortButton.OnClickUp(pOnSort);
    }

    public void SetSortButtonLabel(string pText)
    {
        sortKindText.text = pText;
    }

    private void NullCheck()
    {

    }
}
