/*
 * Carries the AssetHandle whose load failed to network error listeners.
 */
namespace Daybreak.AssetBundleSystem {
	public class AssetBundleErrorInfo{
		public AssetBundleErrorInfo(AssetHandle theHandle){
			TheHandle = theHandle;
		}

		public AssetHandle TheHandle { get; private set;}
	}
}
