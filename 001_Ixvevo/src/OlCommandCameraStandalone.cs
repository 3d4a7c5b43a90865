/*
 * Runs the camera command from a parameter string without the command manager, by parsing the
 * string into field/value pairs and then calling the inherited ParseArgs and Exec.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class OlCommandCameraStandalone : OlCommandCamera {

	/// <summary>
	/// Replaces registration with a Reset, so this subclass registers no command names and is
	/// driven only through Command_camera.
	/// </summary>
	public override void RegisterCommandToManager() {
		Reset();
	}

	List<OlCommandParameter> _ParseStringParam( string pParam ) {
		List<OlCommandParameter> param = new List<OlCommandParameter>();
		MatchCollection matches = OlCommandManager.s_RegexArgs.Matches(pParam, 0);

		for( int index=0; index<matches.Count; index++ ) {
			if (matches[index].Success) {
				string	paramString = matches[index].Groups[1].Value;
				// Splits at the first equals sign only, so pers=30 gives field pers and value 30;
				// a piece with no equals sign becomes a value with an empty field.
				string[] matchString = paramString.Split( new string[] {"="}, 2, System.StringSplitOptions.RemoveEmptyEntries);
				OlCommandParameter parameter = new OlCommandParameter();
				if( matchString.Length > 1 ) {
					parameter.pField = matchString[0];
					parameter.pValue = matchString[1];
				} else {
					if( matchString.Length > 0 ) {
						parameter.pField = string.Empty;
						parameter.pValue = matchString[0];
					}
				}
				param.Add( parameter );
			}
		}
		return param;
	}

	/// <summary>可変長パラメータリストを引数に、コマンドを実行</summary>
	/// <param name="pParam">パラメータ列</param>
	public void Command_camera( string pParam ) {
		if( pParam != string.Empty ) {
			List<OlCommandParameter> param = _ParseStringParam( pParam );
			ParseArgs( param );
			if( OmniLiveManager.I != null ) {
				// Zero elapsed time is never above 0.025 seconds, so tween time is not overridden.
				Exec( 0 );
			}
		}
	}
}
