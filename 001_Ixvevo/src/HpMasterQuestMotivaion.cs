/// <summary>
/// クエスト進め方データ管理クラス
/// </summary>
public class HpMasterQuestMotivaion : HpMasterData
{

    //--------------------------------------------------------------
    // インスタンス変数
    //--------------------------------------------------------------
    public int basePoint;                           // 上昇値
    /// <summary>
    /// The next six fields form three pairs (special feeling, good feeling and plain), each given
    /// once for a matched attribute and once for an unmatched one. They are plain ints, and this
    /// class applies no scale or default to them.
    /// </summary>
    public int onMatchedSpecialFeeling;             // 属性が一致した時の「[特別フィール]のフィーリング」による、モチベーション上昇乗算
    public int onMatchedGoodFeeling;                // 属性が一致した時の「グッドのフィーリング」による、モチベーション上昇乗算
    public int onMatchedOnly;                       // 属性が一致した時の「ノーマルアップ」による、モチベーション上昇の乗算
    public int onUnmatchedSpecialFeeling;           // 属性が不一致時の「[特別フィール]のフィーリング」による、モチベーション上昇乗算
    public int onUnmatchedGoodFeeling;              // 属性が不一致時の「グッドのフィーリング」による、モチベーション上昇乗算
    public int onUnmatchedOnly;                     // 属性が不一致時の「ノーマルアップ」による、モチベーション上昇の乗算
    /// <summary>
    /// The five party-size factors run from one member (onSolo) to five (onQuintet); nothing here
    /// decides which one applies or checks that they increase.
    /// </summary>
    public int onSolo;                              // 「ソロ」によるモチベーション上昇の乗算
    public int onDuet;                              // 「デュエット」によるモチベーション上昇の乗算
    public int onTrio;                              // 「トリオ」によるモチベーション上昇の乗算
    public int onQuartet;                           // 「カルテット」によるモチベーション上昇の乗算
    public int onQuintet;                           // 「クインテット」によるモチベーション上昇の乗算
    /// <summary>
    /// The four thresholds, from Miracle down to Good, are separate ints; this class does not
    /// require them to descend.
    /// </summary>
    public int requireForMiracle;                   // 「ミラクル」成功のために必要なモチベーション
    public int requireForPerfect;                   // 「パーフェクト」成功のために必要なモチベーション
    public int requireForGreat;                     // 「グレイト」成功のために必要なモチベーション
    public int requireForGood;                      // 「グッド」成功のために必要なモチベーション


    /// <summary>
    /// 基本情報を返却します。
    /// </summary>
    public override string ToString()
    {
        // Prints all sixteen fields in declaration order, each followed by a comma and a space.
        string sMessage = "[HpMasterQuestMotivaion] ";
        sMessage += "basePoint=" + this.basePoint + ", ";
        sMessage += "onMatchedSpecialFeeling=" + this.onMatchedSpecialFeeling + ", ";
        sMessage += "onMatchedGoodFeeling=" + this.onMatchedGoodFeeling + ", ";
        sMessage += "onMatchedOnly=" + this.onMatchedOnly + ", ";
        sMessage += "onUnmatchedSpecialFeeling=" + this.onUnmatchedSpecialFeeling + ", ";
        sMessage += "onUnmatchedGoodFeeling=" + this.onUnmatchedGoodFeeling + ", ";
        sMessage += "onUnmatchedOnly=" + this.onUnmatchedOnly + ", ";
        sMessage += "onSolo=" + this.onSolo + ", ";
        sMessage += "onDuet=" + this.onDuet + ", ";
        sMessage += "onTrio=" + this.onTrio + ", ";
        sMessage += "onQuartet=" + this.onQuartet + ", ";
        sMessage += "onQuintet=" + this.onQuintet + ", ";
        sMessage += "requireForMiracle=" + this.requireForMiracle + ", ";
        sMessage += "requireForPerfect=" + this.requireForPerfect + ", ";
        sMessage += "requireForGreat=" + this.requireForGreat + ", ";
        sMessage += "requireForGood=" + this.requireForGood + ", ";
        return(sMessage);
    }
}
