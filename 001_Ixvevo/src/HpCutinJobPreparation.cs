using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

/// <summary>
/// 課題決定演出
/// </summary>
public class HpCutinJobPreparation : MonoBehaviour
{
    /// <summary>
    /// 背景のアニメーション
    /// </summary>
    [SerializeField]
    private HpAnimPlayer bgAnimation;

    /// <summary>
    /// キャラ画像のアニメーション
    /// </summary>
    [SerializeField]
    private HpAnimPlayer charAnimation;

    /// <summary>
    /// 吹き出し動き出しのアニメーション
    /// </summary>
    [SerializeField]
    private HpAnimPlayer balloonMoveAnimation;

    /// <summary>
    /// 吹き出し開くアニメーション
    /// </summary>
    [SerializeField]
    private HpAnimPlayer balloonOpenAnimation;

    /// <summary>
    /// 名前のアニメーション
    /// </summary>
    [SerializeField]
    private HpAnimPlayer nameAnimation;

    /// <summary>
    /// キャラ画像
    /// </summary>
    [SerializeField]
    private Image characterImage;

    /// <summary>
    /// 背景画像
    /// </summary>
    [SerializeField]
    private Image bgImage;

    /// <summary>
    /// セリフテキスト
    /// </summary>
    [SerializeField]
    private Text textWord;

    /// <summary>
    /// キャラ名テキスト
    /// </summary>
    [SerializeField]
    private Text textCharaNameFirst;

    /// <summary>
    /// キャラ名テキスト
    /// </summary>
    [SerializeField]
    private Text textCharaNameFromSecond;

    /// <summary>
    /// キャラ名（読み）テキスト
    /// </summary>
    [SerializeField]
    private Text textCharaNameYomiFirst;

    /// <summary>
    /// キャラ名（読み）テキスト
    /// </summary>
    [SerializeField]
    private Text textCharaNameYomiFromSecond;

	// Use this for initialization
	void Start () {
        CheckError();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// キャラ画像の設定
    /// </summary>
    /// <param name="sprite"></param>
    public void SetCharacter(Sprite sprite)
    {
        this.characterImage.sprite = sprite;
        this.characterImage.SetNativeSize();
    }

    /// <summary>
    /// 名前の設定
    /// </summary>
    /// <param name="charaName"></param>
    /// <param name="color"></param>
    public void SetCharacterName(string charaName, Color color)
    {
        // The first character goes in its own text so it can take the colour; "AB" shows "A"
        // coloured and "B" plain.
        if (charaName.Length <= 1)
        {
            this.textCharaNameFirst.text = charaName;
            this.textCharaNameFromSecond.text = string.Empty;
        }
        else
        {
            this.textCharaNameFirst.text = new string(charaName.Take(1).ToArray());
            this.textCharaNameFromSecond.text = new string(charaName.Skip(1).ToArray());
        }
        this.textCharaNameFirst.color = color;
    }

    /// <summary>
    /// 名前（読み）の設定
    /// </summary>
    /// <param name="charaNameYomi"></param>
    /// <param name="color"></param>
    public void SetCharacterNameYomi(string charaNameYomi, Color color)
    {
        // Same split as the name: only the first character of the reading is coloured.
        if (charaNameYomi.Length <= 1)
        {
            this.textCharaNameYomiFirst.text = charaNameYomi;
            this.textCharaNameYomiFromSecond.text = string.Empty;
        }
        else
        {
            this.textCharaNameYomiFirst.text = new string(charaNameYomi.Take(1).ToArray());
            this.textCharaNameYomiFromSecond.text = new string(charaNameYomi.Skip(1).ToArray());
        }
        this.textCharaNameYomiFirst.color = color;
    }

    /// <summary>
    /// 背景の設定
    /// </summary>
    /// <param name="sprite"></param>
    public void SetBG(Sprite sprite)
    {
        this.bgImage.sprite = sprite;
        this.bgImage.SetNativeSize();
    }
    /// <summary>
    /// セリフの設定
    /// </summary>
    /// <param name="text"></param>
    public void SetWord(string text)
    {
        this.textWord.text = text;
    }

    /// <summary>
    /// 吹き出しを開くアニメーションの設定
    /// </summary>
    /// <param name="pCallback"></param>
    public void SetBalloonOpenAnimation(Action pCallback)
    {
        // Only sets the hook; when the move animation ends, the callback runs before the open
        // animation starts.
        this.balloonMoveAnimation.SetOnEndAll(() =>
        {
            if (pCallback != null)
                pCallback();
            this.balloonOpenAnimation.PlayAll();
        });
    }

    /// <summary>
    /// 演出が終わった際のコールバック（背景アニメーションの終了）
    /// </summary>
    /// <param name="cbFinished"></param>
    public void OnFinished(System.Action cbFinished)
    {
        // The scene counts as finished when the background animation ends, whatever the other
        // animations are doing.
        this.bgAnimation.SetOnEndAll(cbFinished);
    }

    /// <summary>
    /// アニメーションを実行
    /// </summary>
    public void PlayAnimation()
    {
        // All four start together; the balloon opens later through the hook set in
        // SetBalloonOpenAnimation.
        this.bgAnimation.PlayAll();
        this.charAnimation.PlayAll();
        this.balloonMoveAnimation.PlayAll();
        this.nameAnimation.PlayAll();
    }

    /// <summary>
    /// UIの存在チェック
    /// </summary>
    private void CheckError()
    {
    }
}
