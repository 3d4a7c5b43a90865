using UnityEngine;
using System;
using DG.Tweening;

namespace Ixvevo
{
	/// <summary>
	/// Handles the "scale" script command; registers itself with the script VM when the component
	/// starts.
	/// </summary>
	public class CommandScale : MonoBehaviour
	{
		private string target = string.Empty;
		private Vector3 position = new Vector3( 0, 0, 0 );
		private float duration = 1;
		private bool from = false;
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
		// x	- 操作パラメータ： float       x size Default: 0
		// y	- 操作パラメータ： float       y size Default: 0
		// z	- 操作パラメータ： float       z size Default: 0
		// duration	- 操作パラメータ： float   time in seconds Default: 1
		// from	- 操作パラメータ： boolean     True if it starts at position and tween along path to original position Default: false
		// loopCount	- 操作パラメータ： int     -1 for infinite loop, Default: 0 (0 is meaning no loop)
		// loopType	- 操作パラメータ：“Restart”, “Yoyo”, “Incremental”
		// easeType	- 操作パラメータ：“InSine”, “OutSine”, “InOutSine”, “InQuad”, “OutQuad”, “InOutQuad”, “InCubic”, “OutCubic”, “InOutCubic”, “InQuart”, “OutQuart”, “InOutQuart”, “InQuint”, “OutQuint”, “InOutQuint”, “InExpo”, “OutExpo”, “InOutExpo”, “InCirc”, “OutCirc”, “InOutCirc”, “InBack”, “OutBack”, “InOutBack”, “InElastic”, “OutElastic”, “InOutElastic”, “InBounce”, “OutBounce”, “InOutBounce”, “Linear”
		// se - (option) not use
		// noskip - (option) not use
		public void Register( ScriptVM vm )
		{
			vm.AddCommand( "scale", (string[] args, Program prog) => { 
				Parse( args );
				Execute( prog );
			});
		}

		private void ResetParam()
		{
			target = string.Empty;
			position = new Vector3( 0, 0, 0 );
			duration = 1;
			from = false;
			loopCount = 0;
			loopType = "Restart";
			ease = "OutElastic";
		}

		private void Parse( string[] args )
		{
			// Every call starts from the defaults, so an argument left out never inherits a value
			// from the previous command.
			ResetParam();

			for( int i = 0; i < args.Length; i++ )
			{
				// Arguments are "key=value"; anything with no '=' or more than one '=' is dropped
				// silently, and unknown keys are ignored.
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
					position.x = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "y":
					position.y = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "z":
					position.z = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "duration":
					duration = TextFormater.HpFormatVarToFloat( prop[ 1 ] );
					break;
				case "from":
					from = TextFormater.HpFormatVarToBool( prop[ 1 ] );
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

		private void Execute( Program prog )
		{
			// If no object is found the command does nothing and reports no error.
			GameObject targetObject = CommonDef.GameObjectFind( target );
			if( targetObject != null )
			{
				CommandTweenCommon common = CommandTweenCommon.GetInstance();
				// With From() the object jumps to the given scale and tweens back to the scale it
				// had before the command.
				if( from == true )
				{
					targetObject.transform.DOScale( position, duration ).From().SetLoops( loopCount, common.GetLoopType( loopType ) ).SetEase( common.GetEase( ease ) );
				}
				else
				{
					targetObject.transform.DOScale( position, duration ).SetLoops( loopCount, common.GetLoopType( loopType ) ).SetEase( common.GetEase( ease ) );
				}

				// An infinite loop is never force-completed or monitored, because skip would wait
				// on it forever; it keeps running.
				if( loopCount != CommandTweenCommon.c_LOOP_COUNT_INFINITY )
				{
					if( prog.isSkip == true )
					{
						// Passing true completes the tween, so a skipped command still leaves the
						// object at its final scale.
						targetObject.transform.DOKill( true );
					}
					else
					{
						// Non-skipped finite tweens are watched so the player can skip them later.
						TweenMonitor.AddMonitor( targetObject );
					}
				}
			}
		}
	}
}
