/*
 * Fills a memorial card detail panel. SetData stores the master data, loads an item thumbnail
 * under thumbnailParent showing the card's keyId as a memorial-card item, and writes the card's
 * title into the detail text.
 */
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// メモリアルカードの説明オブジェクト
/// </summary>
/////////////////////////////////////////////////////////////////////////////////////////////
public class HpMemorialDetail : MonoBehaviour
{
	//============================================================================
	// 変数
	//============================================================================

	public Transform			thumbnailParent;
	public Text				detail;

	private HpMasterMemorialCard	mbrMasterMemorial;			//メモリアルのマスターデータ

	//============================================================================
	// 関数
	//============================================================================

	/// <summary>
	/// データのセット
	/// </summary>
	/// <param name="pMasterMemorial"></param>
	public void SetData(HpMasterMemorialCard pMasterMemorial )
	{
		this.ErrorCheck();

		//サムネイル作成
		this.mbrMasterMemorial = pMasterMemorial;
		// Each SetData call loads a new thumbnail under the same parent; nothing here removes one
		// made by an earlier call.
		var	aThumbnail	= HpItemThumbnail.Load(this.thumbnailParent);
		aThumbnail.UpdateItem( (int)this.mbrMasterMemorial.keyId,  HpDef.eMAJOR_ITEM.MEMORIAL_CARD );

		this.detail.text	= this.mbrMasterMemorial.title;
	}

	private void ErrorCheck()
	{
	}

}
