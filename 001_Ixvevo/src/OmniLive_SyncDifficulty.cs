/*
 * Shows the one difficulty object that matches the song's difficulty, a single time. Process runs
 * from Start and from every Update, waits until OmniRhythmManager exists and reports that the song
 * has started, hides every element, and activates the element whose index equals the difficulty's
 * enum value. m_bProcessed then latches, so later calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class OlSyncDiffElement
{
    public GameObject objectDifficulty;
}


/// <summary>
/// OmniRhythm Managerの状態を受けて、可視不可視を設定
/// 
/// ・LocusBoard/ObjectIntro
/// </summary>
public class OlSyncDifficulty : MonoBehaviour
{
    public List<OlSyncDiffElement> elements = new List<OlSyncDiffElement>();

    /// <summary>
    /// 処理
    /// </summary>
    public void Start()
    {
        Process();
    }


    public void Update()
    {
        Process();
    }


    /// <summary>
    /// Once set, later Start or Update calls skip all work, even if the difficulty changes.
    /// </summary>
    bool m_bProcessed = false;

    /// <summary>
    /// 処理
    /// </summary>
	private void Process()
    {
        // A disabled component does nothing, which is what AdjustForMVMode relies on.
        if (!this.enabled)
        {
        }
        else
        {
            // このオブジェクトがアクティブになった場合は、アクティブ化
            if (!m_bProcessed && OmniRhythmManager.I != null)
            {
                // 曲の準発生を待つ
                if (!OmniRhythmManager.GetStartedFlag())
                {
                    return;
                }

                OrDef.eDIFFICULTY eDIFF = OmniRhythmManager.I.pTheModel.eDifficulty;

                // いったん非表示
                for (int i = 0; i < elements.Count; i++)
                {
                    if (elements[i].objectDifficulty != null)
                    {
                        elements[i].objectDifficulty.SetActive(false);
                    }
                }

                // 表示
                int v = (int)eDIFF;
                // The difficulty's integer value is used as a list index; a value at or beyond the
                // element count leaves every object hidden.
                if (v < elements.Count)
                {
                    elements[v].objectDifficulty.SetActive(true);
                }

                m_bProcessed = true;
            }
        }
    }
}
