/*
 * Lays out one work frame: the work's image, name and colours, plus the chibi characters assigned
 * to it. Assign adds characters, ignoring duplicates, to a list that Initialize creates and Reset
 * empties. SetUp then places them from a position table chosen by headcount and relative to the
 * frame. With one or two characters it can show a trust or kizuna bonus badge when a selected idol
 * is among them, and it sets each character's canvas sort layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpWorkFrame : MonoBehaviour
{
  [SerializeField]
  private Image imageWork;

  [SerializeField]
  private Image imageWorkNameBG;

  [SerializeField]
  private Image imageUppedBG;

  [SerializeField]
  private Outline[] outlinesWorkName;

  [SerializeField]
  private Text textWorkName;

  [SerializeField]
  private Text textUpped;

  [SerializeField]
  private int layerFar = 1;

  [SerializeField]
  private int layerNear = 3;

  [SerializeField]
  private Vector2[] chibiCharaPositions1;

  [SerializeField]
  private Vector2[] chibiCharaPositions2;

  [SerializeField]
  private Vector2[] chibiCharaPositions3;

  [SerializeField]
  private Vector2[] chibiCharaPositions4;

  [SerializeField]
  private Vector2[] chibiCharaPositions5;

  /// <summary>
  /// The order of assignment decides which position slot and layer each character gets.
  /// </summary>
  protected List<HpChibiCharaWorking> mbrAssignedChibiCharas;

  public void Initialize()
  {
    mbrAssignedChibiCharas = new List<HpChibiCharaWorking>(5);
  }

  public void SetUp(HpWorkPartWorkModel pWorkModel, Sprite pSprite)
  {
    // This headcount, read once, picks both the position table and the badge case.
    int sAssignedChibiCharaNum = mbrAssignedChibiCharas.Count;

    imageWork.sprite = pSprite;
    imageWorkNameBG.color = pWorkModel.GetMainColor();
    textWorkName.text = pWorkModel.GetName();
    for (int i = 0; i < outlinesWorkName.Length; ++i) {
      outlinesWorkName[i].effectColor = pWorkModel.GetOutlineColor();
    }

    // A count of 0 returns null, but the loop below then does not run. For counts 1 to 5, the
    // table must have at least that many entries.
    Vector2[] chibiCharaPosition = GetChibiCharaPosition(sAssignedChibiCharaNum);
    for (int i = 0; i < sAssignedChibiCharaNum; i++) {
      // Offsets are added to the frame's own local position, so characters follow the frame. For
      // example, a frame at (200,0) and an offset of (-40,10) place a character at (160,10) with z
      // 0.
      mbrAssignedChibiCharas[i].transform.localPosition = new Vector3(
        chibiCharaPosition[i].x + this.transform.localPosition.x,
        chibiCharaPosition[i].y + this.transform.localPosition.y);
    }

    // 1人配置時、配置キャラが最終倍率でUPすることを通知
    // 2人配置時、配置キャラが関係値UPすることを通知
    if (sAssignedChibiCharaNum == 1) {
      // The badge shows the trust label plus this idol's next trust gain only when the idol is the
      // selected one.
      HpWorkPartIdolModel mbrAssignedIdolModel = mbrAssignedChibiCharas[0].GetIdolModel();
      if (mbrAssignedIdolModel.GetIsSelected()) {
        textUpped.text = HpLocalizeManager.GetMessage("common/trust").message + "+" + mbrAssignedIdolModel.GetAcquireTrustExpNext();

        textUpped.gameObject.SetActive(true);
        imageUppedBG.gameObject.SetActive(true);
      }
      else  {
        textUpped.gameObject.SetActive(false);
        imageUppedBG.gameObject.SetActive(false);
      }
    } else if (sAssignedChibiCharaNum == 2) {
      HpWorkPartIdolModel mbrAssignedIdolModel0 = mbrAssignedChibiCharas[0].GetIdolModel();
      HpWorkPartIdolModel mbrAssignedIdolModel1 = mbrAssignedChibiCharas[1].GetIdolModel();
      // The kizuna model is looked up for the pair, and the badge appears if either idol is
      // selected.
      HpWorkPartKizunaModel pWorkPartKizunaModel = HpScreenWorkGroup.I.GetKizunaModels().Get(mbrAssignedIdolModel0, mbrAssignedIdolModel1);

      if (mbrAssignedIdolModel0.GetIsSelected() || mbrAssignedIdolModel1.GetIsSelected()) {
        textUpped.text = HpLocalizeManager.GetMessage("common/kizuna").message + "+" + pWorkPartKizunaModel.GetAcquireKizunaExpNext();

        textUpped.gameObject.SetActive(true);
        imageUppedBG.gameObject.SetActive(true);
      }
      else {
        textUpped.gameObject.SetActive(false);
        imageUppedBG.gameObject.SetActive(false);
      }
    }
    else {
      textUpped.gameObject.SetActive(false);
      imageUppedBG.gameObject.SetActive(false);
    }

    // 最大配置時、画面左右側のアイドルの背景が隠れないよう
    if (mbrAssignedChibiCharas.Count == 5) {
      // With five characters, slots 0, 2 and 4 go to layerNear (3 by default) and slots 1 and 3 go
      // to layerFar (1 by default), alternating front and back.
      mbrAssignedChibiCharas[0].SetCanvasOrderLayer(layerNear);
      mbrAssignedChibiCharas[1].SetCanvasOrderLayer(layerFar);
      mbrAssignedChibiCharas[2].SetCanvasOrderLayer(layerNear);
      mbrAssignedChibiCharas[3].SetCanvasOrderLayer(layerFar);
      mbrAssignedChibiCharas[4].SetCanvasOrderLayer(layerNear);
    }
    else {
      for (int i = 0; i < sAssignedChibiCharaNum; i++) {
        mbrAssignedChibiCharas[i].SetCanvasOrderLayer(layerFar);
      }
    }
  }

  public void Assign(HpChibiCharaWorking pChibiChara)
  {
    // Duplicates are ignored, so a character holds only one slot.
    if(!mbrAssignedChibiCharas.Contains(pChibiChara)) {
      mbrAssignedChibiCharas.Add(pChibiChara);
    }
  }

  public void Reset()
  {
    mbrAssignedChibiCharas.Clear();
  }

  private Vector2[] GetChibiCharaPosition(int sNum)
  {
    if(sNum == 1) {
      return chibiCharaPositions1;
    }
    else if (sNum == 2) {
      return chibiCharaPositions2;
    }
    else if (sNum == 3) {
      return chibiCharaPositions3;
    }
    else if (sNum == 4) {
      return chibiCharaPositions4;
    }
    else if (sNum == 5) {
      return chibiCharaPositions5;
    }

    // Any count outside 1 to 5 has no table.
    return null;
  }
}
