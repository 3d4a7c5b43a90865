/// <summary>
/// 値オブジェクトの検証. T:正常 F:異常
/// </summary>
public interface IValidator
{
	bool Validate();
}
