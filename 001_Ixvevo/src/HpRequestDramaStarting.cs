// Drama開始リクエスト.
public class HpRequestDramaStarting
{
	// DramaID.
	public int drama_id = 1;
}
