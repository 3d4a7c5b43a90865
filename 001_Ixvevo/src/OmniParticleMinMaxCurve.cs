/*
 * Mirrors Unity's ParticleSystem.MinMaxCurve as a class holding either one or two constants, or
 * one or two curves with a scalar. The setters record values and a mode, and
 * FromParticleMinMaxCurve feeds a Unity value into those setters. The To methods build a new Unity
 * value and then copy the recorded mode onto it. Whether the value is constant is not read from
 * the mode. Instead it is inferred from the constants: curve setters store min as float.MaxValue
 * and max as float.MinValue, which makes IsConstant false.
 */
using UnityEngine;

public class OmniParticleMinMaxCurve  {
    enum eMODE {
        SINGLE_CONSTANT,
        SINGLE_CURVE,
        TWO_CONSTANTS,
        TWO_CURVES,
    }

    public OmniParticleMinMaxCurve() {
        // empty
    }

    public OmniParticleMinMaxCurve(float fConstantValue) {
        SetConstant(fConstantValue);
    }

    public OmniParticleMinMaxCurve(float fMin, float fMax) {
        SetConstant(fMin, fMax);
    }

    public OmniParticleMinMaxCurve(float fScalar, AnimationCurve pMinMaxCurve) {
        SetCurve(fScalar, pMinMaxCurve);
    }

    public OmniParticleMinMaxCurve(float fScalar, AnimationCurve pMinCurve, AnimationCurve pMaxCurve) {
        SetCurve(fScalar, pMinCurve, pMaxCurve);
    }

    public OmniParticleMinMaxCurve(ParticleSystem.MinMaxCurve pIn) {
        FromParticleMinMaxCurve(pIn);
    }

    /// <summary>
    /// Calls the two-value overload first and then overwrites its TWO_CONSTANTS mode, so the order
    /// of these two lines matters.
    /// </summary>
    public void SetConstant(float fConstantValue) {
        SetConstant(fConstantValue, fConstantValue);
        eMode = eMODE.SINGLE_CONSTANT;
    }

    /// <summary>
    /// IsConstant relies on fMin &lt;= fMax, so callers pass the smaller value first.
    /// </summary>
    public void SetConstant(float fMin, float fMax) {
        constantMin = fMin;
        constantMax = fMax;
        eMode = eMODE.TWO_CONSTANTS;
    }

    public void SetCurve(float fScalar, AnimationCurve pMinMaxCurve) {
        // As with SetConstant, the single curve fills both min and max before the mode is
        // narrowed.
        SetCurve(fScalar, pMinMaxCurve, pMinMaxCurve);
        eMode = eMODE.SINGLE_CURVE;
    }

    public void SetCurve(float fScalar, AnimationCurve pMinCurve, AnimationCurve pMaxCurve) {
        curveScalar = fScalar;
        curveMin = pMinCurve;
        curveMax = pMaxCurve;
        
        // Storing a min above the max marks the object as curve-based for IsConstant.
        constantMax = float.MinValue;
        constantMin = float.MaxValue;
        eMode = eMODE.TWO_CURVES;
    }

    public float GetConstantMin()
    {
        return constantMin;
    }

    public float GetConstantMax() {
        return constantMax;
    }

    public AnimationCurve GetCurveMin() {
        return curveMin;
    }

    public AnimationCurve GetCurveMax() {
        return curveMax;
    }

    public float GetCurveScalar() {
        return curveScalar;
    }

    /// <summary>
    /// True after SetConstant with min &lt;= max. False after SetCurve, and false for a
    /// default-constructed object, whose fields start with the same inverted pair.
    /// </summary>
    public bool IsConstant() {
        return (constantMin <= constantMax);
    }

    /// <summary>
    /// The Unity constructors used by the To methods pick two-value modes, so this restores the
    /// single constant or single curve mode when one was set.
    /// </summary>
    private void _SyncMode(ref ParticleSystem.MinMaxCurve pMinMaxCurve) {
        if (eMode == eMODE.SINGLE_CONSTANT) {
            pMinMaxCurve.mode = ParticleSystemCurveMode.Constant;
        }
        else if (eMode == eMODE.TWO_CONSTANTS) {
            pMinMaxCurve.mode = ParticleSystemCurveMode.TwoConstants;
        }
        else if (eMode == eMODE.SINGLE_CURVE) {
            pMinMaxCurve.mode = ParticleSystemCurveMode.Curve;
        }
        else if (eMode == eMODE.TWO_CURVES) {
            pMinMaxCurve.mode = ParticleSystemCurveMode.TwoCurves;
        }
    }

    public ParticleSystem.MinMaxCurve ToParticleMinMaxCurve() {
        ParticleSystem.MinMaxCurve pMinMaxCurve;
        if (IsConstant()) {
            pMinMaxCurve = new ParticleSystem.MinMaxCurve(constantMin, constantMax);
        }
        else {
            pMinMaxCurve = new ParticleSystem.MinMaxCurve(curveScalar, curveMin, curveMax);
        }
        
        _SyncMode(ref pMinMaxCurve);
        return pMinMaxCurve;
    }

    /// <summary>
    /// Treats stored values as degrees. It converts the constants, or for curves only the scalar,
    /// by multiplying by pi/180, so 90 becomes about 1.5708 while curve shapes stay unchanged.
    /// </summary>
    public ParticleSystem.MinMaxCurve ToParticleMinMaxCurve_Radian() {
        ParticleSystem.MinMaxCurve pMinMaxCurve;
        if (IsConstant()) {
            float fRadMin = constantMin / 180f * Mathf.PI;
            float fRadMax = constantMax / 180f * Mathf.PI;
            
            pMinMaxCurve = new ParticleSystem.MinMaxCurve(fRadMin, fRadMax);
        }
        else {
            float fRadScalar = curveScalar / 180f * Mathf.PI;
            pMinMaxCurve = new ParticleSystem.MinMaxCurve(fRadScalar, curveMin, curveMax);         
        }
        
        _SyncMode(ref pMinMaxCurve);
        return pMinMaxCurve;
    }
    
    /// <summary>
    /// Each Unity mode goes to the matching setter, a single curve arrives as both min and max, and
    /// any other mode falls back to one constant.
    /// </summary>
    public void FromParticleMinMaxCurve(ParticleSystem.MinMaxCurve pIn) 
    {
        if (pIn.mode == ParticleSystemCurveMode.Constant) {
            SetConstant(pIn.constant);
        }
        else if (pIn.mode == ParticleSystemCurveMode.Curve) {
            SetCurve(pIn.curveScalar, pIn.curve);
        }
        else if (pIn.mode == ParticleSystemCurveMode.TwoConstants) {
            SetConstant(pIn.constantMin, pIn.constantMax);
        }
        else if (pIn.mode == ParticleSystemCurveMode.TwoCurves) {
            SetCurve(pIn.curveScalar, pIn.curveMin, pIn.curveMax);
        }
        else {
            SetConstant(pIn.constant);
        }
    }

    /// <summary>
    /// Written by every setter and read only by _SyncMode.
    /// </summary>
    private eMODE eMode = eMODE.SINGLE_CONSTANT;

    /// <summary>
    /// Min starts above max, which IsConstant reads as curve mode until a SetConstant call.
    /// </summary>
    private float constantMax = float.MinValue;
    private float constantMin = float.MaxValue;

    private AnimationCurve curveMax = new AnimationCurve();
    private AnimationCurve curveMin = new AnimationCurve();

    /// <summary>
    /// Multiplier applied to the curves, and 1 until SetCurve runs.
    /// </summary>
    private float curveScalar = 1.0f;
}
