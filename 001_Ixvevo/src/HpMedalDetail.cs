/*
 * Fills a medal detail panel from medal master data. The name is set at once and the image arrives
 * asynchronously. An acquisition-condition heading label is created when its parent is configured,
 * and the condition text is shown when its Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// メダルの説明オブジェクト
/// </summary>
/////////////////////////////////////////////////////////////////////////////////////////////
public class HpMedalDetail : MonoBehaviour
{

	//============================================================================
	// 変数
	//============================================================================

	public Text					medalName;
	public Image				medalImage;
	public HpLabel.HpLabelParameter	acquisitionCondLabelParam;
	public Text					acquisitionCondText;		//獲得条件文

	private HpMasterMedals	mbrMasterMedal;			//メダルのマスターデータ

	//============================================================================
	// 関数
	//============================================================================

	/// <summary>
	/// データのセット
	/// </summary>
	/// <param name="pMasterMedal"></param>
	public void SetData(HpMasterMedals pMasterMedal)
	{
		this.ErrorCheck();

		this.mbrMasterMedal = pMasterMedal;


		//隠しメダルかは考慮せず、「らいぶのメダルの中身」という考え方なので、名前表示固定
		this.medalName.text	= this.mbrMasterMedal.title;

		//画像表示
		this.mbrMasterMedal.GetSpriteAsync(pSprite => {
			// The sprite may arrive after this panel is destroyed; Unity's overloaded null check
			// then skips the assignment.
			if(this.medalImage != null){
				this.medalImage.sprite	= pSprite;
			}
		});


		if(this.acquisitionCondLabelParam.parent != null) {
			var acquisitionTitle = HpLocalizeManager.GetMessage("common/acquisition_condition").message;
			// A new heading label is created on each SetData call, so calling it twice on one
			// panel adds a second heading under the same parent.
			HpLabel.Create( acquisitionTitle, this.acquisitionCondLabelParam );
		}

		if(this.acquisitionCondText != null){
			this.acquisitionCondText.text = this.mbrMasterMedal.releaseConditionText;	//獲得条件の表示文字列を渡す
		}

	}

	private void ErrorCheck()
	{
	}

}
