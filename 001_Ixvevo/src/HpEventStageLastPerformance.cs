/*
 * Fills the last-performance animation view before it plays. Init loads the performing card's
 * standing sprite asynchronously into both character images. It also writes the performance name,
 * writes the score into three text layers and sets the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class HpEventStageLastPerformance : HpAnimSkipController
{
	public	Image	backCharacter;
	public	Image	performanceCharacter;
	public	Text	performanceName;
	public	TextMeshProUGUI	appealNumber;
	public	TextMeshProUGUI	appealNumberShadow;
	public	TextMeshProUGUI	appealNumberBlur;
	public	Image	bgImage;

	public void Init(HpResponseEventStageScore pPerformanceScore, string pPerformanceName,Sprite pBackGround)
	{
		ErrorCheck();
		
		HpUserCard				userCard		= HpUserData.FindUserCardByID((ulong)pPerformanceScore.userCardId);			
		HpMasterCardCostume			masterCardCostume	= HpDef.GetCardCostumeFromUserCard( userCard );

		// The sprite arrives in a callback, possibly after Init returns. The null checks let a
		// prefab omit either character image.
		masterCardCostume.GetSpriteStanding(pSprite =>
		{
			if ( backCharacter != null )
			{
				backCharacter.sprite = pSprite;
				backCharacter.SetNativeSize();
			}
			if ( performanceCharacter != null )
			{
				performanceCharacter.sprite = pSprite;
				performanceCharacter.SetNativeSize();
			}
		});
		performanceName.text = pPerformanceName;

		// The same score text goes into the main, shadow and blur layers so they stay identical.
		int score = pPerformanceScore.GetPerformanceScore();
		appealNumber.text = score.ToString();
		appealNumberShadow.text = score.ToString();
		appealNumberBlur.text = score.ToString();
		
		bgImage.sprite = pBackGround;
		bgImage.SetNativeSize();
	}
	
	
	private void ErrorCheck()
	{

	}
}
