/*
 * Turns download and bundle-loading counts into a loading-bar value for
 * HpLoadingManager.SetProgress, reserving the first 20% (c_fRATE_DOWNLOAD) for downloads and the
 * rest for asset loading. Callers pass state in through the InputParam methods and call MainUpdate
 * each frame to push the current value.
 */
using UnityEngine;

public class HpOmniLiveProgressHandlerEx
{
	#region MainUpdate
	public void MainUpdate()
	{
		_ProcessFlow();
	}
	#endregion
		
	#region concrete
	public enum eFLOW
	{
		DL_AMOUNT = 0,
		PROCESS,
	}
	public const float					c_fRATE_DOWNLOAD		= (0.2f);
	private eFLOW						m_eFlow;
	private int							m_sAssetDlNum;

	private int							input_AssetDlNum;
	private bool						input_DlFinished;
	private int							input_AssetTotalNum;

	private void _ProcessFlow()
	{
		if( m_eFlow == eFLOW.DL_AMOUNT ){
			{
				// The largest count seen is kept as the total, so input_AssetDlNum is read as the
				// number still left to download; for example, a maximum of 10 with 4 left gives
				// (10-4)*0.2 = 1.2 of 10.
				m_sAssetDlNum					= Mathf.Max( input_AssetDlNum, m_sAssetDlNum );
				if( m_sAssetDlNum == 0 && input_AssetDlNum == 0 ){
					// With nothing seen yet, this reports 0 of 1 rather than 0 of 0.
					HpLoadingManager.SetProgress( 0.0f, 1.0f );
				}
				else{
					float f	= m_sAssetDlNum - input_AssetDlNum;
					float f2 = m_sAssetDlNum;
					f		*= c_fRATE_DOWNLOAD;
					HpLoadingManager.SetProgress( f, f2 );
				}
			}
			
			if( input_DlFinished == true ){
				m_eFlow	= eFLOW.PROCESS;
			}

		}
		else if( m_eFlow == eFLOW.PROCESS ){
			// Completed bundles are the total minus the handler's queue length, which is 0 once
			// the handler has ended; for example, a total of 5 with 2 still queued gives 0.2*5 +
			// 3*0.8 = 3.4 of 5.
			int i				= input_AssetTotalNum - HpOmniLiveAssetHandler.GetNumOfAssetToLoad();
			float f				= i;
			float f2			= input_AssetTotalNum;
			float f3			= (1-c_fRATE_DOWNLOAD);
			f					= c_fRATE_DOWNLOAD * f2 + f * f3;
			HpLoadingManager.SetProgress( f, f2 );
		}
	}
	#endregion

	#region interface function
	public void InputParam_DL( int sAssetDlNum, bool bDlFinished )
	{
		input_AssetDlNum	= sAssetDlNum;
		input_DlFinished	= bDlFinished;
	}

	public void InputParam_AssetLoad( HpOmniLiveBytes assetInBytes )
	{
		// Adds one for each asset name that is not string.Empty: six top-level fields plus up to
		// three for each character entry.
		input_AssetTotalNum	= 0;

		if( assetInBytes.assetData != string.Empty )
			input_AssetTotalNum++;
		if( assetInBytes.assetStage != string.Empty )
			input_AssetTotalNum++;
		if( assetInBytes.assetStageDeco != string.Empty )
			input_AssetTotalNum++;
		if( assetInBytes.assetOutro != string.Empty )
			input_AssetTotalNum++;
		if( assetInBytes.assetKizuna != string.Empty )
			input_AssetTotalNum++;
		if( assetInBytes.assetOptional != string.Empty )
			input_AssetTotalNum++;

		for( int i = 0; i < assetInBytes.packCharacterDataEx.Count; i++ ){
			if( assetInBytes.packCharacterDataEx[i].assetCharacter != string.Empty)
				input_AssetTotalNum++;
			if( assetInBytes.packCharacterDataEx[i].assetDataEx != string.Empty)
				input_AssetTotalNum++;
			if( assetInBytes.packCharacterDataEx[i].assetPerformance != string.Empty)
				input_AssetTotalNum++;
		}
	}
	#endregion
}
