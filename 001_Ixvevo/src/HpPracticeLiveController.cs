/*
 * Runs a practice rhythm session split into demo segments, each with a start and end time in
 * seconds. Update compares the rhythm model's current sample with those times multiplied by the
 * sample rate. Past a segment's start it pauses play and opens a paged guide dialog holding the
 * segment's prefab. Past the lesson-clear time it shows the lesson-clear notice once. Past the end
 * it opens the retry dialog. Button callbacks page the guide, skip it and resume, replay the
 * segment by resetting its flags and seeking back, or move the segment index forward and seek past
 * the old segment's end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// One guide page: text for the dialog and an optional animation name; an empty name plays nothing,
/// because _SetupDemoGuide checks the length.
/// </summary>
[System.Serializable]
public class HpPracticeLiveDemoGuide
{
    public string pDemoGuideText;   // 表示ガイドテキスト
    public string pDemoAnimName;    // 再生するアニメーション名
}

/// <summary>
/// The inspector sets the times, prefab and pages; the hidden fields hold runtime progress, which
/// Reset clears when the segment is retried.
/// </summary>
[System.Serializable]
public class HpPracticeLiveDemoData
{
    public float fDemoInTime;                           // Demoが始まる時間（秒）
    public float fDemoOutTime;                          // Demoが終わる時間（秒）
    /// <summary>
    /// Example: fDemoOutTime 30 with the default 2.0 shows lesson clear once the playhead passes 28
    /// seconds.
    /// </summary>
    public float fLessonClearShowTimeDiff = 2.0f;       // Demoが終わる何秒前にLessonClear表示するか決める変数
    public GameObject pDemoPrefab;                      // 動作確認用のオブジェクトのプレハブ
    public List<HpPracticeLiveDemoGuide> pDemoGuideList;    // 終了時に表示されるテキスト
    /// <summary>
    /// Current page in pDemoGuideList; OnDemoNextPushedCB moving it to Count is what closes the
    /// guide.
    /// </summary>
    [HideInInspector] public int sGuideStringIndex;                // テキスト取得用
    /// <summary>
    /// Once true, Update will not reopen the dialog for this segment, even though the playhead
    /// stays past fDemoInTime.
    /// </summary>
    [HideInInspector] public bool bGuideDialogClosed;              // Demoガイドが終了したかどうか
    [HideInInspector] public bool bLessonClearShown;               // LessonClear表示したかどうか

    /// <summary>
    /// Makes the segment replay from scratch: page 0, guide dialog and lesson clear eligible again.
    /// Only the retry path calls it.
    /// </summary>
    public void Reset()
    {
        sGuideStringIndex = 0;
        bGuideDialogClosed = false;
        bLessonClearShown = false;
    }

    public float GetLessonClearShowTime()   { return fDemoOutTime - fLessonClearShowTimeDiff; }
}

public class HpPracticeLiveController : MonoBehaviour
{
    // Demo用
    public GameObject pDemoDialog;                          // Demo用ダイアログ
    public GameObject pDemoDialogPrevButton;                // Demo用ガイドダイアログの戻るボタン
    public GameObject pRetryDialog;                         // リトライ用ダイアログ
    public Transform pDemoPrefabSetNode;                    // プレファブセット用オブジェクト

    public Text pDemoTextGuide;                             // Demo用テキストガイド
    public Text pDemoTextGuideNum;                          // Demo用テキストガイドページ数表示

    public List<HpPracticeLiveDemoData> pDemoDataList;

    public Text pRetryDialogText;                           // リトライ用テキスト
    public string pFinalTextString;                         // DemoDataListの最大値で表示するテキスト

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; IsDialogOpen reads it and returns false while no
    /// instance exists.
    /// </summary>
    public static HpPracticeLiveController I = null;

    /// <summary>
    /// Starts at 0 and only grows in OnGoNextPushedCB; once it equals the list count,
    /// _GetNowGuideData returns null and Update skips all segment checks.
    /// </summary>
    private int m_sDemoDataListIndex;                       // DemoDataListのインデックス
    /// <summary>
    /// Card IDs handed to OrRhythmView.I.Reset on retry and on advancing; filled only when leaving
    /// the third segment (index 2), so it is empty before then.
    /// </summary>
    private List<int> m_pPrevSelectedCardIdList;            // 選抜カードのIDリスト

    public void Awake()
    {
        I = this;
        m_pPrevSelectedCardIdList = new List<int>();
    }

    public void OnDestroy()
    {
        I = null;
    }

    void Start()
    {
        _ErrorCheck();
        _Reset();
    }

    void Update()
    {
        OmniRhythmModel pRhythmView = OmniRhythmManager.I.pTheModel;
        HpPracticeLiveDemoData pData = _GetNowGuideData();

        if (null != pData)
        {
            // Opens only if this segment's guide was not already closed, the dialog is hidden and
            // the playhead passed the start; if s_sSampleRate were 48000, fDemoInTime 10 gives a
            // threshold of 480000 samples.
            if (false == pData.bGuideDialogClosed
            && false == pDemoDialog.activeSelf
            &&  (pData.fDemoInTime * OrDef.s_sSampleRate) < pRhythmView.lNowSample)
            {// ダイアログ表示開始
                pDemoDialog.SetActive(true);

                // プレファブにデータをセット
                _SetupDeckCard();

                // Reparenting places the prefab inside the dialog's node; DemoSkip moves it back
                // under this controller and hides it.
                pData.pDemoPrefab.transform.SetParent(pDemoPrefabSetNode);
                pData.pDemoPrefab.SetActive(true);

                // ガイドページを初期化
                _SetupDemoGuide();

                // 演奏を止める
                OrRhythmView.I.Pause_100ProPractice();

                // Animation再生時にポーズ中だと止まるので、無理やりポーズを解除する
                Time.timeScale = 1.0f;
            }

            // Independent of the dialogs; the flag limits ShowLessonClear to one call per run of
            // the segment.
            if (false == pData.bLessonClearShown
            && (pData.GetLessonClearShowTime() * OrDef.s_sSampleRate) < pRhythmView.lNowSample)
            {// LessonClear表示
                pData.bLessonClearShown = true;
                OrRhythmView.ShowLessonClear();
            }

            // Only the dialog's own visibility guards this, so it stays shut only after the
            // playhead moves back before fDemoOutTime or the index moves to the next segment.
            if (pRetryDialog.activeSelf == false
            && pData.fDemoOutTime * OrDef.s_sSampleRate < pRhythmView.lNowSample)
            {// リトライダイアログ表示
                _ShowRetryDialog();
            }
        }

        // エスケープでスキップかリトライを呼ぶ
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The two checks are separate, so if both dialogs were active one key press would
            // trigger skip and retry together.
            if (pDemoDialog.gameObject.activeSelf == true)
            {// DemoGuideダイアログ
                OnDemoSkipPushedCB();
            }

            if (pRetryDialog.gameObject.activeSelf == true)
            {// リトライダイアログ
                OnRetryPushedCB();
            }
        }
    }

    /**
     *  エラーチェック
     */
    private void _ErrorCheck()
    {
    }

    /** 名前で探す */
    private Transform FindByName(Transform pTrfm, string pName)
    {
        // Looks only at direct children, not deeper descendants, and returns the first match in
        // child order; a null parent or no match gives null.
        if (null != pTrfm)
        {
            //search all children.
            int psChildCount = pTrfm.childCount;
            for (int sChildIndex = 0; sChildIndex < psChildCount; ++sChildIndex)
            {
                Transform pChild = pTrfm.GetChild(sChildIndex);

                // 指定した名前のゲームオブジェクトを見つけたら、、
                if (pName == pChild.name)
                {
                    // 探索完了
                    return pChild;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Fills one card slot: card art from the param, plus frame and rarity sprites picked by index
    /// from OrRhythmView's lists. Expects root/card_dummy, root/pt_frame and root/pt_rarity under
    /// pTrfm.
    /// </summary>
    private void _SetCardImage(OmniRhythmCardParam pParam, Transform pTrfm)
    {
        Transform pRoot = FindByName(pTrfm, "root");
        Transform pCardDummy = FindByName(pRoot, "card_dummy");
        Transform pFrame = FindByName(pRoot, "pt_frame");
        Transform pRarity = FindByName(pRoot, "pt_rarity");

        Image pCardImage = pCardDummy.GetComponent<Image>();
        Image pFrameImage = pFrame.GetComponent<Image>();
        Image pRarityImage = pRarity.GetComponent<Image>();

        pCardImage.sprite = pParam.pCardSpriteLarge;
        pFrameImage.sprite = OrRhythmView.I.pElementFrameList[pParam.sFrameImageIndex];
        pRarityImage.sprite = OrRhythmView.I.pRarityIconList[pParam.sRarityImageIndex];
    }

    /// <summary>
    /// Scans every segment, not just the current one, and in each prefab with that exact name maps
    /// the first five entries of the model's card list to slots 01 to 05 in order, so the list
    /// needs at least five entries.
    /// </summary>
    private void _SetupDeckCard()
    {
        List<OmniRhythmCardParam> pCardParamList = OmniRhythmManager.I.pTheModel.pCardParamList;

        pDemoDataList.ForEach(e =>
        {
            if (e.pDemoPrefab.name == "tutorial_in_demo_card_select")
            {
                Transform pRoot = FindByName(e.pDemoPrefab.transform, "root");
                Transform pCard1 = FindByName(pRoot, "pf_card_tuto_01");
                Transform pCard2 = FindByName(pRoot, "pf_card_tuto_02");
                Transform pCard3 = FindByName(pRoot, "pf_card_tuto_03");
                Transform pCard4 = FindByName(pRoot, "pf_card_tuto_04");
                Transform pCard5 = FindByName(pRoot, "pf_card_tuto_05");
                
                _SetCardImage(pCardParamList[0], pCard1);
                _SetCardImage(pCardParamList[1], pCard2);
                _SetCardImage(pCardParamList[2], pCard3);
                _SetCardImage(pCardParamList[3], pCard4);
                _SetCardImage(pCardParamList[4], pCard5);
            }
        });
    }

    /**
     *  初期化
     */
    private void _Reset()
    {
        // Only the retry dialog is hidden here; the guide dialog keeps whatever state the scene
        // gives it.
        pRetryDialog.SetActive(false);
    }

    /**
     *  現在使用しているDemoGuideDataを取得する
     */
    private HpPracticeLiveDemoData _GetNowGuideData()
    {
        // With three segments, index 2 returns the last one and index 3 returns null.
        if (m_sDemoDataListIndex < pDemoDataList.Count)
        {
            return pDemoDataList[m_sDemoDataListIndex];
        }

        return null;
    }

    /**
     *  DemoGuidesゲームオブジェクトを初期化
     */
    private void _SetupDemoGuide()
    {
        // スコアをリセットする
        OmniRhythmManager.I.pTheModel.ResetScore();

        // ガイドを表示
        HpPracticeLiveDemoData pData = _GetNowGuideData();
        // Redraws the current page: resets the score, plays the page's animation on the prefab's
        // Animation component, toggles Prev, writes the counter and text. Runs on open and on
        // every page change.
        string sAnimName = pData.pDemoGuideList[pData.sGuideStringIndex].pDemoAnimName;
        if (0 < sAnimName.Length)
        {
            pData.pDemoPrefab.GetComponent<Animation>().Play(sAnimName);
        }

        int sPage = pData.sGuideStringIndex;
        // Example: index 1 of 3 pages shows "2/3" with Prev visible; index 0 hides Prev.
        int sPageMax = pData.pDemoGuideList.Count;

        // ボタンの表示、非表示
        pDemoDialogPrevButton.SetActive((0 == sPage) ? false : true);

        // ページ数表示
        string sPageNumStr = (sPage+1).ToString() + "/" + sPageMax.ToString();
        pDemoTextGuideNum.text = sPageNumStr;

        // 文字列を取得
        string sStr = pData.pDemoGuideList[pData.sGuideStringIndex].pDemoGuideText;

        // テキスト中の<br>をすべて改行に置換する
        Regex obj = new Regex(@"<br[ ]*[/]*>", RegexOptions.IgnoreCase);
        // Matches are found in the original string and each Replace swaps every copy of that tag,
        // so "a<br>b<BR />c" becomes three lines.
        for (Match match = obj.Match(sStr); match.Success; match = match.NextMatch())
        {
            sStr = sStr.Replace(match.Value, System.Environment.NewLine);
        }
           
        pDemoTextGuide.text = sStr;
    }

    /**
     *  リトライダイアログ表示
     */
    private void _ShowRetryDialog()
    {
        // 最後のステージの場合はリトライとは表示しない
        if (pDemoDataList.Count-1 == m_sDemoDataListIndex)
        {
            // Only the last segment changes the text; other segments leave it as it already is.
            pRetryDialogText.text = pFinalTextString;
        }

        pRetryDialog.SetActive(true);

        // 演奏を止める
        OrRhythmView.I.Pause_100ProPractice();
    }

    /**
     *  戻るボタンが押されたとき
     */
    public void OnDemoPrevPushedCB()
    {
        // 効果音
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);

        // ページを更新
        HpPracticeLiveDemoData pData = _GetNowGuideData();
        // Clamping at 0 means Prev on the first page just redraws page 0.
        int sPage = pData.sGuideStringIndex;
        sPage--;
        if (sPage < 0) sPage = 0;
        pData.sGuideStringIndex = sPage;

        // ダイアログを更新
        _SetupDemoGuide();
    }

    /**
     *  次へボタンが押されたとき
     */
    public void OnDemoNextPushedCB()
    {
        // 効果音
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);

        // ページを更新
        HpPracticeLiveDemoData pData = _GetNowGuideData();
        // With 3 pages, index 2 becomes 3 here, which closes the guide through DemoSkip(false);
        // the sound already played above, so no second sound.
        pData.sGuideStringIndex++;
        if (pData.pDemoGuideList.Count <= pData.sGuideStringIndex)
        {// スキップ
            DemoSkip(false);
        }
        else
        {// ガイド表示更新
            _SetupDemoGuide();
        }
    }

    /**
     *  スキップボタンが押されたとき
     */
    public void OnDemoSkipPushedCB()
    {
        // The skip button plays the sound; the implicit skip from Next passes false instead.
        DemoSkip(true);
    }

    /**
     *  スキップ処理
     */
    public void DemoSkip(bool bCallSE)
    {
        if (bCallSE)
        {
            // 効果音
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
        }

        HpPracticeLiveDemoData pData = _GetNowGuideData();

        // プレファブのオブジェクトを非表示にする
        pData.pDemoPrefab.transform.SetParent(this.transform);
        // Hidden under this controller until the next segment's guide reparents it again.
        pData.pDemoPrefab.SetActive(false);

        // dialogを見えなくして
        // ダイアログが閉じていることを記録する
        pData.bGuideDialogClosed = true;
        // The flag stops Update from reopening the dialog on the next frame, since the playhead is
        // still past fDemoInTime.
        pDemoDialog.SetActive(false);

        // デモを再開してあげる
        OrRhythmView.I.Resume_100ProPractice(-1.0f);
    }

    /**
     *  リトライボタンが押されたとき
     */
    public void OnRetryPushedCB()
    {
        // 効果音
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);

        // Replays the segment: clears its flags, resets the game with the remembered card IDs and
        // resumes 0.3 s before the start, e.g. 19.7 for fDemoInTime 20, so Update crosses the
        // start threshold again and reopens the guide.
        HpPracticeLiveDemoData pData = _GetNowGuideData();

        // ガイドを表示中にしておく
        pData.Reset();

        // リトライダイアログを閉じる
        pRetryDialog.SetActive(false);

        // ゲームをリセット
        OrRhythmView.I.Reset(m_pPrevSelectedCardIdList);

        // デモを再開
        OrRhythmView.I.Resume_100ProPractice(pData.fDemoInTime - 0.3f);
    }

    /**
     *  進むボタンが押されたとき
     */
    public void OnGoNextPushedCB()
    {
        // 効果音
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_004);

        // The resume time comes from the current segment before the index increments; e.g.
        // fDemoOutTime 45 resumes at 45.1, just past the old segment's retry threshold.
        HpPracticeLiveDemoData pData = _GetNowGuideData();

        // 最後の選抜カードを記録しておく
        if (m_sDemoDataListIndex == 2)
        {
            // 3番目のデモの場合はリストをセットする
            m_pPrevSelectedCardIdList.Clear();

            // The list was cleared first, so a null result leaves it empty rather than holding
            // older IDs.
            List<int> pCopy = OrRhythmView.I.pSelectCard.GetPrevSelectedCardIdList();
            if (null != pCopy)
            {
                m_pPrevSelectedCardIdList.AddRange(pCopy);
            }
        }

        // 再開する時間
        float fGotoTime = pData.fDemoOutTime + 0.1f;

        // 次へ
        m_sDemoDataListIndex++;

        // リトライダイアログを閉じる
        pRetryDialog.SetActive(false);

        // スコアをリセットしてゲームを再開
        OmniRhythmManager.I.pTheModel.ResetScore();
        // Passing the remembered IDs keeps the card selection from the third segment for every
        // later segment.
        OrRhythmView.I.Reset(m_pPrevSelectedCardIdList);

        // デモを再開
        OrRhythmView.I.Resume_100ProPractice(fGotoTime);
    }

    /**
     *  DemoGuideかRetryダイアログがオープンしていないかどうか調べる。
     *  ダイアログがオープンしていないならSkipできる.
     */
    static public bool IsDialogOpen()
    {
        // Returns true if either dialog is active, and false when no instance exists.
        if (null != I)
        {
            return (I.pDemoDialog.activeSelf || I.pRetryDialog.activeSelf);
        }
        else
        {
            return false;
        }
    }
}
