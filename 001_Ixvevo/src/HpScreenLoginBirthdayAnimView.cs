/*
 * Drives the birthday login-bonus animation view: a controller fills its calendar, sprite,
 * balloon, reward and message widgets through the setter methods, while the inherited skip
 * controller plays the animations. A voice action handed in through SetPlayVoiceCallback is stored
 * and run later by CbPlayVoiceAnimationEvent, so the callback must be set before that event fires
 * for any voice to play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenLoginBirthdayAnimView : HpAnimSkipController {

    public enum eBalloonType {
        TYPE_A = 0,
        TYPE_B,
        TYPE_C
    }

    /// <summary>
    /// Serializable so each balloon's image and type can be set per entry in the Unity inspector;
    /// the type decides which of the three sprites SetBalloonSprites assigns.
    /// </summary>
    [System.Serializable]
    public class HpLoginBirthdayBalloon {
        public Image balloonImage;
        public eBalloonType type;
    }

    public Text[] calenderTexts;
    public Image standingImage;
    public Image charaNameImage;
    public Image cakeImage;
    public Image cardImage;
    public HpLoginBirthdayBalloon[] balloonImages;
    public Image rewardImage;
    public Text rewardQuantity;
    public Text characterNameText;
    public Text messageText;
    public Image voiceIcon;

    private Action mbrCbPlayVoice;

    protected override void Start() {

        ErrorCheck();

        base.Start();
    }

    /// <summary>
    /// Writes the same month.day string into every calendar label with no zero padding, so month 4
    /// and day 7 give "4.7".
    /// </summary>
    public void SetCalenderText(int sMonth, int sDay) {
        for (int i = 0; i < calenderTexts.Length; ++i) {
            calenderTexts[i].text = sMonth + "." + sDay;
        }
    }

    /// <summary>
    /// Each sprite setter skips an unassigned image and otherwise resizes it to the new sprite's
    /// native pixel size.
    /// </summary>
    public void SetStandingSprite(Sprite pSprite) {
        if (standingImage != null) {
            standingImage.sprite = pSprite;
            standingImage.SetNativeSize();
        }
    }

    public void SetCardSprite(Sprite pSprite) {
        if (cardImage != null) {
            cardImage.sprite = pSprite;
            cardImage.SetNativeSize();
        }
    }

    public void SetCharaNameSprite(Sprite pSprite) {
        if (charaNameImage != null) {
            charaNameImage.sprite = pSprite;
            charaNameImage.SetNativeSize();
        }
    }

    public void SetCakeSprite(Sprite pSprite) {
        if (cakeImage != null) {
            cakeImage.sprite = pSprite;
            cakeImage.SetNativeSize();
        }
    }

    public void SetRewardSprite(Sprite pSprite) {
        if (rewardImage != null) {
            rewardImage.sprite = pSprite;
            rewardImage.SetNativeSize();
        }
    }

    /// <summary>
    /// TYPE_A entries get pBalloonA and TYPE_B entries get pBalloonB, while any other type falls to
    /// pBalloonC; every balloon receives the same material.
    /// </summary>
    public void SetBalloonSprites(Sprite pBalloonA, Sprite pBalloonB, Sprite pBalloonC, Material pMaterial) {
        for (int i = 0; i < balloonImages.Length; ++i) {
            Sprite pBalloon = null;
            if (balloonImages[i].type == eBalloonType.TYPE_A) {
                pBalloon = pBalloonA;
            } else if (balloonImages[i].type == eBalloonType.TYPE_B) {
                pBalloon = pBalloonB;
            } else {
                pBalloon = pBalloonC;
            }
            balloonImages[i].balloonImage.sprite = pBalloon;
            balloonImages[i].balloonImage.material = pMaterial;
        }
    }

    //ボイスアイコンの表示切替機能
    public void SetVoiceIconActive(bool bIsActive) {
        voiceIcon.gameObject.SetActive(bIsActive);
    }

    public void SetMessageText(string pCharacterName, string pMessage) {
        characterNameText.text = pCharacterName;
        messageText.text = pMessage;
    }

    public void SetRewardQuantity(int sQuantity) {
        rewardQuantity.text = sQuantity.ToString();
    }

    public void SetPlayVoiceCallback(Action cbPlayVoice) {
        mbrCbPlayVoice = cbPlayVoice;
    }

    //ボイス再生用のアニメーションをセットしたら実行する
    public void CbPlayVoiceAnimationEvent() {
        // Does nothing while no callback is stored; otherwise runs the stored action each time it
        // is invoked.
        if (mbrCbPlayVoice != null) {
            mbrCbPlayVoice();
        }
    }

    private void ErrorCheck() {
    }
}
