/// <summary>
/// <para>チュートリアルアセットマスタ.</para>
/// </summary>
public class HpMasterTutorialAssets : HpMasterData {
		/// <summary>
		/// assetType codes: 0 and 1 mark the two asset-bundle kinds and 2 marks a plain asset; any
		/// other value makes all three Is methods return false.
		/// </summary>
		private const int c_INGAME_ASSET_BUNDLE_TYPE = 0;
		private const int c_OUTGAME_ASSET_BUNDLE_TYPE = 1;
		private const int c_ASSET_TYPE = 2;
	
		public int assetType;  // アセット種別
		public string path = string.Empty;  // Assetbundleパス
	
		/// <summary>
		/// 通常Asset型チュートリアルかどうか.
		/// </summary>
		public bool IsAsset() {
				// Each Is method is a single equality test on assetType, so at most one of them is
				// true for a row.
				return assetType == c_ASSET_TYPE;
		}
	
		/// <summary>
		/// 演習場アセットバンドル型チュートリアルかどうか.
		/// </summary>
		public bool IsIngameAssetBundle() {
				return assetType == c_INGAME_ASSET_BUNDLE_TYPE;
		}
	
		/// <summary>
		/// 事務所アセットバンドル型チュートリアルかどうか.
		/// </summary>
		public bool IsOutgameAssetBundle() {
				return assetType == c_OUTGAME_ASSET_BUNDLE_TYPE;
		}
		
		/// <summary>
		/// 文字列を返します.
		/// </summary>
		public override string ToString () {
				string ret = "[HpMasterTutorialAssets] ";
				ret += "assetType=" + assetType.ToString() + ",";
				ret += "path=" + path;
				return ret;
		}
}
