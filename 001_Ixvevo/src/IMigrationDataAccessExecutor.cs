/// <summary>
/// Reads, writes and deletes one value in the new store and in the older one, for HpMigrationDAO.
/// A read returns null when its store holds nothing; the others return whether they succeeded.
/// </summary>
public interface IMigrationDataAccessExecutor<T>
{
	T ReadByNewWay();
	T ReadByOldWay();
	bool UpdateByNewWay(T pNewValue);
	bool UpdateByOldWay(T pNewValue);
	bool DeleteByNewWay();
	bool DeleteByOldWay();
}
