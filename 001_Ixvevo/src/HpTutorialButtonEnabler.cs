/*
 * Enables every listed button on Start while the tutorial is running; outside the tutorial the
 * buttons keep their state.
 */
using UnityEngine;

/// <summary>
/// チュートリアル中に指定されたボタンを有効にする.
/// </summary>
public class HpTutorialButtonEnabler : MonoBehaviour
{
    [SerializeField]
    HpButtonEX[] buttons;

	// Use this for initialization
	void Start ()
    {
        if (HpTutorialManager.IsInTutorial())
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].enabled = true;
            }
        }
	}
}
