/// <summary>
/// User data that adds stone, stoneFree and stonePaid counts to the inherited status-point fields.
/// </summary>
[System.Serializable]
public class HpResponseRecoveryUserData : HpResponseStatusPoints
{
	public int stone;

	public int stoneFree;

	public int stonePaid;
}
