/*
 * Builds Unity AnimationCurve objects for common shapes over the time range 0 to 1: constants,
 * alternating sine and cosine waves, a hump or dip, ease-in, ease-out and straight lines. Each
 * public CreateCurve_ method calls a private _CreateKeys_ helper and wraps the returned keyframe
 * array in a new curve. The wave helpers place alternating -1 and 1 keys whose tangents stay at
 * zero, so each key is a flat turning point and the curve eases between keys. The parabola and
 * easing helpers reuse the sine keys. They then shift the key times by a whole unit or rewrite key
 * values to select the part of the wave they need. No state is kept between calls.
 */
using System;
using UnityEngine;

public class OmniAnimationCurve  {
    /// <summary>
    /// These values are cast to int and stored in Keyframe.tangentMode; this class uses only
    /// Broken, for the straight-line keys.
    /// </summary>
    public enum TangentMode {
        Auto = 10,
        FreeSmooth = 0,
        Flat = 0,
        Broken = 1,
    }

    public OmniAnimationCurve() {
        // empty
    }

    /// <summary>
    /// Two keys with the same value at times 0 and 1 give a flat line, so sampling anywhere between
    /// them returns fConstValue.
    /// </summary>
    private static Keyframe[] _CreateKeys_Constant(float fConstValue) {
        Keyframe[] pKeys = new Keyframe[2];
        pKeys[0] = new Keyframe(0.0f, fConstValue);
        pKeys[1] = new Keyframe(1.0f, fConstValue);
        return pKeys;
    }

    /// <summary>
    /// Returns null for a non-positive interval. fInterval sets how many half-periods fit in one
    /// unit of time, because keys are 1/(2*fInterval) apart. The key count is four times fInterval
    /// rounded up to a whole number, and is at least 4. For example, fInterval 2 gives 8 keys at
    /// times -0.125, 0.125, ... 1.625 with values -1, 1, -1, ...
    /// </summary>
    private static Keyframe[] _CreateKeys_Sin(float fInterval) {
        if (fInterval <= 0.0f) {
            return null;
        }

        int nFixRate = 1;
        if (fInterval > 1.0f) {
            // Rounds fInterval up, so 2.5 becomes 3 while 2.0 stays 2.
            nFixRate = (int)fInterval;
            nFixRate = (fInterval - nFixRate > 0.0f) ? (nFixRate + 1) : nFixRate;
        }
            
        int nKeyNum = 4 * nFixRate;
        Keyframe[] pKeys = new Keyframe[nKeyNum];
        
        float fTimeInterval = 1.0f / (2.0f * fInterval);
        // Starting half a step before 0 puts a trough before time 0 and the first peak at
        // 1/(4*fInterval), so time 0 falls midway between them at value 0.
        float fTime = -0.5f * fTimeInterval;
        
        for (int i = 0; i < nKeyNum; ++i) { 
            // Even keys are troughs and odd keys are peaks; keys built from time and value alone
            // have zero tangents, so each one is a flat extreme.
            float fValue = ((i % 2) == 0) ? (-1.0f) : 1.0f;
            pKeys[i] = new Keyframe(fTime, fValue);
            fTime += fTimeInterval;
        }
        
        return pKeys;
    }

    /// <summary>
    /// Uses the same key count and spacing as _CreateKeys_Sin but starts at time 0 with a peak. For
    /// example, fInterval 1 gives keys at 0, 0.5, 1, 1.5 with values 1, -1, 1, -1.
    /// </summary>
    private static Keyframe[] _CreateKeys_Cos(float fInterval) {
        if (fInterval <= 0.0f) {
            return null;
        }

        int nFixRate = 1;
        if (fInterval > 1.0f) {
            nFixRate = (int)fInterval;
            nFixRate = (fInterval - nFixRate > 0.0f) ? (nFixRate + 1) : nFixRate;
        }
            
        int nKeyNum = 4 * nFixRate;
        Keyframe[] pKeys = new Keyframe[nKeyNum];
        
        float fTimeInterval = 1.0f / (2.0f * fInterval);
        float fTime = 0.0f;
        
        for (int i = 0; i < nKeyNum; ++i) { 
            
            float fValue = ((i % 2) == 0)? 1.0f : (-1.0f);
            pKeys[i] = new Keyframe(fTime, fValue);
            fTime += fTimeInterval;
        }
        
        return pKeys;
    }

    /// <summary>
    /// The sine keys for fInterval 0.5 are -1, 1, -1, 1 at times -0.5, 0.5, 1.5, 2.5. Over 0 to 1
    /// the curve therefore rises from 0 to 1 at 0.5 and falls back to 0, a hump. Moving every key
    /// one unit earlier puts a trough at 0.5 instead, which gives a dip.
    /// </summary>
    private static Keyframe[] _CreateKeys_Parabola(bool bConvex) {
        Keyframe[] pKeys = _CreateKeys_Sin(0.5f);
        if (!bConvex) {
            for (int i = 0; i < pKeys.Length; ++i) {
                pKeys[i].time--;
            }
        }
        return pKeys;
    }

    /// <summary>
    /// Starts from the sine keys for fInterval 0.25: values -1, 1, -1, 1 at times -1, 1, 3, 5. When
    /// ascending, 0 to 1 is the second half of the rise, so the curve starts at 0 and flattens into
    /// 1. Moving all keys one unit earlier puts the peak at 0, so the curve starts flat at 1 and
    /// falls to 0 at time 1.
    /// </summary>
    private static Keyframe[] _CreateKeys_EaseOut(bool bAscend = true, bool bRangeNegative = false) {
        Keyframe[] pKeys = _CreateKeys_Sin(0.25f);
        
        if (!bAscend) {
            for (int i = 0; i < pKeys.Length; ++i) {
                pKeys[i].time--;
            }
        }

        // Lowering keys 0 and 2 to -3 moves the midpoint of each -3 to 1 segment to -1. The range
        // therefore becomes -1 to 1: ascending runs -1 to 1, and descending runs 1 to -1.
        if (bRangeNegative) {
            pKeys[0].value = -3.0f;
            pKeys[2].value = -3.0f;
        }

        return pKeys;
    }

    /// <summary>
    /// Shifts the ease-out keys one unit the other way, so the flat end of the wave lands at time 0
    /// for ascending and at time 1 for descending. Ascending keys become -1, 1, ... at times 0, 2,
    /// ..., so the curve starts flat at -1 and reaches 0 at time 1. Descending keys sit at times
    /// -3, -1, 1, 3, so the curve runs from 0 down to a flat -1.
    /// </summary>
    private static Keyframe[] _CreateKeys_EaseIn(bool bAscend = true, bool bRangeNegative = false) {
        Keyframe[] pKeys = null;
        if (bAscend) {
            pKeys = _CreateKeys_EaseOut(bAscend, false);
            for (int i = 0; i < pKeys.Length; ++i) {
                pKeys[i].time++;
            }
        }
        else {
            pKeys = _CreateKeys_EaseOut(bAscend, false);
            for (int i = 0; i < pKeys.Length; ++i) {
                pKeys[i].time--;
            }
        }
        
        // Raising keys 1 and 3 to 3 makes the range -1 to 1, because the segment between -1 and 3
        // passes 1 at its midpoint. Otherwise adding 1 to every value maps the -1 to 0 range onto
        // 0 to 1.
        if (bRangeNegative) {
            pKeys[1].value = 3.0f;
            pKeys[3].value = 3.0f;
        }
        else {
            for (int i = 0; i < pKeys.Length; ++i) {
                pKeys[i].value += 1.0f;
            }
        }
        
        return pKeys;
    }

    /// <summary>
    /// Two keys at times 0 and 1 get both tangents set to the line's slope, so the segment between
    /// them is exactly straight. The slope is the tangent of the angle: 45 degrees gives 1 for the
    /// 0 to 1 range, and atan(2) gives back 2 for the -1 to 1 range. Descending curves negate the
    /// angle.
    /// </summary>
    private static Keyframe[] _CreateKeys_Linear(bool bAscend = true, bool bRangeNegative = false) {
        Keyframe[] pKeys = new Keyframe[2];
        
        float fMinValue = (bRangeNegative)? (-1.0f) : 0.0f;
        float fDegree = 45.0f;
        if (bRangeNegative) {
            // 2/1 is integer division and equals 2, so this is atan(2), about 63.4 degrees.
            fDegree = (float)Math.Atan(2/1) * Mathf.Rad2Deg;         
        }
        
        if (bAscend) {             
            pKeys[0] = new Keyframe(0.0f, fMinValue);
            pKeys[1] = new Keyframe(1.0f, 1.0f);
            
            pKeys[0].outTangent = pKeys[0].inTangent = Mathf.Tan(Mathf.Deg2Rad * fDegree);
            pKeys[1].outTangent = pKeys[1].inTangent = Mathf.Tan(Mathf.Deg2Rad * fDegree);
        }
        else {
            pKeys[0] = new Keyframe(0.0f, 1.0f);
            pKeys[1] = new Keyframe(1.0f, fMinValue);
            
            pKeys[0].outTangent = pKeys[0].inTangent = Mathf.Tan(Mathf.Deg2Rad * (-fDegree));
            pKeys[1].outTangent = pKeys[1].inTangent = Mathf.Tan(Mathf.Deg2Rad * (-fDegree));
        }
        
        pKeys[0].tangentMode = (int)TangentMode.Broken;
        pKeys[1].tangentMode = (int)TangentMode.Broken;
        
        return pKeys;
    }

    /// <summary>
    /// Each CreateCurve_ method wraps its helper's keys in a new AnimationCurve; for Sin and Cos, a
    /// non-positive fInterval means the constructor receives a null key array.
    /// </summary>
    public static AnimationCurve CreateCurve_Constant(float fConstValue) {
        Keyframe[] pKeys = _CreateKeys_Constant(fConstValue);
        
        AnimationCurve pCurve = new AnimationCurve(pKeys);
        return pCurve;
    }

    public static AnimationCurve CreateCurve_Sin(float fInterval) {
        Keyframe[] pKeys = _CreateKeys_Sin(fInterval);
        
        AnimationCurve pCurve = new AnimationCurve(pKeys);
        return pCurve;
    }

    public static AnimationCurve CreateCurve_Cos(float fInterval) {
        Keyframe[] pKeys = _CreateKeys_Cos(fInterval);
        
        AnimationCurve pCurve = new AnimationCurve(pKeys);
        return pCurve;
    }

    public static AnimationCurve CreateCurve_Parabola(bool bConvex) {
        Keyframe[] pKeys = _CreateKeys_Parabola(bConvex);
        
        AnimationCurve pCurve = new AnimationCurve(pKeys);
        return pCurve;
    }

    public static AnimationCurve CreateCurve_EaseIn(bool bAscend, bool bRangeNegative) {
        Keyframe[] pKeys = _CreateKeys_EaseIn(bAscend, bRangeNegative);
        
        AnimationCurve pCurve = new AnimationCurve(pKeys);
        return pCurve;
    }

    public static AnimationCurve CreateCurve_EaseOut(bool bAscend, bool bRangeNegative) {
        Keyframe[] pKeys = _CreateKeys_EaseOut(bAscend, bRangeNegative);
        
        AnimationCurve pCurve = new AnimationCurve(pKeys);
        return pCurve;
    }

    public static AnimationCurve CreateCurve_Linear(bool bAscend, bool bRangeNegative) {
        Keyframe[] pKeys = _CreateKeys_Linear(bAscend, bRangeNegative);
        
        AnimationCurve pCurve = new AnimationCurve(pKeys);
        return pCurve;
    }
}
