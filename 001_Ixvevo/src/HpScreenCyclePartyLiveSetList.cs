/*
 * Fills one row of the party-live set list with a producer's name, level, chosen song title,
 * center idol face icon and medals, plus a label or highlight for the row's kind. SetListType has
 * to be called first, because UpdateUI shows the friend or supporter label and UpdatePlayerUI
 * shows the selected aura from the stored type. UpdateUI builds the icon from the response's
 * center card fields, while UpdatePlayerUI uses a card object the caller passes in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パーティーライブのセットリスト項目
/// </summary>
public class HpScreenCyclePartyLiveSetList : MonoBehaviour
{
    private const string c_OMIT_STRING = "…";

    /// <summary>
    /// Used as the face icon scale in both thumbnail methods.
    /// </summary>
    private const float c_MEDAL_SCALE = 0.7f;


    /// <summary>
    /// プロデューサー名
    /// </summary>
    public Text producerName;

    /// <summary>
    /// 曲名
    /// </summary>
    public Text songName;

    /// <summary>
    /// プロデューサーレベル
    /// </summary>
    public Text producerLevel;

    public Transform iconParent;

    public HpFaceIcon faceIcon;

    public List<Image> medalImageList;

    public GameObject friendLabel;

    /// <summary>
    /// サポーターラベル
    /// </summary>
    public GameObject supporterLabel;

    public GameObject selectedAura;

    public HpMedalRank[] medalRank;

    private eLISTTYPE listType;

    public enum eLISTTYPE
    {
        NONE,
        SELF,
        FRIEND,
        SUPPORTER,
    }

    //--------------------------------------------------

    private void Start()
    {
        ErrorCheck();
    }

    public void SetListType(eLISTTYPE type)
    {
        listType = type;
    }

    public void UpdateUI(HpResponseCyclePartyLiveSupporter response)
    {
        SetText(response.name, response.songId, response.level);
        SetIdolThumbnailByResponse(response.GetCenterIdolCard());
        SetMedal(response.medals);
        EnableLabel();
    }

    public void UpdatePlayerUI(HpResponseCyclePartyLiveSupporter response, HpUserCard userCard)
    {
        SetText(response.name, response.songId, response.level);
        SetIdolThumbnailByUserCard(userCard);
        SetMedal(response.medals);
        EnableAura();
    }

    private void SetText(string name, int selectedSong, int level)
    {
        producerName.text = name;
        producerLevel.text = level.ToString();

        // When no song has keyId equal to selectedSong, FirstOrDefault on the dictionary returns a
        // default pair whose Value is null. The check below then leaves the previous title in
        // place.
        HpMasterSong masterSong = HpMasterManager.GetMasterData<HpMasterSong>()
            .FirstOrDefault(song => song.Value.keyId == selectedSong)
            .Value;
        if (masterSong != null)
        {
            songName.text = masterSong.title;
            // Each pass cuts the last two characters and appends the one-character ellipsis, a net
            // loss of one. "ABCDEFG" becomes "ABCDE…", then "ABCD…", until the text fits or only
            // one character is left.
            while (songName.rectTransform.sizeDelta.x < songName.preferredWidth && songName.text.Length > 1)
            {
                string omittedText = songName.text;
                songName.text = omittedText.Substring(0, omittedText.Length - c_OMIT_STRING.Length - 1) + c_OMIT_STRING;
            }
        }
    }

    private void EnableLabel()
    {
        // For NONE or SELF both labels are hidden.
        friendLabel     .SetActive(listType == eLISTTYPE.FRIEND);
        supporterLabel  .SetActive(listType == eLISTTYPE.SUPPORTER);
    }

    private void EnableAura()
    {
        selectedAura.SetActive(listType == eLISTTYPE.SELF);
    }

    private void SetIdolThumbnailByUserCard(HpUserCard centerIdolCard)
    {
        // A new XS icon is loaded under iconParent on each call, and the field is pointed at it.
        faceIcon = HpFaceIcon.LoadFaceIconXS(iconParent);
        faceIcon.SetCardData(centerIdolCard);
        faceIcon.SetScale(c_MEDAL_SCALE);
    }

    private void SetIdolThumbnailByResponse(HpResponseCyclePartyCard centerIdolCard)
    {
        faceIcon = HpFaceIcon.LoadFaceIconXS(iconParent);

        // センターカードのデータを作成
        var centerCard = new HpUserCard(
            centerIdolCard.cardId,
            centerIdolCard.costumeId,
            centerIdolCard.limitBreakingsCount,
            centerIdolCard.isChanged);

        faceIcon.SetCardData(centerCard, false, false, null);
        faceIcon.SetScale(c_MEDAL_SCALE);
    }

    private void SetMedal(HpResponseMedal[] medals)
    {
        for (int loop = 0; loop < medalImageList.Count; loop++)
        {
            // madalImage is declared inside the loop, so each async sprite callback writes to its
            // own slot.
            Image madalImage = medalImageList[loop];
            // Slots past the end of medals, or holding id 0, are hidden. A slot whose id has no
            // master entry is left as it was.
            if (loop < medals.Length && medals[loop].id != 0)
            {
                var medalMaster = HpMasterManager.GetMasterData<HpMasterMedals>().Values.FirstOrDefault((medal) =>
                {
                    return (int)medal.keyId == medals[loop].id;
                });

                if (medalMaster != null)
                {
                    // medalRank shares the slot index, so it needs an entry for every slot that
                    // receives a medal.
                    medalRank[loop].Enable(medalMaster.IsNumbered(), medals[loop].num);

                    medalMaster.GetSpriteAsync((Sprite sprite) =>
                    {
                        madalImage.sprite = sprite;
                        // The material is cleared once the real sprite arrives.
                        madalImage.material = null;
                    });
                }
            }
            else
            {
                madalImage.gameObject.SetActive(false);
            }
        }
    }

    //--------------------------------------------------
    //各種関数

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void ErrorCheck()
    {
    }
}
