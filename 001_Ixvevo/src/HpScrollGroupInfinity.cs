/// <summary>
/// 無限スクロールのグループ
/// -- One batch of items that HpScrollInfinity adds at the end of its list: the items show the
/// entries from the batch's first index on, in those entries' slots, so the batches line up one
/// after another. Items find it as their parent.
/// </summary>
public class HpScrollGroupInfinity : HpScrollGroupFast
{
}
