/*
 * Screen-level view for the birthday login bonus that forwards taps on the full-screen button to a
 * supplied action and shows the background sprite at its native size.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 誕生日ログインボーナス描画関連
/// </summary>
public class HpScreenLoginIdolBirthdayView : MonoBehaviour {
    public HpScreen thisScreen;
    public HpButtonEX tapScreen;
    public Image bgImage;

    // Use this for initialization
    void Start() {
        thisScreen.OnBackKeyPressed(() => {
        });
    }

    public void SetButtonClickUp(Action OnClickUp) {
        tapScreen.OnClickUp(OnClickUp);
    }

    public void SetBgSprite(UnityEngine.Sprite pSprite) {
        if (bgImage != null) {
            bgImage.sprite = pSprite;
            bgImage.SetNativeSize();
        }
    }
}
