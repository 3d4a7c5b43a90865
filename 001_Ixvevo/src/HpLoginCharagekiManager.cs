using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class HpLoginCharagekiManager
{

    //=========================================================
    //                          メンバ変数
    //=========================================================

    HpResponseLoginDramaEvents mbrResponse;             // ログインドラマ情報
    /// <summary>
    /// Index of the next drama to play. IsEndLoginCharageki reports true once it reaches the count
    /// of dramaIds; for example, two IDs finish after two plays.
    /// </summary>
    int mbrCharagekiIndex = 0;                          // 再生するチャラ劇のindex


    //=========================================================
    //                      system method
    //=========================================================

    // コンストラクタ
    public HpLoginCharagekiManager(HpResponseLoginDramaEvents pRes)
    {
        I = this;
        mbrResponse = pRes;
        mbrCharagekiIndex = 0;
    }

    public static HpLoginCharagekiManager I = null;

    /// <summary>
    /// 破棄
    /// </summary>
    public void Destory()
    {
        I = null;
        mbrResponse = null;
        mbrCharagekiIndex = 0;
    }

    /// <summary>
    /// チャラ劇再生
    /// </summary>
    public void PlaySpecialCharageki()
    {
        HpWait.WaitSeconds(0.3f, () => 
        {
            // アイドル誕生日演出
            HpCharagekiInputParam charagekiInput = new HpCharagekiInputParam();
            charagekiInput.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
            charagekiInput.dramaId = mbrResponse.dramaIds[mbrCharagekiIndex];
            charagekiInput.nextScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
            charagekiInput.fromScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
            charagekiInput.hasVoice = true;
            HpScreenCharageki.SetInputParam(charagekiInput);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI);

            // The index advances inside the delayed callback, so during the 0.3 second wait
            // IsEndLoginCharageki still sees the old index.
            mbrCharagekiIndex++;
        });
    }


    /// <summary>
    /// 終了しているか
    /// </summary>
    /// <returns></returns>
    public bool IsEndLoginCharageki()
    {
        return mbrCharagekiIndex >= mbrResponse.dramaIds.Count;
    }
}
