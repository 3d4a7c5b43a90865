/*
 * Bonus-time cut-in. Create instantiates the prefab, SetDescription fills the two texts from an
 * API response or from explicit values, and PlayAnimation runs the animation. The cut-in type
 * picks one entry from each of the two serialized format arrays, which ErrorCheck expects to hold
 * one entry per type. ChangeExitButtonState shows or hides the menu button and attaches its click
 * handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixvevo;

public class HpCutinAppealTime : MonoBehaviour
{
    // 定数
    private const string c_CUTIN_RESOURCE_PATH = "cutin/CutInBonusTime";    // Cutinが格納されているPrefabのパスを指定

    // UIオブジェクト
    [SerializeField]
    private HpAnimPlayer cutinAnimation;    // Cutinを再生させるためのAnimation
    [SerializeField]
    private Text descriptionTextMain;   // Cutin内に表示される文章『ここまでのボーナスタイム』などが表示される
    [SerializeField]
    private Text descriptionTextDetail; // Cutin内に表示される文章『のボーナスタイムです！』などが表示される
    [SerializeField]
    private HpButton exitButton;    // 表示を終了させるための『MENU』ボタン

    // Cutin内に表示する文章を設定
    [SerializeField]
    private string[] descriptionFormatsMain;        // Cutin内に表示される文章『ここまでのボーナスタイム』などが表示される
    [SerializeField]
    private string[] descriptionFormatsDetail;      // Cutin内に表示される文章『のボーナスタイムです！』などが表示される



    // Cutinの文章種類
    public enum eCUTINTYPE
    {
        OCCUR,      // ボーナスタイム発生
        EXTEND,     // ボーナスタイム延長
        /// <summary>
        /// MAX is the count of types and sizes the format arrays; it is not a valid type.
        /// </summary>
        MAX
    }

	// Use this for initialization
	void Start ()
    {
        ErrorCheck();
	}

    // Cutinを生成する際に使用するメソッド
    public static HpCutinAppealTime Create(Transform pParent)
    {
        // Loaded synchronously and activated before parenting; the false argument keeps local
        // layout instead of world position.
        GameObject pCutinPrefab = HpResourceManager.LoadResource<GameObject>(c_CUTIN_RESOURCE_PATH);
        GameObject pCutin = UnityEngine.Object.Instantiate(pCutinPrefab) as GameObject;
        pCutin.SetActive(true);
        pCutin.transform.SetParent(pParent, false);
        return pCutin.GetComponent<HpCutinAppealTime>();
    }

    // APIより取得したボーナスタイム情報より、Cutinの文章を決定する
    public void SetDescription(HpResponseEventAppealTime pAppelTimeData)
    {
        eCUTINTYPE pCutinType = pAppelTimeData.isExtended ? eCUTINTYPE.EXTEND : eCUTINTYPE.OCCUR;

        // Integer division truncates: 150 seconds gives 2 minutes.
        InternalSetDescription(pCutinType, pAppelTimeData.durationSeconds / 60, pAppelTimeData.additionalPercent);
    }

    // 直接Cutinの文章情報を入力して文章を決定する
    public void SetDescription(bool bIsExtended, int sRemainingMinutes, int sAdditionalPercent)
    {
        eCUTINTYPE eCutinType = bIsExtended ? eCUTINTYPE.EXTEND : eCUTINTYPE.OCCUR;

        InternalSetDescription(eCutinType, sRemainingMinutes, sAdditionalPercent);
    }

    // Cutin上部に配置されているMENUボタンの表示非表示とコールバックメソッドを設定
    public void ChangeExitButtonState(bool bIsActive, Action pCallbackAction = null)
    {
        exitButton.gameObject.SetActive(bIsActive);
        // With no callback, only the visibility changes.
        if (pCallbackAction != null)
        {
            exitButton.OnClickUp(pCallbackAction);
        }
    }

    // ボーナスタイムのCutinを再生する際に呼ぶメソッド
    public void PlayAnimation()
    {
        cutinAnimation.PlayAll();
    }

    // ボーナスタイムのCutinか終了したときに呼ぶメソッド
    public void IsEnd()
    {
        cutinAnimation.IsEnd();
    }

    // エラーチェックメソッド
    private void ErrorCheck()
    {
        int iCutinTypeMax = (int)eCUTINTYPE.MAX;
        // Each array needs exactly two entries, OCCUR first and EXTEND second.
        Debug.Assert(descriptionFormatsMain.Length == iCutinTypeMax);
        Debug.Assert(descriptionFormatsDetail.Length == iCutinTypeMax);
    }

    // SetDescriptionの処理部分をメソッドに切り分けた物
    private void InternalSetDescription(eCUTINTYPE eCutinType, int sRemainingMinutes, int sAdditionalPercent)
    {
        // MAX would index past the arrays, so it is ignored.
        if (eCutinType == eCUTINTYPE.MAX)
        {
            return;
        }

        int iCutinTypeIndex = (int)eCutinType;

        descriptionTextMain.text = descriptionFormatsMain[iCutinTypeIndex];
        // The detail format receives minutes as {0} and percent as {1}; for example, 3 and 20 fill
        // those two placeholders.
        descriptionTextDetail.text = string.Format(descriptionFormatsDetail[iCutinTypeIndex], sRemainingMinutes, sAdditionalPercent);
    }
}
