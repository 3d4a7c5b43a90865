/*
 * One row of the backlog list. SetParameter stores a speaker entry and a line entry, and Start,
 * which must run after it, fills in the name and text and loads a face icon from the conversant id
 * in the speaker's CSV row. It shows a voice button only when the line has an acb file name whose
 * audio the open backlog dialog reports as loaded. Rows reach that dialog through
 * HpDialogCharagekiBackLog.I, so it must exist while they start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;



public class HpDialogCharagekiBackLogItem : MonoBehaviour
{
    //========================================================================
    // public variable
    //========================================================================
    public HpScrollItem         selfItem;
    public Image                idolFaceImage;
    public Text                 V_IDOL_NAME;
    public Text                 V_IDOL_WORD;
    public HpButtonEX           btnPlayVoise;
    public GameObject           faceIconObject;


    //========================================================================
    // private variable
    //========================================================================
                                                    // null の場合は使わない
    private Ixvevo.Backlog           mbrSpeakerLog = null;
    private Ixvevo.Backlog           mbrWordLog = null;


    void Start()
    {
        ErrorCheck();

        V_IDOL_NAME.text = string.Empty;
        // The icon starts hidden and transparent, and SetIconSprite shows it only when a non-null
        // sprite arrives.
        idolFaceImage.color = Color.clear;
        faceIconObject.SetActive(false);
        V_IDOL_WORD.text = mbrWordLog.textFormated;
        if (mbrSpeakerLog != null)
        {
            V_IDOL_NAME.text = mbrSpeakerLog.textFormated;
            
            // 会話者のIDをCSVから取得して、画像をロード
            List<csvRow> csvDataRows = Ixvevo.csvFunc.GetRowFromCode(mbrSpeakerLog.csvPath);
            // Only the first CSV row is read; a missing conversantId cell leaves the icon hidden,
            // and Int32.Parse throws if the value is not a whole number.
            csvCell idCell = csvDataRows[0].GetCell("conversantId");
            if (idCell != null)
            {
                int idolId = Int32.Parse(idCell.value);
                LoadIconSprite(idolId);
            }
        }
        SetButtonEvent();
    }

    //
    // パラメーター設定
    //
    public void SetParameter(Ixvevo.Backlog pIdolLog, Ixvevo.Backlog pWordLog)
    {
        mbrSpeakerLog = pIdolLog;
        mbrWordLog = pWordLog;
    }


    private void ErrorCheck()
    {
    }

    private void SetButtonEvent()
    {
        List<csvRow> csvDataRows = Ixvevo.csvFunc.GetRowFromCode(mbrWordLog.csvPath);
        // Without an acbFileName cell the line has no voice, and the button stays hidden.
        csvCell acbCell = csvDataRows[0].GetCell("acbFileName");
        if (acbCell == null)
        {
            btnPlayVoise.gameObject.SetActive(false);
            return;
        }
        string acbName = acbCell.value;

        // ボタンによる再生イベント
        bool isExecButton = HpDialogCharagekiBackLog.I.IsLoadedAudio( acbName );
        btnPlayVoise.gameObject.SetActive( isExecButton );
        if (isExecButton)
        {
            Canvas canvas = HpDef.CharagekiGetCanvasObject(Ixvevo.CommonDef.eBASEID.SECOND).GetComponent<Canvas>();
            btnPlayVoise.OverrideCanvasBruteForce(canvas);

            // Playback is requested with the line's CSV path, not the acb name.
            btnPlayVoise.OnClickUp(() => PlayVoice(mbrWordLog.csvPath));
        }
    }

    private void LoadIconSprite(int sConversantId)
    {
        List<HpDialogCharagekiBackLogIcon> iconList = HpDialogCharagekiBackLog.I.iconList;
        // Every entry whose inclusive range holds the id is applied in list order, so with
        // overlapping ranges a later match replaces an earlier sprite; IDOL entries pass
        // SetIconSprite as the callback to the character's thumbnail request, and only for ids in
        // the character master.
        for (int i = 0; i < iconList.Count; i++)
        {
            HpDialogCharagekiBackLogIcon iconData = iconList[i];
            // IDが範囲内か
            if (sConversantId >= iconData.minConversantId &&
                sConversantId <= iconData.maxConversantId)
            {
                // タイプによって場合分け
                if (iconData.iconType == HpDialogCharagekiBackLogIcon.eICON_TYPE.IDOL)
                {
                    var master = HpMasterManager.GetMasterDataCharacter();
                    if ( master.ContainsKey(sConversantId))
                    {
                        var chara = master[sConversantId];

                        chara.GetSpriteThumbnailNormal(SetIconSprite, false);

                    }
                }
                else if (iconData.iconType == HpDialogCharagekiBackLogIcon.eICON_TYPE.OTHER)
                {
                    SetIconSprite(iconData.iconSprite);
                }
                else if (iconData.iconType == HpDialogCharagekiBackLogIcon.eICON_TYPE.UNIT)
                {
                    SetIconSprite(iconData.iconSprite);
                }
            }
        }
    }

    private void SetIconSprite(Sprite sprite)
    {
        idolFaceImage.sprite = sprite;
        // A null sprite is assigned but does not make the icon visible.
        if (idolFaceImage.sprite != null)
        {
            idolFaceImage.color = Color.white;
            faceIconObject.SetActive(true);
        }
    }

    private void PlayVoice(string pVoicePath)
    {
        HpDialogCharagekiBackLog.I.PlayAudio(pVoicePath);
    }

}
