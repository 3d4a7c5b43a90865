/*
 * Holds particle shape settings and, in Internal_MainUpdate, applies them to a ParticleSystem
 * through a legacy Animation clip. Each setting has a two-key constant curve. On each update where
 * allowOverride is set and both the Animation and the clip are present, the method writes the
 * current field values into those curves. It then binds the curves to ShapeModule properties on
 * the clip and plays the clip at full weight on a high layer. With allowOverride off, the clip is
 * removed instead. Boolean settings are passed as 1 or 0.
 */
using UnityEngine;

public class OmniParticleShapeModule  {
    /// <summary>
    /// Name the clip is registered under on the Animation, used to add, find and remove it.
    /// </summary>
    public static string s_CLIPNAME = "OmniParticle_ShapeModule";
    
    public bool allowOverride;                 
    public bool enabled = true;            
    public float angle;                   
    public float arc;                          
    public Vector3 box = new Vector3();                             
    public float length;                    
    public float radius;                   
    public bool randomDirection;

    /// <summary>
    /// Constant curves with keys at times 0 and 1; only their values change, so sampling at any
    /// clip time returns the current setting.
    /// </summary>
    private  AnimationCurve pCurveEnabled = OmniAnimationCurve.CreateCurve_Constant(1.0f);
    private  AnimationCurve pCurveAngle = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    private  AnimationCurve pCurveArc = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    private  AnimationCurve pCurveBox_X = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    private  AnimationCurve pCurveBox_Y = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    private  AnimationCurve pCurveBox_Z = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    private  AnimationCurve pCurveLength = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    private  AnimationCurve pCurveRadius = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    private  AnimationCurve pCurveRandDir = OmniAnimationCurve.CreateCurve_Constant(0.0f);
    
    /// <summary>
    /// Both must be non-null for Internal_MainUpdate to apply anything.
    /// </summary>
    private Animation pAnimLegacy;
    private AnimationClip pClip;

    public OmniParticleShapeModule() {
        // empty
    }

    public void Internal_Init(ParticleSystem pParticle) {
        // empty
    }
    
    /// <summary>
    /// AnimationCurve.keys returns a copy, so the edited array must be assigned back for the change
    /// to take effect; a null curve is ignored.
    /// </summary>
    private void _SetCurveKeyVal(AnimationCurve pCurve, float fNewVal) {
        if (pCurve != null) {
            Keyframe[] pKeys = pCurve.keys;
            for (int i = 0; i < pKeys.Length; ++i) {
                pKeys[i].value = fNewVal;
            }
            pCurve.keys = pKeys;
        }
        else {
            // empty
        }
    }
    
    public void Internal_MainUpdate() {

        if (allowOverride) {
            if (pAnimLegacy != null && pClip != null) {
                
                // * 1.0f set param each time has problem, getvalue is error, so we need set aniclip each time
                _SetCurveKeyVal(pCurveEnabled, enabled ? 1.0f : 0f);
                _SetCurveKeyVal(pCurveAngle, angle);
                _SetCurveKeyVal(pCurveArc, arc);
                
                Vector3 vBox = box;
                _SetCurveKeyVal(pCurveBox_X, vBox.x);
                _SetCurveKeyVal(pCurveBox_Y, vBox.y);
                _SetCurveKeyVal(pCurveBox_Z, vBox.z);
                
                _SetCurveKeyVal(pCurveLength, length);
                _SetCurveKeyVal(pCurveRadius, radius);
                _SetCurveKeyVal(pCurveRandDir, randomDirection ? 1.0f : 0f);
                
                // Clearing first leaves exactly the nine bindings set below on the clip.
                pClip.ClearCurves();
                
                // An empty path binds to the ParticleSystem on the same object as the Animation,
                // and the property names address its ShapeModule fields.
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.enabled", pCurveEnabled);
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.angle", pCurveAngle);
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.arc", pCurveArc);
                 
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.boxX", pCurveBox_X);
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.boxY", pCurveBox_Y);
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.boxZ", pCurveBox_Z);

                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.length", pCurveLength);
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.radius", pCurveRadius);
                pClip.SetCurve(string.Empty, typeof(ParticleSystem), "ShapeModule.randomDirection", pCurveRandDir);

                // The clip is added only once, and later calls reuse the same clip object, whose
                // curves have just been replaced.
                if (pAnimLegacy.GetClip(s_CLIPNAME) == null) {
                    pAnimLegacy.AddClip(pClip, s_CLIPNAME);
                }

                const int nPriority = 999;// animation layer priority.
                pAnimLegacy[s_CLIPNAME].layer = nPriority;
                // A target weight of 1 with a fade length of 0 applies the clip at full weight
                // immediately.
                pAnimLegacy.Blend(s_CLIPNAME, 1.0f, 0.0f);
            }
        }
        else {
            // Turning the override off removes the clip so it no longer drives the shape settings.
            if (pAnimLegacy != null && pAnimLegacy.GetClip(s_CLIPNAME) != null) {
                pAnimLegacy.RemoveClip(s_CLIPNAME);
            }
        }
    }
}
