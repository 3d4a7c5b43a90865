using UnityEngine;
using System;
using DG.Tweening;

namespace Ixvevo
{
	/// <summary>
	/// Handles "shakePosition", "shakeRotation" and "shakeScale"; all three share one parser and
	/// parameter set.
	/// </summary>
	public class CommandShake : MonoBehaviour
	{
		private string target = string.Empty;
		private float duration = 1;
		private Vector3 strength = new Vector3( 0, 0, 0 );
		private int vibrato = 16;
		private float randomness = 90;
		private int loopCount = 0;
		private string loopType = "Restart";
		private string ease = "OutElastic";

		private void Start()
		{
			Register( ScriptVM.GetInstance() );
		}

		// Script Command
		// Описание аргументов и их значений
		// target	- 操作パラメータ： string	  Name of object in scene
		// x	- 操作パラメータ： float       x strength Default: 0
		// y	- 操作パラメータ： float       y strength Default: 0
		// z	- 操作パラメータ： float       z strength Default: 0
		// duration	- 操作パラメータ： float   time in seconds Default: 1
		// vibrato	- 操作パラメータ： int   Indicates how much will the shake vibrate. Default: 16
		// randomness	- 操作パラメータ： float Indicates how much the shake will be random (0 to 180 - values higher than 90 kind of suck, so beware), Default: 90
		// loopCount	- 操作パラメータ： int     -1 for infinite loop, Default: 0 (0 is meaning no loop)
		// loopType	- 操作パラメータ：“Restart”, “Yoyo”, “Incremental”
		// easeType	- 操作パラメータ：“InSine”, “OutSine”, “InOutSine”, “InQuad”, “OutQuad”, “InOutQuad”, “InCubic”, “OutCubic”, “InOutCubic”, “InQuart”, “OutQuart”, “InOutQuart”, “InQuint”, “OutQuint”, “InOutQuint”, “InExpo”, “OutExpo”, “InOutExpo”, “InCirc”, “OutCirc”, “InOutCirc”, “InBack”, “OutBack”, “InOutBack”, “InElastic”, “OutElastic”, “InOutElastic”, “InBounce”, “OutBounce”, “InOutBounce”, “Linear”
		// se - (option) not use
		// noskip - (option) not use
		public void Register( ScriptVM vm )
		{
			vm.AddCommand( "shakePosition", (string[] args, Program prog) => {
	
				Parse( args );
				ExecutePosition( prog );
			});

			vm.AddCommand( "shakeRotation", (string[] args, Program prog) => {
				
				Parse( args );
				ExecuteRotation( prog );
			});

			vm.AddCommand( "shakeScale", (string[] args, Program prog) => {
				
				Parse( args );
				ExecuteScale( prog );
			});
		}

		private void ResetParam()
		{
			target = string.Empty;
			duration = 1;
			strength = new Vector3( 0, 0, 0 );
			vibrato = 16;
			randomness = 90;
			loopCount = 0;
			loopType = "Restart";
			ease = "OutElastic";
		}

		private void Parse( string[] args )
		{
			// Defaults are restored on every call so values from an earlier shake do not carry
			// over.
			ResetParam();

			for( int i = 0; i < args.Length; i++ )
			{
				// Only "key=value" pairs are read; malformed items and unknown keys are skipped.
				string[] prop = args[i].Split( new char[]{ '=' } );
				if( prop.Length != 2 )
				{
					continue;
				}

				switch( prop[ 0 ] )
				{
				case "target":
					target = TextFormater.HpFormatVarToString( TextFormater.FormatPath( prop[ 1 ] ) );
					break;
				case "x":
					strength.x = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "y":
					strength.y = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "z":
					strength.z = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "duration":
					duration = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "vibrato":
					vibrato = TextFormater.HpFormatVarToInt( prop[ 1 ] );
					break;
				case "randomness":
					randomness = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "loopCount":
					loopCount = TextFormater.HpFormatVarToInt( prop[ 1 ] );
					break;
				case "loopType":
					loopType = TextFormater.HpFormatVarToString( prop[ 1 ] );
					break;
				case "easeType":
					ease = TextFormater.HpFormatVarToString( prop[ 1 ] );
					break;
				case "se":
					break;
				default:
					break;				
				}
			}
		}

		private void ExecutePosition( Program prog )
		{
			GameObject targetObject = CommonDef.GameObjectFind( target );
			if( targetObject != null )
			{
				CommandTweenCommon common = CommandTweenCommon.GetInstance();
				// The last argument false keeps position shakes from snapping to whole numbers.
				targetObject.transform.DOShakePosition( duration, strength, vibrato, randomness, false ).SetLoops( loopCount, common.GetLoopType( loopType ) ).SetEase( common.GetEase( ease ) );

				// Position and rotation shakes are completed on skip even with an infinite loop
				// count, unlike shakeScale.
				if( prog.isSkip == true )
				{
					targetObject.transform.DOKill ( true );
				}

				// The monitor added here is never given Init, so it does not join TweenManager and
				// skip-all does not reach it.
				TweenMonitor monitor = targetObject.GetComponent<TweenMonitor>();
				if( monitor == null )
				{
					monitor = targetObject.AddComponent<TweenMonitor>();
				}
			}
		}

		private void ExecuteRotation( Program prog )
		{
			GameObject targetObject = CommonDef.GameObjectFind( target );
			if( targetObject != null )
			{
				CommandTweenCommon common = CommandTweenCommon.GetInstance();
				targetObject.transform.DOShakeRotation( duration, strength, vibrato, randomness ).SetLoops( loopCount, common.GetLoopType( loopType ) ).SetEase( common.GetEase( ease ) );

				if( prog.isSkip == true )
				{
					targetObject.transform.DOKill ( true );
				}

				TweenMonitor monitor = targetObject.GetComponent<TweenMonitor>();
				if( monitor == null )
				{
					monitor = targetObject.AddComponent<TweenMonitor>();
				}
			}
		}

		private void ExecuteScale( Program prog )
		{
			GameObject targetObject = CommonDef.GameObjectFind( target );
			if( targetObject != null )
			{
				CommandTweenCommon common = CommandTweenCommon.GetInstance();
				targetObject.transform.DOShakeScale( duration, strength, vibrato, randomness ).SetLoops( loopCount, common.GetLoopType( loopType ) ).SetEase( common.GetEase( ease ) );

				// Infinite scale shakes are left running and unmonitored; finite ones are
				// completed on skip or handed to the monitor.
				if( loopCount != CommandTweenCommon.c_LOOP_COUNT_INFINITY )
				{
					if( prog.isSkip == true )
					{
						targetObject.transform.DOKill ( true );
					}
					else
					{
						TweenMonitor.AddMonitor( targetObject );
					}
				}
			}
		}
	}
}
