/*
 * Tutorial deck-edit response carrying a tutee flag, a status and a list of deck entries, with a
 * ToString for logging.
 */
using System;
using System.Collections.Generic;

/// ==========================================
/// ResponseTutorialDeckEditクラス群
/// ==========================================
/// SAPI-160 シーン移行チュートリアル対応
//SAPI-760 値やメソッド追加
[Serializable]
public class HpResponseTutorialDeckEdit
{
    public bool isTutee;
    public int status;
    public List<HpResponseDecksSub> decks = new List<HpResponseDecksSub>();

    /// <summary>
    /// The decks part comes from List's own ToString, which gives the list's type name, not each
    /// deck.
    /// </summary>
    public override string ToString()
    {
        string wk = string.Empty;
        wk += "[HpResponseTutorialDeckEdit]\n";
        wk += decks.ToString();
        wk += "isTutee : " + isTutee + ", ";
        wk += "status : " + status;

        return wk;
    }
} //SAPI-760 値やメソッド追加
