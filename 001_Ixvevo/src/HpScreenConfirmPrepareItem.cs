/*
 * One page of the unit list on the preparation screen. On Start it reports its list index to
 * HpScreenConfirmPrepare, which keeps it only if it shows the current unit and then fills it with
 * that deck. Filling creates one face icon per card and adds up vocal, dance, visual and fan
 * totals. The screen reads those totals for its status texts.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpScreenConfirmPrepareItem : MonoBehaviour
{
	private const string c_LOG_HEADER										= "[HpScreenConfirmPrepareItem]";
	/// <summary>
	/// Scale applied to each medium face icon placed in the grid.
	/// </summary>
	private const float c_FACEICON_SCALE									= 0.46f;
	/* -- Serialized Field -- */
	[SerializeField]
	private HpScrollItem item												= null;
	[SerializeField]
	private Transform parentGrid											= null;
	/* -- Private Field -- */
	private int mbrVocalSum													= 0;
	private int mbrDanceSum													= 0;
	private int mbrVisualSum												= 0;
	private int mbrFanNumSum												= 0;
	private List< HpFaceIcon > mbrFaceIconList								= new List< HpFaceIcon >( );
	/* -- MonoBehaviour Event -- */
	private void Start( )
	{
		Init( );
	}
	/* -- Private Function -- */
	private void Init( )
	{
		CheckInitObjects( );
		// HpScreenConfirmPrepare.I must already be set, so the screen's Awake has to run before
		// this item's Start.
		HpScreenConfirmPrepare.I.SetItemData( item.itemIndex, this );
	}
	private void CheckInitObjects( )
	{
	}
	private void CbFaceIconClick( HpFaceIcon pFaceIcon )
	{
		HpDialogIdolDetail.SetInputParam( pFaceIcon );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL, null, true );
	}

	/// <summary>
	/// Only adds to the running sums; UpdateItemData zeroes them before calling this again.
	/// </summary>
	private void UpdateFaceIcon( HpFaceIcon pFaceIcon, HpUserCard pUserCard )
	{
		pFaceIcon.SetCardData( pUserCard );
		mbrVocalSum                                 += pFaceIcon.GetVocal( );
		mbrDanceSum                                 += pFaceIcon.GetDance( );
		mbrVisualSum                                += pFaceIcon.GetVisual( );
		// The fan total comes from the card's character, not the icon, e.g. fans of 100, 250 and 0
		// sum to 350.
		mbrFanNumSum                                += pUserCard.GetUserCharacter ().fansCount;
	}
	/* -- Public Function -- */
	public void SetItemData( HpUserDeck pDeck )
	{
		var userCards                               = pDeck.GetCards( );// ユーザーデータから呼び出す
		for( int i = 0; i < userCards.Length; ++i )
		{
			var pUserCard                           = userCards[ i ];

			// Each call creates a new icon per card under parentGrid.
			HpFaceIcon pFaceIcon = HpFaceIcon.LoadFaceIconM( parentGrid );

			// 曲情報画面からなので
			pFaceIcon.SetCardData( pUserCard );
			pFaceIcon.SetKizunaButtonActive( false );
			pFaceIcon.SetScale( c_FACEICON_SCALE );
			pFaceIcon.SetClickUp( () => CbFaceIconClick( pFaceIcon ) );
			// Tap and hold both open the idol detail dialog for this icon.
			pFaceIcon.SetHold( () => CbFaceIconClick( pFaceIcon ) );
			pFaceIcon.SetClickUpSe( HpAcbManager.eSE_CUE_ID.UI_PUSH_001 );
			pFaceIcon.SetClickUpSoundON( true );

			mbrFaceIconList.Add( pFaceIcon );
			UpdateFaceIcon( pFaceIcon, pUserCard );
		}
	}

	public void UpdateItemData( HpUserDeck pDeck )
	{
		// Zeroes the sums and then reuses the icons made by SetItemData slot by slot. The deck
		// therefore must not hold more cards than icons already exist.
		mbrVocalSum                                 = 0;
		mbrDanceSum                                 = 0;
		mbrVisualSum                                = 0;
		mbrFanNumSum                                = 0;
		var userCards                               = pDeck.GetCards( );
		for( int count                              = 0; count < userCards.Length; ++count )
		{
			var pUserCard                           = userCards[ count ];
			UpdateFaceIcon( mbrFaceIconList[ count ], pUserCard );
		}
	}

	public int GetTotalVocal( )
	{
		return mbrVocalSum;
	}
	public int GetTotalDance( )
	{
		return mbrDanceSum;
	}
	public int GetTotalVisual( )
	{
		return mbrVisualSum;
	}
	public int GetFanNumber( )
	{
		return mbrFanNumSum;
	}
}
