/*
 * Live-setting dialog parameters used on the marathon event live top, holding the marathon and
 * live-level ids passed in. After a rhythm trim, a test live or a practice live, each override
 * hands those ids back to HpScreenMarathonEventLiveTop together with a start callback. The live
 * top then reloads the same event and reopens a dialog once it starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZaldeTixSettingParamAtMarathonEventLiveTop : HpDialogLiveSettingParamStandard
{
    const HpDef.eSCREENPATHTYPE c_BASE_SCREEN_PATH = HpDef.eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP;     //設定画面を表示するスクリーン

    int mbrMarathonId;
    int mbrLiveLevelId;

    public ZaldeTixSettingParamAtMarathonEventLiveTop(int marathonId,int liveLevelId)
    {
        mbrMarathonId = marathonId;
        mbrLiveLevelId = liveLevelId;
    }

    /// <summary>
    /// リズムトリムリクエスト(リズムトリムキャンセル処理もここに記述する）
    /// </summary>
    public override void cbOnReqRhythmTrim()
    {
        //リズムトリム設定をローカルに保存
        base.cbOnReqRhythmTrim();
        //リズムトリム初期表示時のコールバック設定
        HpScreenMarathonEventLiveTop.SetMarathonId(mbrMarathonId, mbrLiveLevelId);
        // The live top runs ReqSetTimingDialog once, when it next starts.
        HpScreenMarathonEventLiveTop.SetCallbackOnStart(ReqSetTimingDialog);
        //リズムトリム画面初期化（リズムトリム中のイベント通知）
        HpScreenRhythmTrim.SetPrevScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP);
    }

    /*
     　　ロケ確認リクエスト
    */
    protected override void cbOnReqTestLive(HpLocalDataLiveSetting liveSetting)
    {
        base.cbOnReqTestLive(liveSetting);
        // 「ロケ確認」へ遷移
        HpScreenTrimCheckLive.SetInputParam(liveSetting, delegate()
            {
                // ロケ確認の終了時コールバックを「ライブする曲変更ダイアログ」を呼ぶコールバックに設定する。
                HpScreenMarathonEventLiveTop.SetMarathonId(mbrMarathonId, mbrLiveLevelId);
                HpScreenMarathonEventLiveTop.SetCallbackOnStart(ReqSetTimingDialog);
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
    }

    /// <summary>
    /// 練習ライブ終了
    /// </summary>
    protected override void cbOnPracticeLiveEnd()
    {
        HpScreenMarathonEventLiveTop.SetMarathonId(mbrMarathonId, mbrLiveLevelId);
        // Here the callback reopens the live-option dialog instead of the timing dialog.
        HpScreenMarathonEventLiveTop.SetCallbackOnStart(delegate ()
        {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIVE_OPTION);
        });
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
