/*
 * Runs the tutorial explanation screen and chooses its behaviour from the tutorial state. During
 * loading, it swaps in a lesson or live background for IN_PRODUCE and LIVE_TEST and ends loading
 * once the sprite is shown; in any other state it ends loading at once. On Start, IDOL_SELECT
 * hands control to the gacha tutorial, and IN_PRODUCE shows an explanation and then moves to live
 * practice. LIVE_TEST shows the closing explanation, saves the IDOL_STORY state, and opens a
 * special lesson with the first scouted idol's card. Each of these branches also starts its own
 * BGM.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenTutorialExplanation : MonoBehaviour
{

    /// <summary>
    /// ライブ練習のレッスンで中断して遷移するタイミングの説明ID.
    /// </summary>
    private const int c_EXPLANATION_LIVE_PRACTICE_ID = 16;

    /// <summary>
    /// ライブ終了後の最後の説明ID.
    /// </summary>
    private const int c_EXPLANATION_LIVE_END_ID = 25;

    /// <summary>
    /// レッスンシーンの背景画像.
    /// </summary>
    private const string c_LESSON_BACKGROUND_PATH = "SPLesson/BG_normal.png";

    /// <summary>
    /// ライブシーンの背景画像.
    /// </summary>
    private const string c_LIVE_BACKGROUND_PATH = "images/song/bg_live_017_beyond_the_dream.png";



    /// <summary>
    /// ガシャのチュートリアルを管理するスクリプト.
    /// </summary>
    public HpScreenGashaTutorial gashaTutorial;



    #region UNITY_MONO_FUNC
    //================================
    // ◆UNITY_MONO_FUNC.
    //================================
    private void Awake()
    {
        // CbOnLoading ends the loading on every path, either directly or after the background
        // sprite arrives.
        HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading, true);
    }

    // Use this for initialization
    void Start()
    {
        ErrorCheckPublicObject();

        HpTutorialManager.eTUTORIAL screenType = HpTutorialManager.I.GetTutorialState();

        // Any other state does nothing here: no tutorial step runs and no BGM starts.
        if (screenType == HpTutorialManager.eTUTORIAL.IDOL_SELECT)
        {
            //チュートリアルガシャ処理
            gashaTutorial.TutorialCheck();
            //BGM再生
            HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM,
                                                this.gameObject.name,
                                                HpAcbManager.eBGM_CUE_ID.BGM0026_GASHA_DRAW);

        }
        else if (screenType == HpTutorialManager.eTUTORIAL.IN_PRODUCE)
        {
            // BBJを終えて、ライブ練習シーンに直接遷移 → 説明表示 → ライブ練習画面へ.

            HpTutorialManager.I.ShowTutorialExplanation(c_EXPLANATION_LIVE_PRACTICE_ID, () =>
            {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PRACTICE_LIVE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });

            //BGM再生
            HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
                                                this.gameObject.name,
                                                HpAcbManager.eBGM_CUE_ID.BGM0024_JOBEND);
        }
        else if(screenType == HpTutorialManager.eTUTORIAL.LIVE_TEST)
        {
            // レッスン → ライブ終了 → 遷移エフェクト → 結果発表 → 説明表示 → アイドルストーリー選択

            HpTutorialManager.I.ShowTutorialExplanation(c_EXPLANATION_LIVE_END_ID, () =>
            {
                // The screen change happens only inside the save callback, so the IDOL_STORY state
                // is stored before the special lesson opens.
                HpTutorialManager.I.PutTutorialState(HpTutorialManager.eTUTORIAL.IDOL_STORY, () =>
                {
                    int cardId = HpTutorialManager.GetFirstScoutIdolCardId();

                    // First throws InvalidOperationException when no user card has the first
                    // scouted idol's card ID.
                    HpUserCard card = HpUserData.GetUserCards().cards.First(_ => _.cardId == cardId);

                    HpScreenSpecialLesson.SetInputParam(card);

                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SPECIAL_LESSON, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                });

            });

            HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
                                                this.gameObject.name,
                                                HpAcbManager.eBGM_CUE_ID.BGM0018_JOBRESULT);
        }
    }

    /// <summary>
    /// ローディングの処理に割り込み、背景画像の変更を行う.
    /// </summary>
    private void CbOnLoading()
    {
        // This reads the same state as Start, so IN_PRODUCE, for example, gets the lesson
        // background and is then followed by the live practice explanation.
        HpTutorialManager.eTUTORIAL type = HpTutorialManager.I.GetTutorialState();

        if(type == HpTutorialManager.eTUTORIAL.IN_PRODUCE)
        {
            // ライブ練習シーンに直接遷移する場合
            SetBackground(c_LESSON_BACKGROUND_PATH);
        }
        else if(type == HpTutorialManager.eTUTORIAL.LIVE_TEST)
        {
            // レッスンを終えてライブを終えたあと直接遷移する場合
            SetBackground(c_LIVE_BACKGROUND_PATH);
        }
        else
        {
            // 特に何もしない
            HpLoadingManager.EndLoading();
        }


    }

    private void SetBackground(string imagePath)
    {
        List<string> sprites = new List<string>();
        sprites.Add(imagePath);

        HpSpriteManager.RequestSprites(sprites, (list) =>
        {
            // EndLoading runs only after the sprite has arrived, so the loading screen stays up
            // over the background swap.
            HpCommonBgManager.I.ShowImageBackground(list[0]);

            HpLoadingManager.EndLoading();
        }, gameObject.name);
    }


    #endregion
    #region 関数
    //================================
    // ◆関数.
    //================================

    /// <summary>
    /// このオブジェクト環境に対してのエラーチェック.
    /// </summary>
    private void ErrorCheckPublicObject()
    {
    }


    #endregion
}
