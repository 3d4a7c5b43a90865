/*
 * A UI Text that inserts its own line breaks when given single-line text, so that lines break
 * between words formed by Japanese line-break rules. Setting text runs FormatText, which splits
 * the string with GetWordList, measures each word with GetTextWidth and starts a new line before
 * any word that would push the running width past the rect width. Text already containing
 * Environment.NewLine is stored unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpJpnPhenationText : Text
{
    private RectTransform mbrRectTransform = null;
    private TextGenerator mbrFormatTextWidth = null;

    //行頭禁則文字
    private static readonly char[] s_FRONT_JPN_PHENATION = (",)]｝、〕〉》」』】〙〗〟’”｠»" +
                                                           "ゝゞーァィゥェォッャュョヮヵヶ" +
                                                           "ぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲ" +
                                                           "ㇳㇴㇵㇶㇷㇸㇹㇷ゚ㇺㇻㇼㇽㇾㇿ々〻" +
                                                           "‐゠–〜～?!‼⁇⁈⁉？！" +
                                                           "・:;/。.×").ToCharArray();

    //行末禁則文字
    private static readonly char[] s_BACK_JPN_PHENATION = "([｛〔〈《「『【〘〖〝‘“｟«".ToCharArray();

    //英数字記号
    private static readonly char[] s_LATIN_JPN_PHENATION = ("abcdefghijklmnopqrstuvwxyz" +
                                                            "ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
                                                            "0123456789").ToCharArray();

    private static readonly char s_EMPTY_CHAR = '\0';

    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            if (value != null && value.IndexOf(System.Environment.NewLine) == -1)
            {
                value = FormatText( value );
            }
            base.text = value;
        }
    }

    /// <summary>
    /// Wrapping is also turned on, so a single word wider than the frame still wraps.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        //横方向を溢れさせない
        horizontalOverflow = HorizontalWrapMode.Wrap;
    }

    //引数の文字列を整形する
    private string FormatText(string pStr)
    {
        //NOTE:基本、単語で改行されるようにし、
        //単語の幅が枠からはみ出る場合は単語の先頭部分で改行させる

        if (string.IsNullOrEmpty(pStr))
        {
            return string.Empty;
        }

        if (mbrRectTransform == null)
        {
            mbrRectTransform = GetComponent<RectTransform>();
        }

        //文字表示の枠幅
        float textFrameWidth = mbrRectTransform.rect.width;

        //単語リストを作成
        List<string> wordList = GetWordList(pStr);

        float fWordTotalWidth = 0;
        string formatText = string.Empty;

        for (int nIndex = 0; nIndex < wordList.Count; ++nIndex)
        {
            // With frame width 100 and word widths 40, 50 and 30, the total goes 40, 90, then 120,
            // so a break goes before the third word and the total restarts at 30.
            fWordTotalWidth += GetTextWidth(wordList[nIndex]);

            if (wordList[nIndex] == System.Environment.NewLine)
            {
                fWordTotalWidth = 0;
            }
            else
            {
                if (fWordTotalWidth > textFrameWidth && nIndex > 0)
                {
                    formatText += System.Environment.NewLine;
                    fWordTotalWidth = GetTextWidth(wordList[nIndex]);
                }
            }

            formatText += wordList[nIndex];
        }

        return formatText;
    }

    //テキスト幅を返す
    private float GetTextWidth(string pStr)
    {
        var settings = this.GetGenerationSettings(Vector2.zero);

        if (mbrFormatTextWidth == null)
        {
            mbrFormatTextWidth = new TextGenerator();
        }

        // Dividing by pixelsPerUnit puts the width in the same units as the rect width it is
        // compared with.
        return mbrFormatTextWidth.GetPreferredWidth(pStr, settings) / pixelsPerUnit;
    }

    //引数の文字列を単語ごとにリスト分割して返す
    private List<string> GetWordList(string pStr)
    {
        List<string> wordList = new List<string>();
        string word = string.Empty;

        for (int nIndex = 0; nIndex < pStr.Length; ++nIndex)
        {
            var next_ch = (nIndex < pStr.Length - 1) ? pStr[nIndex + 1] : s_EMPTY_CHAR;
            var curr_ch = pStr[nIndex];

            word += curr_ch;//次の文字を足す

            // A word ends when a Latin run ends, after a non-Latin character, after a run of
            // line-start characters, before a line-end character, or at the last character, unless
            // a line-start character follows. For example, abc、de becomes abc、 and de.
            if ((IsLatinJpnPhenation(curr_ch) == true && IsLatinJpnPhenation(next_ch) == false && IsFrontJpnPhenation(next_ch) == false) ||//アルファベットからの分割
                (IsLatinJpnPhenation(curr_ch) == false && IsFrontJpnPhenation(next_ch) == false) ||
                (IsFrontJpnPhenation(curr_ch) == true && IsFrontJpnPhenation(next_ch) == false) ||
                (IsBackJpnPhenation(next_ch) == true || nIndex >= pStr.Length - 1))
            {
                wordList.Add(word);
                word = string.Empty;
            }
        }

        return wordList;
    }

    //行頭禁則文字か？
    private bool IsFrontJpnPhenation(char cStr)
    {
        return System.Array.Exists<char>(s_FRONT_JPN_PHENATION, (char cItem) => { return cItem == cStr; });
    }

    //行末禁則文字か？
    private bool IsBackJpnPhenation(char cStr)
    {
        return System.Array.Exists<char>(s_BACK_JPN_PHENATION, (char cItem) => { return cItem == cStr; });
    }

    //英数字か？
    private bool IsLatinJpnPhenation(char cStr)
    {
        return System.Array.Exists<char>(s_LATIN_JPN_PHENATION, (char cItem) => { return cItem == cStr; });
    }
}
