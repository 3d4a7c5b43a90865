/*
 * Shows a review prompt with a picture and a description. SetInputParam stores the sprite path and
 * text before opening. Awake registers cbOnLoading, which requests the sprite; its callback fills
 * the image and text and ends loading. Each button sends a DO_REVIEW request with isReviewed set
 * to true or false. The response destroys the loaded sprite and texture, then closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogReview : MonoBehaviour
{
	//
	// * 外部設定パラメータ
	//
	private static string s_SpritePath;
	private static string s_Description;

    public HpDialog thisDialog;
    public HpButtonEX buttonOK;
    public HpButtonEX buttonClose;
	public Image  imagePicture;
    public Text textDescription;
    
    private static bool s_paramInput = false;

    public void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(cbOnLoading, true);
    }

	//
	// 初期化
	//
	public void Start()
	{
        // OK reports that a review was done, while Close reports that it was not; both send the
        // same request.
        buttonOK.OnClickUp(()    => cbOnButtonClick(true));
        buttonClose.OnClickUp(() => cbOnButtonClick(false));
    }

    private void cbOnLoading()
    {
        // The single path is requested with the GameObject's name passed as both trailing
        // arguments.
        HpSpriteManager.RequestSprites(
            new List<string>() { s_SpritePath },
            cbOnSpriteLoaded,
            gameObject.name,
            gameObject.name);
    }

    void cbOnSpriteLoaded(List<Sprite> sprites)
    {
        // Only the first returned sprite is used.
        imagePicture.sprite = sprites[0];
        textDescription.text = s_Description;
        HpLoadingManager.EndLoading();
    }
    
    void cbOnButtonClick(bool doReview)
    {
		var aRequestParams = new HpRequestDoReview();
        aRequestParams.isReviewed = doReview;
		// The error handler argument is null here.
		HpAPIManager.ReqAPI<HpResponseDoReview>(HpAPIDef.eAPITYPE.DO_REVIEW, cbRecieved, aRequestParams, null);
    }
    
    void cbRecieved(HpResponseDoReview response)
    {
        // NOTE: 「画像を破棄しきれていない模様(分割テクスチャの描画が更新されず)」への対処
        if (imagePicture != null && imagePicture.sprite != null)
        {
            // The texture is destroyed while the sprite still references it, and then the sprite
            // itself is destroyed.
            Destroy(imagePicture.sprite.texture);
            Destroy(imagePicture.sprite);
        }

        if (thisDialog != null)
        {
            thisDialog.CloseDialog();
        }
        
    }

    //
    // 外部設定用の関数
    //
    public static void SetInputParam(string spritePath, string description)
    {
        s_paramInput     = true;

		s_SpritePath = spritePath;
        s_Description = description;
    }

}
