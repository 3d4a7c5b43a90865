/*
 * Registers six stage commands with OlCommandManager, each as a parse and execute pair, and uses
 * them to drive stage controllers fetched from OmniLiveManager.I. Every ParseArgs method first
 * resets and then fills one shared set of fields on this instance, so an Exec method acts on
 * whatever the most recent parse on this instance left behind. Five of the commands share the base
 * parser and tween a single color onto the controllers of one stage type. The order-light command
 * instead parses a list of colors and passes it to SetTargetColors. A command targets either every
 * controller of its type (an "id" of "all") or one controller by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlCommandStage : OlCommandBase
{
	/// <summary>
	/// Set when the id argument is "all". Every Exec checks it before m_sIndex, so it wins even if
	/// a numeric id was also given.
	/// </summary>
	bool m_bAll = false;
	/// <summary>
	/// A value of -1 or below means no target: with m_bAll false, every Exec returns without doing
	/// anything.
	/// </summary>
	int m_sIndex = -1;
	Color m_Color = Color.white;
	float m_fDuration = 0f;
	bool m_bEaseIn = false;
	float m_fEaseVal = 1f;
	/// <summary>
	/// Only the order-light parser fills this. When it is null or empty, Exec_ORDERLIGHT returns
	/// early.
	/// </summary>
	Color[] m_pColors = null;

	public OlCommandStage()
	{
	}

	public override void RegisterCommandToManager()
	{
		OlCommandManager.RegisterCommand( "stageBase", ParseArgs_BASE, Exec_BASE );
		OlCommandManager.RegisterCommand( "stageLight", ParseArgs_LIGHT, Exec_LIGHT );
		OlCommandManager.RegisterCommand( "stageUvanim", ParseArgs_UVANIM, Exec_UVANIM );
		OlCommandManager.RegisterCommand( "stageBackscr", ParseArgs_BACKSCREEN, Exec_BACKSCREEN );
		OlCommandManager.RegisterCommand( "stageCyalume", ParseArgs_CYALUME, Exec_CYALUME );
		OlCommandManager.RegisterCommand( "stageOrderLight", ParseArgs_ORDERLIGHT, Exec_ORDERLIGHT );
	}

	/// <summary>
	/// Restores the defaults so values from an earlier command never carry into the next parse.
	/// Both parsers call it before reading pArgs.
	/// </summary>
	public void Reset()
	{
		m_sIndex = -1;
		m_bAll = false;
		m_Color = Color.white;
		m_fDuration = 0f;
		m_bEaseIn = false;
		m_fEaseVal = 1f;
		m_pColors = null;
	}

	/// <summary>
	/// Fields not named in pArgs keep their reset defaults, a repeated field takes its last value,
	/// and unknown field names are ignored. For example, an id of 2 with a color but no duration
	/// leaves m_fDuration at 0. int.Parse, float.Parse and bool.Parse throw on malformed text,
	/// leaving the fields only partly filled.
	/// </summary>
	public void ParseArgs_BASE( List<OlCommandParameter> pArgs )
	{
		Reset();

		for( int i = 0; i < pArgs.Count; ++i )
		{
			if( pArgs[i].pField == "id" )
			{
				// Only "all" is matched case-insensitively. Any other value must parse as an
				// integer, and a negative one disables the command.
				if( pArgs[i].pValue.ToLower() == "all" )
					m_bAll = true;
				else
					m_sIndex = int.Parse( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "color" )
			{
				m_Color = OlDef.HexStringToColor( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "duration" )
			{
				m_fDuration = float.Parse( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "easeInOut" )
			{
				m_bEaseIn = bool.Parse( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "easeVal" )
			{
				m_fEaseVal = float.Parse( pArgs[i].pValue );
			}
		}
	}

	public void Exec_BASE( float fElapsedTime )
	{

		if( m_bAll == false && m_sIndex <= -1 )
			return;

		// Evaluated once per execution, so every targeted controller receives the same override
		// flag.
		bool bisOverrideTweenTime = _IsOverrideTweenTime(fElapsedTime);

		List<OlStageControllerStandard> pStageControllers = OmniLiveManager.I.InternalGetStageControllers<OlStageControllerStandard>( OlDef.eSTAGETYPE.STANDARD );

		if( m_bAll )
		{
			for( int i = 0; i < pStageControllers.Count; ++i )
			{
				pStageControllers[i].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
			}
		}
		else
		{
			// Only the upper bound is checked here because the guard above already rejected
			// negative indices. An index past the end is skipped without any message.
			if( m_sIndex < pStageControllers.Count )
			{
				pStageControllers[m_sIndex].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
			}
		}
	}

	/// <summary>
	/// The light, UV-animation, backscreen and cyalume commands accept the same arguments as the
	/// base command, so their parsers delegate to it.
	/// </summary>
	public void ParseArgs_LIGHT( List<OlCommandParameter> pArgs )
	{
		ParseArgs_BASE( pArgs );
	}

	public void Exec_LIGHT( float fElapsedTime )
	{
		if( m_bAll == false && m_sIndex <= -1 )
			return;

		bool bisOverrideTweenTime = _IsOverrideTweenTime(fElapsedTime);

		List<OlStageControllerLight> pStageControllers = OmniLiveManager.I.InternalGetStageControllers<OlStageControllerLight>( OlDef.eSTAGETYPE.LIGHT );

		if( m_bAll )
		{
			for( int i = 0; i < pStageControllers.Count; ++i )
			{
				pStageControllers[i].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
			}
		}
		else
		{
			if( m_sIndex < pStageControllers.Count )
			{
				// Like the other stage types, a single light target receives the override flag and
				// the elapsed time.
				pStageControllers[m_sIndex].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
			}
		}
	}

	public void ParseArgs_UVANIM( List<OlCommandParameter> pArgs )
	{
		ParseArgs_BASE( pArgs );
	}

	/// <summary>
	/// Same flow as Exec_BASE, run against the UV_ANIM controller list.
	/// </summary>
	public void Exec_UVANIM( float fElapsedTime )
	{
		if( m_bAll == false && m_sIndex <= -1 )
			return;

		bool bisOverrideTweenTime = _IsOverrideTweenTime(fElapsedTime);

		List<OlStageControllerUvAnim> pStageControllers = OmniLiveManager.I.InternalGetStageControllers<OlStageControllerUvAnim>( OlDef.eSTAGETYPE.UV_ANIM );

		if( m_bAll )
		{
			for( int i = 0; i < pStageControllers.Count; ++i )
			{
				pStageControllers[i].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
			}
		}
		else
		{
			if( m_sIndex < pStageControllers.Count )
				pStageControllers[m_sIndex].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
		}
	}

	public void ParseArgs_BACKSCREEN( List<OlCommandParameter> pArgs )
	{
		ParseArgs_BASE( pArgs );
	}

	/// <summary>
	/// Same flow as Exec_BASE, run against the BACKSCREEN controller list.
	/// </summary>
	public void Exec_BACKSCREEN( float fElapsedTime )
	{
		if( m_bAll == false && m_sIndex <= -1 )
			return;

		bool bisOverrideTweenTime = _IsOverrideTweenTime(fElapsedTime);

		List<OlStageControllerBackscreen> pStageControllers = OmniLiveManager.I.InternalGetStageControllers<OlStageControllerBackscreen>( OlDef.eSTAGETYPE.BACKSCREEN );

		if( m_bAll )
		{
			for( int i = 0; i < pStageControllers.Count; ++i )
			{
				pStageControllers[i].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
			}
		}
		else
		{
			if( m_sIndex < pStageControllers.Count )
				pStageControllers[m_sIndex].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
		}
	}

	public void ParseArgs_CYALUME( List<OlCommandParameter> pArgs )
	{
		ParseArgs_BASE( pArgs );
	}

	/// <summary>
	/// Same flow as Exec_BASE, run against the CYALUME controller list.
	/// </summary>
	public void Exec_CYALUME( float fElapsedTime )
	{
		if( m_bAll == false && m_sIndex <= -1 )
			return;

		bool bisOverrideTweenTime = _IsOverrideTweenTime(fElapsedTime);

		List<OlStageControllerCyalume> pStageControllers = OmniLiveManager.I.InternalGetStageControllers<OlStageControllerCyalume>( OlDef.eSTAGETYPE.CYALUME );

		if( m_bAll )
		{
			for( int i = 0; i < pStageControllers.Count; ++i )
			{
				pStageControllers[i].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime, fElapsedTime );
			}
		}
		else
		{
			if( m_sIndex < pStageControllers.Count )
			{
				pStageControllers[m_sIndex].TweenColor( m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bisOverrideTweenTime,fElapsedTime );
			}
		}
	}
	
	/// <summary>
	/// Differs from the base parser by accepting "colors", a '/'-separated list whose entries are
	/// each trimmed and converted, so "a / b / c" gives three colors. A single "color" replaces the
	/// list with a one-element array. When both appear, whichever comes later in pArgs decides
	/// m_pColors.
	/// </summary>
	public void ParseArgs_ORDERLIGHT( List<OlCommandParameter> pArgs )
	{
		Reset();

		for( int i = 0; i < pArgs.Count; ++i )
		{
			if( pArgs[i].pField == "id" )
			{
				if( pArgs[i].pValue.ToLower() == "all" )
					m_bAll = true;
				else
					m_sIndex = int.Parse( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "duration" )
			{
				m_fDuration = float.Parse( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "easeInOut" )
			{
				m_bEaseIn = bool.Parse( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "easeVal" )
			{
				m_fEaseVal = float.Parse( pArgs[i].pValue );
			}
			else if( pArgs[i].pField == "colors" )
			{
				string[] sColor = pArgs[i].pValue.Split('/');
				m_pColors = new Color[ sColor.Length ];
				for( int j = 0; j < m_pColors.Length; ++j )
				{
					m_pColors[j] = OlDef.HexStringToColor( sColor[j].Trim() );
				}
			}
			else if( pArgs[i].pField == "color" )
			{
				m_Color = OlDef.HexStringToColor( pArgs[i].pValue );
				m_pColors = new Color[1];
				m_pColors[0] = m_Color;
			}
		}
	}
	
	/// <summary>
	/// Unlike the tween commands, this computes no override flag and passes no elapsed time. Each
	/// controller receives the whole color array together with the same duration and easing.
	/// </summary>
	public void Exec_ORDERLIGHT( float fElapsedTime )
	{
		if( m_bAll == false && m_sIndex <= -1 )
			return;
		
		// Null means neither "colors" nor "color" was given.
		if( m_pColors == null )
			return;
		
		if( m_pColors.Length <= 0 )
			return;
		
		List<OlStageControllerOrderLight> pStageControllers = OmniLiveManager.I.InternalGetStageControllers<OlStageControllerOrderLight>( OlDef.eSTAGETYPE.ORDER_LIGHT );
		
		if( m_bAll )
		{
			for( int i = 0; i < pStageControllers.Count; ++i )
			{
				pStageControllers[i].SetTargetColors( m_pColors, m_fDuration, m_bEaseIn, m_fEaseVal );
			}
		}
		else
		{
			if( m_sIndex < pStageControllers.Count )
			{
				pStageControllers[m_sIndex].SetTargetColors( m_pColors, m_fDuration, m_bEaseIn, m_fEaseVal );
			}
		}
	}
}
