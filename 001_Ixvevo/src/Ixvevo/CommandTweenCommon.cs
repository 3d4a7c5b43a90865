/*
 * Turns the loop-type and ease strings from tween script commands (such as CommandScale and
 * CommandShake) into DOTween enums. A name it does not recognise falls back to a fixed default.
 * One shared instance is created lazily and reused.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Ixvevo
{
	public class CommandTweenCommon
	{
		/// <summary>
		/// DOTween treats a loop count of -1 as infinite. The commands compare against this value
		/// so they do not add a TweenMonitor or force completion for a tween that never ends.
		/// </summary>
		public const int c_LOOP_COUNT_INFINITY = -1;

		private static CommandTweenCommon instance = null;

		/// <summary>
		/// Keys are matched exactly and are case-sensitive, so "yoyo" is not found.
		/// </summary>
		private Dictionary<string, LoopType> loopTypeDictionary = new Dictionary<string, LoopType>()
		{
			{ "Restart", LoopType.Restart	},
			{ "Yoyo", LoopType.Yoyo },
			{ "Incremental", LoopType.Incremental }
		};

		private Dictionary<string, Ease> easeDictionary = new Dictionary<string, Ease>()
		{
			{ "InSine", Ease.InSine },
			{ "OutSine", Ease.OutSine },
			{ "InOutSine", Ease.InOutSine },
			{ "InQuad", Ease.InQuad },
			{ "OutQuad", Ease.OutQuad },
			{ "InOutQuad", Ease.InOutQuad },
			{ "InCubic", Ease.InCubic },
			{ "OutCubic", Ease.OutCubic },
			{ "InOutCubic", Ease.InOutCubic },
			{ "InQuart", Ease.InQuart },
			{ "OutQuart", Ease.OutQuart },
			{ "InOutQuart", Ease.InOutQuart },
			{ "InQuint", Ease.InQuint },
			{ "OutQuint", Ease.OutQuint },
			{ "InOutQuint", Ease.InOutQuint },
			{ "InExpo", Ease.InExpo },
			{ "OutExpo", Ease.OutExpo },
			{ "InOutExpo", Ease.InOutExpo },
			{ "InCirc", Ease.InCirc },
			{ "OutCirc", Ease.OutCirc },
			{ "InOutCirc", Ease.InOutCirc },
			{ "InBack", Ease.InBack },
			{ "OutBack", Ease.OutBack },
			{ "InOutBack", Ease.InOutBack },
			{ "InElastic", Ease.InElastic },
			{ "OutElastic", Ease.OutElastic },
			{ "InOutElastic", Ease.InOutElastic },
			{ "InBounce", Ease.InBounce },
			{ "OutBounce", Ease.OutBounce },
			{ "InOutBounce", Ease.InOutBounce },
			{ "Linear", Ease.Linear }
		};

		public CommandTweenCommon() {}

		/// <summary>
		/// The instance is created on first use and kept for the life of the program. The
		/// dictionaries are built only once.
		/// </summary>
		public static CommandTweenCommon GetInstance()
		{
			if( instance == null )
			{
				instance = new CommandTweenCommon();
			}
			
			return instance;
		}

		public LoopType GetLoopType( string value )
		{
			LoopType type = LoopType.Restart;

			// A null key would make ContainsKey throw.
			if( loopTypeDictionary.ContainsKey( value ) == true )
			{
				type = loopTypeDictionary[ value ];
			}

			return type;
		}

		public Ease GetEase( string value )
		{
			// This fallback differs from the commands' default of "OutElastic". That default
			// applies only when the easeType argument is omitted. A misspelt value such as
			// "outElastic" ends up here as OutQuad.
			Ease ease = Ease.OutQuad;

			if( easeDictionary.ContainsKey( value ) == true )
			{
				ease = easeDictionary[ value ];
			}

			return ease;
		}
	}
}
