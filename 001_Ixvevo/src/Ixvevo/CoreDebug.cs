namespace Ixvevo
{
	/// <summary>
	/// Debug switch of the story player, set from the start call.
	/// </summary>
	public static class CoreDebug
	{
		public static bool isDebugMode = false;
	}
}
