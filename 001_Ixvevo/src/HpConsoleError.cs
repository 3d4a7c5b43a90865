/*
 * Captures every Unity log message while enabled, demotes a few known error messages to warnings,
 * and files each entry into an error container or a general container. Each Update, when debug is
 * on, trims both containers to their limits. It then shows the overlay with newest-first error
 * text once an error is held, or a warning when showWarning is set. One instance is kept in I, and
 * later duplicates destroy themselves in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpConsoleError : MonoBehaviour
{
	public static HpConsoleError I = null;

	/// <summary>
	/// Caps the overlay text length; any entry that would push the total past it is skipped.
	/// </summary>
	public const int c_UNITYCHARLIMIT = 16382;

	public int limitNum = 100;
	public bool showStackTrace = true;

	public GameObject objRoot;
	public Text textSelf;
	public ScrollRect scrollRect;

	public bool showWarning;

	HpConsoleLogContainer mbrErrorContainer;
	HpConsoleLogContainer mbrLogContainer;

	bool doPause;

	void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	public void Awake()
	{
		if ( I != null && I != this ) {
			Destroy( gameObject );
			return;
		}

		I = this;
	}

	public void Start()
	{
		mbrErrorContainer = new HpConsoleLogContainer( limitNum );
		// With a limit of 0, FixOverflow in Update empties this container on every frame that
		// debug is on.
		mbrLogContainer = new HpConsoleLogContainer( 0 );

		ShowError( false );
	}

	public void OnDestroy()
	{
		CleanUp();

		if ( I == this ) {
			I = null;
		}
	}

	public void Update()
	{
		if ( HpDef.isDebug == false ) {
			return;
		}

		mbrErrorContainer.FixOverflow();
		mbrLogContainer.FixOverflow();

		if ( showWarning ) {
			if ( mbrErrorContainer.HasWarning() ) {
				ShowError( true );
			}
		}

		if ( mbrErrorContainer.HasError() ) {
			ShowError( true );
		}
	}

	public HpConsoleLogContainer GetLogContainer( bool bIsError = true ) {
		if ( bIsError ) {
			return mbrErrorContainer;
		}
		return mbrLogContainer;
	}

	void HandleLog( string pLogString, string pStackTrace, LogType pLogType )
	{
		pLogType = _HackError_GalaxyS3( pLogString , pStackTrace , pLogType );
		pLogType = _IgnoreErrorHandling( pLogString , pLogType );

		HpConsoleLogItem rItem = HpConsoleLogItem.Create( pLogString, pStackTrace, pLogType );

		// With showWarning set, every item that IsLog rejects goes to the error container;
		// otherwise only IsError items do.
		if( showWarning ) {
			if( rItem.IsLog() == false ) {
				mbrErrorContainer.Add( rItem );
			}
			else {
				mbrLogContainer.Add( rItem );
			}
		}
		else {
			if ( rItem.IsError() ) {
				mbrErrorContainer.Add( rItem );
			}
			else {
				mbrLogContainer.Add( rItem );
			}
		}
	}

	void CleanUp()
	{
		if ( mbrErrorContainer != null ) {
			mbrErrorContainer.Clear();
		}
		if ( mbrLogContainer != null ) {
			mbrLogContainer.Clear();
		}
		doPause = false;
	}

	string CreateErrorText()
	{
		string rString = string.Empty ;

		// Walks back from the last added item, so the newest come first. For example, with 16000
		// characters already held, a 500-character entry is skipped, yet a later 300-character one
		// still fits.
		for ( int i = mbrErrorContainer.Count() - 1; i >= 0; i-- ) {

			HpConsoleLogItem rItem = mbrErrorContainer.Get( i );

			if ( rItem != null ) {
				string rText = rItem.CreateLogText( showStackTrace );
				if ( rString.Length + rText.Length <= c_UNITYCHARLIMIT ) {
					rString += rText;
				}
			}
		}

		return rString;
	}

	void ShowError( bool bON )
	{
		if ( bON ) {
			textSelf.text = CreateErrorText();
		}

		objRoot.SetActive( bON );
		doPause = bON;
	}

	LogType _HackError_GalaxyS3( string pLogString , string pStackTrace , LogType eLogType ) {
		LogType eLogType2 = eLogType;

		// Only Error and Exception are demoted; a message containing GLSL or GLES20 becomes a
		// Warning, and other types pass through unchanged.
		if( eLogType == LogType.Error || eLogType == LogType.Exception ) {
			if( pLogString.Contains( "GLSL" ) ) {
				eLogType2 = LogType.Warning;
			}
			if( pLogString.Contains( "GLES20" ) ) {
				eLogType2 = LogType.Warning;
			}
		}
		return eLogType2;
	}

	LogType _IgnoreErrorHandling( string pLogString , LogType eLogType )
	{
		LogType eLogType2 = eLogType;
		eLogType2 = _HackError( "[CRIWARE] Error:E2015062223:" , pLogString , eLogType2 );
		eLogType2 = _HackError( "[CRIWARE] Error:E2015062623:" , pLogString , eLogType2 );
		return eLogType2;
	}

	LogType _HackError( string pIgnore , string pLogString , LogType eLogType )
	{
		LogType eLogType2 = eLogType;
		if ( pLogString.Contains( pIgnore ) ) {

			if( eLogType == LogType.Error || eLogType == LogType.Exception ) {
				eLogType2 = LogType.Warning;
			}
		}
		return eLogType2;
	}
}
