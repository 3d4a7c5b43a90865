/*
 * Recommendation popup. A caller uses CheckDisplayRecommend to pick the first recommendation not
 * yet viewed, passes it with two callbacks through SetInputParameter and then opens the dialog.
 * Awake registers CbLoading with the loading manager to download the background and, for image
 * buttons, the button sprite. Start applies the sprites, styles the button by its type, wires the
 * link transition and records the ID as viewed in local user data. OnDestroy destroys the
 * downloaded sprites and textures and clears the statics.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class HpRecommendDataCache
{
    /// <summary>
    /// IDs already shown, saved locally under c_VIEWED_ID_LIST_KEY and only ever added to.
    /// </summary>
    public int[] viewedRecommendIds;
}

[Serializable]
public class HpRecommendDialogButton
{
    public Sprite btnSprite;
    public Color textColor = new Color();
    public Color outlineColor = new Color();
}

public class HpDialogRecommend : MonoBehaviour
{
    /// <summary>
    /// Compared as integers with the response's buttonType: NONE hides the button, IMAGE uses the
    /// downloaded sprite, and GRAY and BLUE use the inspector styles.
    /// </summary>
    public enum eBUTTON_TYPE
    {
        NONE,
        IMAGE,
        GRAY,
        BLUE
    }

    private const string c_VIEWED_ID_LIST_KEY = "VIEWED_RECOMMEND_DATA";
    private static Action s_CB_CLOSE;
    private static Action s_CB_REQ_SCREEN;

    public HpDialog thisDialog = null;

    // button
    public HpButtonEX closeButton = default;

    public Image background = null;
    public Image buttonImage = null;
    public Text buttonText = null;
    public Outline textOutline = null;
    public HpButtonEX reqScreenButton = default;

    public HpRecommendDialogButton blueBtn;
    public HpRecommendDialogButton grayBtn;

    private Sprite mbrBgSprite = null;
    private Sprite mbrButtonSprite = null;

    private static HpResponseRecommendation s_RESPONSE_RECOMMEND = null;

    private void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(this.CbLoading);
    }

    private void OnDestroy()
    {
        if( mbrBgSprite != null )
        {
            // The downloaded background sprite and its texture are destroyed together with the
            // dialog.
            Destroy( mbrBgSprite.texture );
            Destroy( mbrBgSprite );
        }

        // The button sprite is only destroyed for image buttons, matching the condition under
        // which it was loaded; the gray and blue sprites come from the inspector and are left
        // alone.
        if (IsImageButton() && mbrButtonSprite != null )
        {
            Destroy(mbrButtonSprite.texture);
            Destroy(mbrButtonSprite);
        }

        s_CB_CLOSE = null;
        s_CB_REQ_SCREEN = null;
        s_RESPONSE_RECOMMEND = null;
    }

    private void Start()
    {
       this.ErrorCheck();

        thisDialog.OnBackKeyPressed(this.CbCloseDialog);

        // button click event
        closeButton.OnClickUp(this.CbCloseDialog);

        background.sprite = mbrBgSprite;
        background.SetNativeSize();

        reqScreenButton.gameObject.SetActive(IsButtonExist());
        if (IsButtonExist())
        {
            SetButtonImage();
            // Image buttons hide the text label; the other styles show it.
            buttonText.gameObject.SetActive(!IsImageButton());
            buttonText.text = s_RESPONSE_RECOMMEND.buttonText;
            HpBannerLinkBase pLink = HpBannerLinkFactory.Create(s_RESPONSE_RECOMMEND.linkTo);
            reqScreenButton.OnClickUp(() =>
            {
                pLink.MakeTransition();
                // The dialog closes only for links whose callback type is a dialog request. The
                // screen callback runs either way, after the transition.
                if (pLink.callbackType == HpBannerLinkBase.eCALLBACK_TYPE.REQ_DIALOG)
                {
                    thisDialog.CloseDialog();
                }

                if (s_CB_REQ_SCREEN != null)
                {
                    s_CB_REQ_SCREEN();
                }
            });
        }

        // Once saved here, CheckDisplayRecommend will not pick this ID again.
        this.SaveRecommendId(s_RESPONSE_RECOMMEND.id);

    }

    public static void SetInputParameter(HpResponseRecommendation pResponseRecommends, Action cbClose, Action cbReqScreen)
    {
        s_RESPONSE_RECOMMEND = pResponseRecommends;
        s_CB_CLOSE = cbClose;
        s_CB_REQ_SCREEN = cbReqScreen;
    }

    public static bool CheckDisplayRecommend(out HpResponseRecommendation pDisplayRecommend, List<HpResponseRecommendation> pResponseRecommends)
    {
        HpRecommendDataCache pDataCache = HpLocalDataManager.LoadUserClass<HpRecommendDataCache>(c_VIEWED_ID_LIST_KEY);
        pDisplayRecommend = null;

        // Returns the first recommendation in list order whose ID is not in the cache. For
        // example, with viewed IDs {3, 5} and a list of IDs [5, 7, 3], it returns the one with ID
        // 7. When all have been viewed, or the list is empty, it returns false with a null result.
        for(int i = 0; i < pResponseRecommends.Count; i++)
        {
            if(pDataCache.viewedRecommendIds.Contains(pResponseRecommends[i].id) == false)
            {
                pDisplayRecommend = pResponseRecommends[i];
                return true;
            }
        }

        return false;
    }

    private void ErrorCheck()
    {
    }

    private void CbLoading()
    {
        // The order sets the callback indices: 0 is the background and 1 is the button image,
        // present only for image buttons.
        List<string> load_img_path_list = new List<string>();
        load_img_path_list.Add(s_RESPONSE_RECOMMEND.imagePath);
        if( IsImageButton() )
        {
            load_img_path_list.Add(s_RESPONSE_RECOMMEND.buttonImagePath);
        }

        HpSpriteManager.RequestSprites(load_img_path_list, (List<Sprite> pSprites) =>
        {
            if (background != null)
            {
                mbrBgSprite = pSprites[0];
            }

            if (buttonImage != null && IsImageButton())
            {
                mbrButtonSprite = pSprites[1];
            }

            // Loading is ended only after the sprites are stored, so Start can assign them.
            HpLoadingManager.EndLoading();
        });
    }

    private void SaveRecommendId(int sId)
    {
        HpRecommendDataCache pDataCache = HpLocalDataManager.LoadUserClass<HpRecommendDataCache>(c_VIEWED_ID_LIST_KEY);
        List<int> mbrList = pDataCache.viewedRecommendIds.ToList();

        // Adding only when absent keeps the saved list free of duplicates.
        if (mbrList.Contains(sId) == false)
        {
            mbrList.Add(sId);
        }

        pDataCache.viewedRecommendIds = mbrList.ToArray();

        HpLocalDataManager.SaveUserClass(pDataCache, c_VIEWED_ID_LIST_KEY);
    }

    private void SetButtonImage()
    {
        // Any buttonType outside IMAGE, GRAY and BLUE leaves the button's prefab look unchanged.
        if (s_RESPONSE_RECOMMEND.buttonType == (int)eBUTTON_TYPE.IMAGE)
        {
            buttonImage.sprite = mbrButtonSprite;
            buttonImage.SetNativeSize();
            buttonImage.material = null;
        }
        else if (s_RESPONSE_RECOMMEND.buttonType == (int)eBUTTON_TYPE.GRAY)
        {
            buttonImage.sprite = grayBtn.btnSprite;
            buttonText.color = grayBtn.textColor;
            textOutline.effectColor = grayBtn.outlineColor;
        }
        else if (s_RESPONSE_RECOMMEND.buttonType == (int)eBUTTON_TYPE.BLUE)
        {
            buttonImage.sprite = blueBtn.btnSprite;
            buttonText.color = blueBtn.textColor;
            textOutline.effectColor = blueBtn.outlineColor;
        }
    }

    private bool IsButtonExist()
    {
        return s_RESPONSE_RECOMMEND.buttonType != (int)eBUTTON_TYPE.NONE;
    }

    private bool IsImageButton()
    {
        return s_RESPONSE_RECOMMEND.buttonType == (int)eBUTTON_TYPE.IMAGE;
    }

    private void CbCloseDialog()
    {
        // The close callback runs before the dialog is asked to close, for both the close button
        // and the back key.
        if (s_CB_CLOSE != null)
        {
            s_CB_CLOSE();
        }

        thisDialog.CloseDialog();
    }
}
