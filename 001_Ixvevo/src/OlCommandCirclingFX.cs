/*
 * Handles two commands for the floor circling effect. circlingFX spawns an effect under an id, or
 * tweens, fades or pauses an existing one. circlingFXSetPos places an effect at a world position
 * or relative to a character. Each parse handler resets the shared fields and picks an
 * m_eCommandType from the fields it sees, and the matching exec handler then calls
 * OlFloorControllerCirclingFX from OmniLiveManager for that one case. Both commands share all
 * fields, so each parse must be followed by its own exec.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlCommandCirclingFX : OlCommandBase {
	//==============================================================
	//Integer
	//==============================================================
	//==============================================================
	//Float
	//==============================================================
	//==============================================================
	//Bool
	//==============================================================
	//==============================================================
	//構造体
	//==============================================================
	//==============================================================
	//定数
	//==============================================================
	public enum eCOMMAND_TYPE {
        NONE = 0,
        /// <summary>
        /// Spawns a new effect; this type is set whenever a type field is present.
        /// </summary>
        SPWAN,
        TWEEN_COLOR,
        TWEEN_ROT_SPEED,
        TWEEN_SIZE,
        TWEEN_CIRCLE_RADIUS,
        TWEEN_CIRCLE_SPEED,
        TWEEN_FADE_IN,
        TWEEN_FADE_OUT,
        PAUSE,
        /// <summary>
        /// Only ParseSetPosArgs produces the two SET_POSITION values; only ParseArgs produces the
        /// others.
        /// </summary>
        SET_POSITION_WORLD,
        SET_POSITION_CHARA,
    };

    //==============================================================
    //保持インスタンス
    //==============================================================
    // Random, Circle, CircleSin
    private OlFloorCirclingFXParticle.ePARTICLE_TYPE m_eSpawnType;
    /// <summary>
    /// -1 stands for id=all or no id at all. A spawn under -1 does nothing, while tweens, fades and
    /// pause pass -1 to the controller without the existence check.
    /// </summary>
    private int m_sID = -1;
    private Color m_Color = Color.white;
    private int m_sTextureId;
    private float m_fSize = 1.0f;
    private float m_fItemInitRot;
    private float m_fItemRotSpd;
    private int m_sItemNum = 1;

    private float m_fCircleInitRot;
    private float m_fCircleSpd;
    private float m_fCircleRadius;
    private float m_fRadiusChangeSpd;
    private float m_fMinRadius;

    private float m_fSpawnRate = 10.0f;
    private float m_fSpawnAreaSizeX = 1.0f;
    private float m_fSpawnAreaSizeZ = 1.0f;
    private float m_fLifeTime = 1.0f;

    private bool m_bFadeInOut = false;
    private bool m_bOnEndDiscard = false;
    private float m_fDuration = 0f;
    private bool m_bEaseIn = false;
    private float m_fEaseVal = 1f;
    private bool m_bPause = false;

    private float m_fPosX;
    private float m_fPosZ;
    private float m_fOffsetX;
    private float m_fOffsetZ;
    private int m_sCharaId = -1;

    private OlCommandCirclingFX.eCOMMAND_TYPE m_eCommandType;

    /// <summary>
    /// Passed to SetShader after a spawn; it stays true unless a blend field gives something other
    /// than additive.
    /// </summary>
    private bool m_bShaderAddtive = true;

    //==============================================================
    //公開メソッド
    //==============================================================
    /// <summary>avcallや標準コマンド登録用</summary>
    public override void RegisterCommandToManager() {
		OlCommandManager.RegisterCommand("circlingFX", ParseArgs, Exec);
        OlCommandManager.RegisterCommand("circlingFXSetPos", ParseSetPosArgs, ExecSetPos);
	}

	/// <summary>コマンドパラメータ群リセット</summary>
	public void Reset() {
		// Every field is reset, including the spawn type and command type, so nothing from an
		// earlier circlingFX or circlingFXSetPos command carries over.
		m_sID = -1;
		m_Color = Color.white;
		m_sTextureId = 0;
		m_fSize = 1.0f;
        m_sCharaId = -1;
        m_fOffsetX = 0;
        m_fOffsetZ = 0;

        m_fItemInitRot = 0;
        m_fItemRotSpd = 0;
        m_sItemNum = 1;

        m_fCircleInitRot = 0;
        m_fCircleSpd = 0;
        m_fCircleRadius = 0;
        m_fRadiusChangeSpd = 0;
        m_fMinRadius = 0;


        m_fSpawnRate = 10.0f;
        m_fSpawnAreaSizeX = 1.0f;
        m_fSpawnAreaSizeZ = 1.0f;
        m_fLifeTime = 1.0f;

        m_bFadeInOut = false;
		m_bOnEndDiscard = false;
		m_bPause = false;
        m_fDuration = 0f;
        m_bEaseIn = false;
        m_fEaseVal = 1f;

        m_eCommandType = eCOMMAND_TYPE.NONE;
        m_eSpawnType = OlFloorCirclingFXParticle.ePARTICLE_TYPE.NONE;

        m_fPosX = 0;
        m_fPosZ = 0;

        m_bShaderAddtive = true;
	}

	/// <summary>可変長パラメータリスト評価</summary>
	/// <param name="pArgs">可変長パラメータリスト</param>
	public void ParseArgs(List<OlCommandParameter> pArgs) {
		Reset();
		for (int i = 0; i < pArgs.Count; i++) {
			if (pArgs[i].pField == "id") {
				if (pArgs[i].pValue.ToLower() == "all") {
					m_sID = -1;
				}
				else
				{
					m_sID = int.Parse(pArgs[i].pValue);
				}
			} else if ( pArgs[i].pField == "type") {
				string param = pArgs[i].pValue.ToLower();
				// A type field always forces SPWAN and overrides any tween type set by an earlier
				// field. Later fields set the type only while it is still NONE, so any command
				// with a type field spawns. An unknown type value still spawns but leaves
				// m_eSpawnType at NONE, so no movement pattern is set up.
				m_eCommandType = eCOMMAND_TYPE.SPWAN;
				if ( param == "circle") {
					m_eSpawnType = OlFloorCirclingFXParticle.ePARTICLE_TYPE.CIRCLE_MOVE;
				}
				else if (param == "circle_sin")
				{
					m_eSpawnType = OlFloorCirclingFXParticle.ePARTICLE_TYPE.SIN_CIRCLE_MOVE;
				} else if( param == "random_spawn") {
					m_eSpawnType = OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER;
				}
			} else if (pArgs[i].pField == "color") {
                // In a spawn command, color, size and itemRotSpd only feed AddEffect. Without a
                // type field, the first of these tween fields decides the command; e.g.
                // color=FF0000 size=2 tweens only the color.
                _SetCommandTypeIfNotSet(eCOMMAND_TYPE.TWEEN_COLOR);
				m_Color = OlDef.HexStringToColor(pArgs[i].pValue);
			} else if (pArgs[i].pField == "texId") {
				m_sTextureId = int.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "size" || pArgs[i].pField == "itemSize") {
                _SetCommandTypeIfNotSet(eCOMMAND_TYPE.TWEEN_SIZE);
                m_fSize = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "itemInitRot") {
				m_fItemInitRot = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "itemRotSpd") {
                _SetCommandTypeIfNotSet(eCOMMAND_TYPE.TWEEN_ROT_SPEED);
				m_fItemRotSpd = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "itemNum") {
				m_sItemNum = int.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "initCircleRot") {
				m_fCircleInitRot = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "circleSpd") {
                _SetCommandTypeIfNotSet(eCOMMAND_TYPE.TWEEN_CIRCLE_SPEED);
				m_fCircleSpd = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "circleRadius") {
                _SetCommandTypeIfNotSet(eCOMMAND_TYPE.TWEEN_CIRCLE_RADIUS);
				m_fCircleRadius = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "radiusChangeSpd") {
				m_fRadiusChangeSpd = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "minRadius") {
				m_fMinRadius = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "spawnRate") {
				m_fSpawnRate = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "spawnAreaSizeX") {
				m_fSpawnAreaSizeX = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "spawnAreaSizeZ") {
				m_fSpawnAreaSizeZ = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "itemLifeTime") {
				m_fLifeTime = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "fade") {
				// fade=in, in any case, fades in and any other value fades out; the first fade or
				// tween field still decides the command type.
				m_bFadeInOut = (pArgs[i].pValue.ToLower() == "in");
                if ( m_bFadeInOut) {
                    _SetCommandTypeIfNotSet(eCOMMAND_TYPE.TWEEN_FADE_IN);
                } else {
                    _SetCommandTypeIfNotSet(eCOMMAND_TYPE.TWEEN_FADE_OUT);
                }
			} else if (pArgs[i].pField == "onEndDiscard") {
				// Only FadeOut uses this.
				m_bOnEndDiscard = bool.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "pause") {
                _SetCommandTypeIfNotSet(eCOMMAND_TYPE.PAUSE);
                m_bPause = bool.Parse(pArgs[i].pValue);
            } else if (pArgs[i].pField == "duration") {
				m_fDuration = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "easeInOut") {
				m_bEaseIn = bool.Parse( pArgs[i].pValue );
			} else if ( pArgs[i].pField == "easeVal") {
				m_fEaseVal = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "blend") {
                m_bShaderAddtive = ( pArgs[i].pValue.ToLower() == "additive");
           } else {
            }
        }
    }

    /// <summary>
    /// Keeps the first command type chosen; later tween, fade or pause fields in the same list
    /// leave it unchanged.
    /// </summary>
    private void _SetCommandTypeIfNotSet(eCOMMAND_TYPE eCommand) {
        if (m_eCommandType == eCOMMAND_TYPE.NONE) {
            m_eCommandType = eCommand;
        }
    }

	public void Exec(float fElapsedTime) {
		OlFloorControllerCirclingFX controller = OmniLiveManager.I.InternalGetFloorControllerCirclingFX();

		// idがあるかの検札
		if (m_eCommandType != eCOMMAND_TYPE.SPWAN && !controller.CheckIDExist(m_sID) && (m_sID != -1))
		{
			// Returns when the command is not a spawn, the id is not -1, and the controller has no
			// effect with that id.
			return;
		}

		// True for an elapsed time above 0.025 seconds; it is handed with fElapsedTime to each
		// tween and fade.
		bool bOverrideTweenTime = _IsOverrideTweenTime(fElapsedTime);
		switch (m_eCommandType)
		{
			case eCOMMAND_TYPE.SPWAN:
				_SpawnEffect();
				break;
			case eCOMMAND_TYPE.TWEEN_FADE_IN:
				controller.FadeIn(m_sID, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
				break;
			case eCOMMAND_TYPE.TWEEN_FADE_OUT:
				controller.FadeOut(m_sID, m_fDuration, m_bEaseIn, m_fEaseVal, m_bOnEndDiscard, bOverrideTweenTime, fElapsedTime);
				break;
			case eCOMMAND_TYPE.TWEEN_COLOR:
				controller.TweenColor(m_sID, m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
				break;
			case eCOMMAND_TYPE.TWEEN_SIZE:
				controller.TweenSize(m_sID, m_fSize, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
				break;
			case eCOMMAND_TYPE.TWEEN_ROT_SPEED:
				controller.TweenRotateSpeed(m_sID, m_fItemRotSpd, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
				break;
			case eCOMMAND_TYPE.TWEEN_CIRCLE_RADIUS:
				controller.TweenCircleRange(m_sID, m_fCircleRadius, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
				break;
			case eCOMMAND_TYPE.TWEEN_CIRCLE_SPEED:
				controller.TweenCircleSpeed(m_sID, m_fCircleSpd, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
				break;
			case eCOMMAND_TYPE.PAUSE:
				controller.SetPause(m_sID, m_bPause);
				break;
			// NONE and the SET_POSITION values do nothing here.
			default:
				break;
		}
	}

	private void _SpawnEffect()
	{
		OlFloorControllerCirclingFX controller = OmniLiveManager.I.InternalGetFloorControllerCirclingFX();
		// A spawn needs an explicit id, and an id already in use is not spawned again.
		if (m_sID == -1) {
			return;
		}
		if (controller.CheckIDExist(m_sID)) {
			return;
		}

		// The effect is added first with its item settings, then given one movement pattern from
		// m_eSpawnType, then its blend mode, in that order.
		controller.AddEffect(m_sID, m_sTextureId, m_fItemInitRot, m_Color, m_fSize, m_fItemRotSpd);

		switch (m_eSpawnType)
		{
			case OlFloorCirclingFXParticle.ePARTICLE_TYPE.CIRCLE_MOVE:
				controller.InitCircleMove(m_sID, m_sItemNum, m_fCircleInitRot, m_fCircleSpd, m_fCircleRadius);
				break;
			case OlFloorCirclingFXParticle.ePARTICLE_TYPE.SIN_CIRCLE_MOVE:
				// The sine variant also takes the radius change speed and the minimum radius; the
				// other spawn types ignore those fields.
				controller.InitCircleSinMove(m_sID, m_sItemNum, m_fCircleInitRot, m_fCircleSpd, m_fCircleRadius, m_fRadiusChangeSpd, m_fMinRadius);
				break;
			case OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER:
				// The random spawner uses rate, area size and item life time instead of the circle
				// settings.
				controller.InitRandomSpawner(m_sID, m_fSpawnRate, m_fSpawnAreaSizeX, m_fSpawnAreaSizeZ, m_fLifeTime);
				break;
			default:
                break;
		}

        controller.SetShader(m_sID, m_bShaderAddtive);
    }

    /// <summary>
    /// Handles id as ParseArgs does. charaId selects the character mode and posX or posZ the world
    /// mode, and whichever comes last sets the command type. offsetX and offsetZ do not set the
    /// type, so they only matter together with charaId; any axis not given stays 0 from Reset.
    /// </summary>
    public void ParseSetPosArgs(List<OlCommandParameter> pArgs) {
        Reset();
        for (int i = 0; i < pArgs.Count; i++) {
            if (pArgs[i].pField == "id") {
                if (pArgs[i].pValue.ToLower() == "all") {
                    m_sID = -1;
                } else {
                    m_sID = int.Parse(pArgs[i].pValue);
                }
            } else if (pArgs[i].pField == "charaId") {
                m_eCommandType = eCOMMAND_TYPE.SET_POSITION_CHARA;
                m_sCharaId = int.Parse(pArgs[i].pValue);
            } else if (pArgs[i].pField == "offsetX") {
                m_fOffsetX = float.Parse(pArgs[i].pValue);
            } else if (pArgs[i].pField == "offsetZ") {
                m_fOffsetZ = float.Parse(pArgs[i].pValue);
            } else if (pArgs[i].pField == "posX") {
                m_eCommandType = eCOMMAND_TYPE.SET_POSITION_WORLD;
                m_fPosX = float.Parse(pArgs[i].pValue);
            } else if (pArgs[i].pField == "posZ") {
                m_eCommandType = eCOMMAND_TYPE.SET_POSITION_WORLD;
                m_fPosZ = float.Parse(pArgs[i].pValue);
            } else {
            }
        }
    }

    /// <summary>
    /// With no position field the command type stays NONE and nothing happens.
    /// </summary>
    public void ExecSetPos(float fElapsedTime) {
        OlFloorControllerCirclingFX controller = OmniLiveManager.I.InternalGetFloorControllerCirclingFX();

        // idがあるかの検札
        if (m_sID != -1 && !controller.CheckIDExist(m_sID)) {
            // Unlike Exec, id -1 skips the existence check and is passed to the controller
            // unchanged.
            return;
        }

        switch (m_eCommandType) {
            case eCOMMAND_TYPE.SET_POSITION_WORLD:
                controller.SetPositionByWorld(m_sID, m_fPosX, m_fPosZ);
                break;
            case eCOMMAND_TYPE.SET_POSITION_CHARA:
                controller.SetPositionByCharaOffset(m_sID, m_sCharaId, m_fOffsetX, m_fOffsetZ);
                break;
            default:
                break;
        }
    }
}
