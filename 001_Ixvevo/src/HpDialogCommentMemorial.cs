/*
 * Shows an input dialog for writing comments on a memorial card. Start looks the card up in master
 * data using the static id, fills the title and length-limit texts, wires the buttons and sets up
 * the input fields. Confirm gathers the text of every field and hands it, with the card, to the
 * confirm dialog through that dialog's static setter, then opens it and closes this one.
 * SetInputParameter must run before the dialog starts, because the id is read only through the
 * static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogCommentMemorial : MonoBehaviour
{

    /// <summary>
    /// Shared between SetInputParameter and GetSelectedMemorialCard, and left at 0 until a caller
    /// sets it.
    /// </summary>
    public static int s_MemorialCardId = 0;

    public HpDialog thisDialog;
    
    public Text detail;

    public Text note;

    public Text[] lineText;

    public HpButton confirmButton;

    public HpButton cancelButton;

    public HpButton closeButton;

    public Image buttonBlockImage;

    public HpInputSingleLineText[] inputFields;
    
    private HpMasterMemorialCard mbrSelectedCard;

    public static void SetInputParameter(string memorialId)
    {
        // int.Parse throws on text that is not a whole number, so the caller must pass a numeric
        // id.
        s_MemorialCardId = int.Parse(memorialId);
    }


    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Order matters: the card must be fetched before SetText and SetInputField, which both
        // read mbrSelectedCard.
        ErrorCheck();
        GetSelectedMemorialCard();
        SetText();
        SetCallbackAction();
        SetInputField();
    }

    private void ErrorCheck()
    {
    }

    private void SetCallbackAction()
    {
        confirmButton.OnClickUp(() =>
        {
            // The array is sized to every field, hidden ones included, so hidden fields add the
            // empty strings SetInputField gave them; the confirm dialog sizes its loop by this
            // array.
            var inputTexts = new string[inputFields.Length];
            for (var i = 0; i < inputTexts.Length; i++)
            {
                inputTexts[i] = inputFields[i].GetText();
            }
            HpDialogCommentMemorialConfirm.SetInputParam(mbrSelectedCard, inputTexts);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.COMMENT_MEMORIAL_CONFIRM);
            thisDialog.CloseDialog();
        });

        cancelButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });

        closeButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });

        for (var i = 0; i < inputFields.Length; i++)
        {
            // EnableLineText runs each time a field finishes setting its text.
            inputFields[i].SetOnFinishedSetText(EnableLineText);
        }
    }

    private void GetSelectedMemorialCard()
    {
        var masterMemorialCards = HpMasterManager.GetMasterData<HpMasterMemorialCard>();
        mbrSelectedCard = masterMemorialCards[s_MemorialCardId];
    }

    private void SetText()
    {
        var detailText = HpLocalizeManager.GetMessage("memorial_comment/input_title").message;
        var noteText = HpLocalizeManager.GetMessage("memorial_comment/display_limit_input1").message;
        // Picks the second limit message when more than one comment is allowed; for example,
        // commentCount 3 selects display_limit_input2.
        if (mbrSelectedCard.commentCount > 1)
        {
            noteText = HpLocalizeManager.GetMessage("memorial_comment/display_limit_input2").message;
        }

        detail.text = string.Format(detailText, mbrSelectedCard.commentTitle);
        note.text = string.Format(noteText, mbrSelectedCard.commentLength);
    }

    private void SetInputField()
    {
        foreach (var t in inputFields)
        {
            t.SetText(string.Empty);
            // Every field gets the same maximum length taken from the card.
            t.textMaxLength = mbrSelectedCard.commentLength;
        }

        for (var i = 0; i < inputFields.Length; i++)
        {
            // Only the first commentCount fields stay visible; with 4 fields and commentCount 2,
            // indices 0 and 1 are active and 2 and 3 are hidden.
            inputFields[i].gameObject.SetActive(i < mbrSelectedCard.commentCount);
        }

    }

    private void EnableLineText()
    {
        for (var i = 0; i < inputFields.Length; i++)
        {
            // Each non-empty field clears its matching lineText entry, so lineText needs at least
            // as many entries as inputFields. Once any field has text the block image is disabled,
            // and nothing here enables it again.
            if (string.IsNullOrEmpty(inputFields[i].GetText()) == false)
            {
                buttonBlockImage.enabled = false;
                lineText[i].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns true at the first field that has text, and false when all fields are empty or there
    /// are none.
    /// </summary>
    private bool IsTextFieldNotEmpty()
    {
        foreach (var t in inputFields)
        {
            if (string.IsNullOrEmpty(t.GetText()) == false)
            {
                return true;
            }
        }
        return false;
    }
}
