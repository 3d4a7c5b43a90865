/*
 * Fills a speech balloon with a character name and a line of text, moves it by an offset, and
 * toggles its visibility through its game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenEventAwardsEffectCharacterSerif : MonoBehaviour
{
    [SerializeField]
    private Text characterNameText;

    [SerializeField]
    private Text serifText;

    public void InitializeUI(string pCharacterName, string pSerifText, Vector2 pPositionOffset)
    {
        ErrorCheck();
        characterNameText.text = pCharacterName;
        serifText.text = pSerifText;

        // The offset adds to the current position, so each call moves the balloon further.
        transform.localPosition += (Vector3)pPositionOffset;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ErrorCheck()
    {
    }
}
