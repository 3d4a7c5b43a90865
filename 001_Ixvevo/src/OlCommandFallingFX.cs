/*
 * Turns the arguments of the fallingFX and fallingFXCreate script commands into stored settings
 * and applies them to the falling particle controller taken from OmniLiveManager. For each script
 * line, ParseArgs runs first: it resets the fields and records the values given. One of the two
 * exec methods then reads those same fields, so the pair must run back to back for a line.
 * fallingFXCreate builds the effect and pushes most settings at once. fallingFX needs an existing
 * effect and applies a single kind of change, the first one named in the arguments.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlCommandFallingFX : OlCommandBase
{
	// 変更したいタイプ
	public enum eCOMMAND_TYPE
	{
		NONE = 0,

		PLAY,
		COLOR,
		RANDOM_COLOR,
		POSITION,
		SHAPE_BOX_SIZE,

		PLAY_SPEED,
		VECTOR,
		EMISSION_RATE,
		ITEM_SIZE,
		TEXTURE,
		BLEND,
	}

	private Color							m_Color			= Color.white;
	/// <summary>
	/// Filled from startColor arguments and capped at three entries; ExecCreate and the
	/// RANDOM_COLOR case pass this list to the controller.
	/// </summary>
	private List<Color>						m_pRandomColor	= new List<Color>();

	/// <summary>
	/// Tween settings used by the color, speed and item size changes; none of these three arguments
	/// sets the command type on its own.
	/// </summary>
	private float							m_fDuration		= 0f;
	private bool								m_bEaseIn		= false;
	private float							m_fEaseVal		= 0f;

	/// <summary>
	/// These initializers hold only until the first parse, because Reset sets position and vector
	/// to zero and the emission rate to 50.
	/// </summary>
	private Vector3							m_vPosition		= new Vector3(0f, 8f, 0f);
	private Vector3							m_vShapeBoxSize	= new Vector3(30f, 15f, 10f);
	private Vector3							m_vVector		= new Vector3(0f, 8f, 0f);

	private bool							m_bPlay			= false;

	private float							m_fSpeed			= 1f;
	private float							m_fEmissionRate		= 150f;
	private float							m_fItemSize			= 1f;

	private int								m_sTexId			= 0;

	/// <summary>
	/// Reset leaves this alone, so the mode chosen by a velocity argument carries over to later
	/// fallingFX lines that give only vecX, vecY or vecZ.
	/// </summary>
	private ParticleSystemCurveMode			m_eVelocityCurveMode	= ParticleSystemCurveMode.Curve;

	private OlEffectControllerFallingFX.eSHADER	m_eShaderMode	= OlEffectControllerFallingFX.eSHADER.ADDITIVE;

	private eCOMMAND_TYPE					m_eCommandType	= eCOMMAND_TYPE.NONE;			// 今回の変更タイプ


	//--------------------------------------------------------
	/// 命令登録
	/// @note OlCommandBaseのVirtual関数override
	//--------------------------------------------------------
	public override void RegisterCommandToManager()
	{
		// Both names share ParseArgs and differ only in their process step.
		OlCommandManager.RegisterCommand(
				"fallingFXCreate",
				new System.Action<List<OlCommandParameter>>(ParseArgs),
				new System.Action<float>(ExecCreate)
		);

		OlCommandManager.RegisterCommand(
				"fallingFX",
				new System.Action<List<OlCommandParameter>>(ParseArgs),
				new System.Action<float>(Exec)
		);
	}

	//--------------------------------------------------------
	/// 初期化
	//--------------------------------------------------------
	public void Reset()
	{
		m_Color				= Color.white;
		m_pRandomColor		= new List<Color>();

		m_fDuration			= 0f;
		m_bEaseIn			= false;
		m_fEaseVal			= 0f;

		m_vPosition			= Vector3.zero;
		m_vShapeBoxSize		= new Vector3(30f, 15f, 10f);
		m_vVector			= Vector3.zero;

		m_bPlay				= false;
		m_fSpeed			= 1f;
		m_fEmissionRate		= 50f;
		m_fItemSize			= 1f;
		m_eShaderMode		= OlEffectControllerFallingFX.eSHADER.ADDITIVE;
		m_sTexId			= 0;
		m_eCommandType		= eCOMMAND_TYPE.NONE;
	}

	//--------------------------------------------------------
	/// パース
	//--------------------------------------------------------
	public void ParseArgs(List<OlCommandParameter> pArgs)
	{
		// Clearing first keeps a previous line's values from leaking into this one, and puts
		// m_eCommandType back to NONE so the first-wins rule starts over.
		Reset();

		int iLoop = 0;
		for(iLoop = 0; iLoop < pArgs.Count; iLoop++)
		{
			// 文字色を変更
			if(pArgs[iLoop].pField == "color")
			{
				m_Color	= OlDef.HexStringToColor(pArgs[iLoop].pValue);
				_SetCommandType(eCOMMAND_TYPE.COLOR);
			}
			else if(pArgs[iLoop].pField.IndexOf("startColor") >= 0)
			{
				// 4色目以上は対応していない
				if( m_pRandomColor.Count > 2 )
				{
					// Count is already 3 here, so startColor1 to startColor4 keep the first three
					// colors; the test is a case-sensitive substring match, so any field
					// containing startColor counts.
					continue;
				}

				m_pRandomColor.Add( OlDef.HexStringToColor(pArgs[iLoop].pValue) );
				_SetCommandType(eCOMMAND_TYPE.RANDOM_COLOR);
			}
			// 時間
			else if(pArgs[iLoop].pField == "duration")
			{
				// float.Parse throws on a malformed number, which ends the loop and leaves the
				// later arguments unread.
				m_fDuration	= float.Parse(pArgs[iLoop].pValue);
			}
			// イージング
			else if(pArgs[iLoop].pField == "easeInOut")
			{
				m_bEaseIn	= bool.Parse(pArgs[iLoop].pValue);
			}
			// イージング係数
			else if(pArgs[iLoop].pField == "easeVal")
			{
				m_fEaseVal	= float.Parse(pArgs[iLoop].pValue);
			}

			// 座標(X)
			else if(pArgs[iLoop].pField == "posX")
			{
				// Vector3 is a struct, so the component is changed on a copy and written back;
				// axes that are not given keep their Reset value, e.g. posY=3 alone gives (0,3,0).
				Vector3 vPos	= m_vPosition;
				vPos.x	= float.Parse(pArgs[iLoop].pValue);
				m_vPosition	= vPos;

				_SetCommandType(eCOMMAND_TYPE.POSITION);
			}
			// 座標(Y)
			else if(pArgs[iLoop].pField == "posY")
			{
				Vector3 vPos	= m_vPosition;
				vPos.y	= float.Parse(pArgs[iLoop].pValue);
				m_vPosition	= vPos;

				_SetCommandType(eCOMMAND_TYPE.POSITION);
			}
			// 座標(Z)
			else if(pArgs[iLoop].pField == "posZ")
			{
				Vector3 vPos	= m_vPosition;
				vPos.z	= float.Parse(pArgs[iLoop].pValue);
				m_vPosition	= vPos;

				_SetCommandType(eCOMMAND_TYPE.POSITION);
			}

			// サイズ(X)
			else if(pArgs[iLoop].pField == "sizeX")
			{
				// Axes that are not given keep the Reset box size, e.g. sizeX=40 alone gives
				// (40,15,10).
				Vector3 vSize	= m_vShapeBoxSize;
				vSize.x	= float.Parse(pArgs[iLoop].pValue);
				m_vShapeBoxSize	= vSize;

				_SetCommandType(eCOMMAND_TYPE.SHAPE_BOX_SIZE);
			}

			// サイズ(Y)
			else if(pArgs[iLoop].pField == "sizeY")
			{
				Vector3 vSize	= m_vShapeBoxSize;
				vSize.y		= float.Parse(pArgs[iLoop].pValue);
				m_vShapeBoxSize	= vSize;

				_SetCommandType(eCOMMAND_TYPE.SHAPE_BOX_SIZE);
			}

			// サイズ(Z)
			else if(pArgs[iLoop].pField == "sizeZ")
			{
				Vector3 vSize	= m_vShapeBoxSize;
				vSize.z		= float.Parse(pArgs[iLoop].pValue);
				m_vShapeBoxSize	= vSize;

				_SetCommandType(eCOMMAND_TYPE.SHAPE_BOX_SIZE);
			}

			else if(pArgs[iLoop].pField == "velocity")
			{
				// Any value other than exactly curve selects Constant; in Curve mode Exec ignores
				// the vecX, vecY and vecZ values.
				m_eVelocityCurveMode = pArgs[iLoop].pValue == "curve" ? ParticleSystemCurveMode.Curve : ParticleSystemCurveMode.Constant;
				_SetCommandType(eCOMMAND_TYPE.VECTOR);
			}
			// ベクトル(X)
			else if(pArgs[iLoop].pField == "vecX")
			{
				Vector3 vVec	= m_vVector;
				vVec.x	= float.Parse(pArgs[iLoop].pValue);
				m_vVector	= vVec;

				_SetCommandType(eCOMMAND_TYPE.VECTOR);
			}

			// ベクトル(Y)
			else if(pArgs[iLoop].pField == "vecY")
			{
				Vector3 vVec	= m_vVector;
				vVec.y		= float.Parse(pArgs[iLoop].pValue);
				m_vVector	= vVec;

				_SetCommandType(eCOMMAND_TYPE.VECTOR);
			}

			// ベクトル(Z)
			else if(pArgs[iLoop].pField == "vecZ")
			{
				Vector3 vVec	= m_vVector;
				vVec.z		= float.Parse(pArgs[iLoop].pValue);
				m_vVector	= vVec;

				_SetCommandType(eCOMMAND_TYPE.VECTOR);
			}

			// 再生 true=再生 false=停止
			else if(pArgs[iLoop].pField == string.Empty)
			{
				// A bare argument lands here. play starts the effect; stop, or any other word,
				// leaves m_bPlay false so Exec stops it. A later bare word overrides an earlier
				// one even though the type stays PLAY, e.g. play, stop ends stopped.
				_SetCommandType(eCOMMAND_TYPE.PLAY);
																		// 同フレーム内で複数トリガー発火する場合は先勝ち
				if(pArgs[iLoop].pValue == "play")
				{
					m_bPlay = true;
				}
				else if(pArgs[iLoop].pValue == "stop")
				{
					m_bPlay = false;
				}
			}

			// 再生速度
			else if(pArgs[iLoop].pField == "speed")
			{
				m_fSpeed = float.Parse(pArgs[iLoop].pValue);
				_SetCommandType(eCOMMAND_TYPE.PLAY_SPEED);
			}

			// 放出レート
			else if(pArgs[iLoop].pField == "spawnRate")
			{
				m_fEmissionRate = float.Parse(pArgs[iLoop].pValue);
				_SetCommandType(eCOMMAND_TYPE.EMISSION_RATE);
			}

			// アイテム大きさ
			else if(pArgs[iLoop].pField == "itemSize")
			{
				m_fItemSize	= float.Parse(pArgs[iLoop].pValue);
				_SetCommandType(eCOMMAND_TYPE.ITEM_SIZE);
			}

			// テクスチャ番号
			else if(pArgs[iLoop].pField == "texId")
			{
				m_sTexId	= int.Parse(pArgs[iLoop].pValue);
				_SetCommandType(eCOMMAND_TYPE.TEXTURE);
			}

			// シェーダー変更 ALPHABLENDED || ADDITIVE
			else if(pArgs[iLoop].pField == "blend")
			{
				_SetCommandType(eCOMMAND_TYPE.BLEND);

				// The comparison is case-insensitive, and every value other than additive selects
				// ALPHABLEND.
				if(pArgs[iLoop].pValue.ToLower() == "additive")
				{
					m_eShaderMode	= OlEffectControllerFallingFX.eSHADER.ADDITIVE;
				}
				else
				{
					m_eShaderMode	= OlEffectControllerFallingFX.eSHADER.ALPHABLEND;
				}
			}
		}
	}

	//--------------------------------------------------------
	/// やることを設定
	//--------------------------------------------------------
	void _SetCommandType(eCOMMAND_TYPE eCommand)
	{
		// すでに設定されていたら上書かない先勝ち
		if( m_eCommandType != eCOMMAND_TYPE.NONE )
		{
			// First wins: e.g. color=#ff0000, posX=2 keeps COLOR, so Exec tweens the color and
			// never applies the parsed position.
			return;
		}

		// 今回の変更対象を記憶
		m_eCommandType	= eCommand;
	}


	//--------------------------------------------------------
	/// 処理
	//--------------------------------------------------------
	public void ExecCreate(float fElapsedTime)
	{
		// Applies texture, item size, random colors, emission rate, position, box size and shader
		// whatever m_eCommandType is, using Reset values for anything not named; color, speed,
		// velocity and play state are not applied here.
		OlEffectControllerFallingFX		pController	= OmniLiveManager.I.InternalGetControllerFallingFX();

		pController.Create();
		pController.Reset();
		pController.SetTexture(m_sTexId);
		pController.SetItemSize(m_fItemSize);
		pController.SetRandomColor(m_pRandomColor);
		pController.SetEmmisisonRate(m_fEmissionRate);
		pController.SetPosition(m_vPosition);
		pController.SetShapeBox(m_vShapeBoxSize);
		pController.SetShader(m_eShaderMode);
	}

	//--------------------------------------------------------
	/// 処理
	//--------------------------------------------------------
	public void Exec(float fElapsedTime)
	{
		OlEffectControllerFallingFX		pController	= OmniLiveManager.I.InternalGetControllerFallingFX();

		// ない
		if( !pController.CheckCreate() )
		{
			// Without a created effect the line is dropped, so a fallingFX line only has an effect
			// after a fallingFXCreate has fired.
			return;
		}

		// Computed before the switch but passed only to the three tween cases, together with the
		// time elapsed since the trigger.
		bool	bOverWrite	= _IsOverrideTweenTime(fElapsedTime);

		switch(m_eCommandType)
		{
		// NONE comes from a line with only duration or easing arguments, and such a line changes
		// nothing.
		default:
		case eCOMMAND_TYPE.NONE:
			break;

		case eCOMMAND_TYPE.COLOR:
			pController.TweenColor(m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bOverWrite, fElapsedTime);
			break;

		case eCOMMAND_TYPE.RANDOM_COLOR:
			pController.SetRandomColor(m_pRandomColor);
			break;

		case eCOMMAND_TYPE.POSITION:
			pController.SetPosition(m_vPosition);
			break;

		// 空間
		case eCOMMAND_TYPE.SHAPE_BOX_SIZE:
			pController.SetShapeBox(m_vShapeBoxSize);
			break;

		case eCOMMAND_TYPE.PLAY_SPEED:
			pController.TweenSpeed(m_fSpeed, m_fDuration, m_bEaseIn, m_fEaseVal, bOverWrite, fElapsedTime);
			break;

		case eCOMMAND_TYPE.VECTOR:
			if( m_eVelocityCurveMode == ParticleSystemCurveMode.Curve )
			{
				pController.SetVelocityLifetimeCurve();
			}
			else
			{
				pController.SetVelocityLifetimeConst(m_vVector);
			}
			break;

		case eCOMMAND_TYPE.EMISSION_RATE:
			pController.SetEmmisisonRate(m_fEmissionRate);
			break;

		case eCOMMAND_TYPE.ITEM_SIZE:
			pController.TweenItemSize(m_fItemSize, m_fDuration, m_bEaseIn, m_fEaseVal, bOverWrite, fElapsedTime);
			break;

		case eCOMMAND_TYPE.TEXTURE:
			pController.SetTexture(m_sTexId);
			break;

		case eCOMMAND_TYPE.PLAY:
			if(m_bPlay)
			{
				pController.Play();
			}
			else
			{
				pController.Stop();
			}
			break;

		case eCOMMAND_TYPE.BLEND:
			pController.SetShader(m_eShaderMode);
			break;
		}
	}
}
