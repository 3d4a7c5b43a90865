/*
 * Plain holder of display options for an idol detail dialog: the character, flags for max status,
 * condition notices and action buttons, and whether to request details early.
 */
using UnityEngine;

public class HpIdolDetalDialogState
{
    public HpUserCharacter userCharacter;

    /// <summary>マキシマムステータス表示フラグ</summary>
    public bool isDisplayMaxStatus = false;
    /// <summary>サイコライブを開催できないアイドル、サポートアイドルフラグ</summary>
    public bool isSaikoLiveConditionVisiable = false;
    /// <summary>フェスティバルを開催できないアイドル、サポートアイドルフラグ</summary>
    public bool isMarathonSpecialVisiable = false;
    /// <summary>アクションボタン系のアクティブ性</summary>
    public bool isActionButtonVisiable = true;

    /// <summary>ダイアログをAwake時に遷移前からリクエストを走らせる=OpenDialog後の遅延を避ける</summary>
    public bool doReqDetail = true;
}
