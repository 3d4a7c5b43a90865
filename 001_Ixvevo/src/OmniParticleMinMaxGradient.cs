/*
 * Mirrors Unity's ParticleSystem.MinMaxGradient as a class holding either one or two colors, or
 * one or two gradients. The setters store the values, set isColorConstant and record a mode, and
 * FromParticleMinMaxGradient feeds a Unity value into those setters. ToParticleMinMaxGradient
 * chooses colors or gradients from isColorConstant, builds a new Unity value, and then applies the
 * recorded mode.
 */
using UnityEngine;

public class OmniParticleMinMaxGradient {
    enum eMODE {
        SINGLE_COLOR,
        SINGLE_GRADIENT,
        TWO_COLORS,
        TWO_GRADIENTS,
    }

    public OmniParticleMinMaxGradient() {
        // empty
    }

    public OmniParticleMinMaxGradient(Color pColor) {
        SetConstant(pColor);
    }

    public OmniParticleMinMaxGradient(Color pColMin, Color pColMax) {
        SetConstant(pColMin, pColMax);
    }

    public OmniParticleMinMaxGradient(Gradient pGradient) {
        SetGradient(pGradient);
    }

    public OmniParticleMinMaxGradient(Gradient pMin, Gradient pMax) {
        SetGradient(pMin, pMax);
    }

    public OmniParticleMinMaxGradient(ParticleSystem.MinMaxGradient pIn) {
        FromParticleMinMaxGradient(pIn);
    }

    /// <summary>
    /// Calls the two-color overload first and then replaces its TWO_COLORS mode, so this order
    /// matters.
    /// </summary>
    public void SetConstant(Color pColor) {
        SetConstant(pColor, pColor);
        eMode = eMODE.SINGLE_COLOR;
    }

    public void SetConstant(Color pColMin, Color pColMax) {
        colorMin = pColMin;
        colorMax = pColMax;
        isColorConstant = true;
        eMode = eMODE.TWO_COLORS;
    }

    public void SetGradient(Gradient pGradient) {
        // The single gradient fills both min and max before the mode is narrowed to
        // SINGLE_GRADIENT.
        SetGradient(pGradient, pGradient);
        eMode = eMODE.SINGLE_GRADIENT;
    }

    public void SetGradient(Gradient pMin, Gradient pMax) {
        gradientMin = pMin;
        gradientMax = pMax;
        isColorConstant = false;
        eMode = eMODE.TWO_GRADIENTS;
    }

    public Color GetConstantMin() {
        return colorMin;
    }

    public Color GetConstantMax() {
        return colorMax;
    }

    public Gradient GetGradientMin() {
        return gradientMin;
    }

    public Gradient GetGradientMax() {
        return gradientMax;
    }

    /// <summary>
    /// The result comes from the flag, not the mode. A default-constructed object reports false
    /// until SetConstant runs, so it converts as its two new Gradient objects.
    /// </summary>
    public bool IsConstant() {
        return isColorConstant;
    }

    /// <summary>
    /// The two-value Unity constructors set two-value modes, so this restores Color or Gradient
    /// mode when a single value was set.
    /// </summary>
    private void _SyncMode(ref ParticleSystem.MinMaxGradient pMinMaxGradient) {
        if (eMode == eMODE.SINGLE_COLOR) {
            pMinMaxGradient.mode = ParticleSystemGradientMode.Color;
        }
        else if (eMode == eMODE.TWO_COLORS) {
            pMinMaxGradient.mode = ParticleSystemGradientMode.TwoColors;
        }
        else if (eMode == eMODE.SINGLE_GRADIENT) {
            pMinMaxGradient.mode = ParticleSystemGradientMode.Gradient;
        }
        else if (eMode == eMODE.TWO_GRADIENTS) {
            pMinMaxGradient.mode = ParticleSystemGradientMode.TwoGradients;
        }
    }
    
    public ParticleSystem.MinMaxGradient ToParticleMinMaxGradient() {
        ParticleSystem.MinMaxGradient pMinMaxGradient;
        if (IsConstant()) {
            pMinMaxGradient = new ParticleSystem.MinMaxGradient(colorMin, colorMax);
        }
        else {
            pMinMaxGradient = new ParticleSystem.MinMaxGradient(gradientMin, gradientMax);
        }
        _SyncMode(ref pMinMaxGradient);
        return pMinMaxGradient;
    }
    
    /// <summary>
    /// Each Unity mode goes to the matching setter, and any unrecognized mode falls back to a
    /// single color.
    /// </summary>
    public void FromParticleMinMaxGradient(ParticleSystem.MinMaxGradient pIn) {
        if (pIn.mode == ParticleSystemGradientMode.Color) {
            SetConstant(pIn.colorMin);
        }
        else if (pIn.mode == ParticleSystemGradientMode.Gradient) {
            SetGradient(pIn.gradientMin);
        }
        else if (pIn.mode == ParticleSystemGradientMode.TwoColors) {
            SetConstant(pIn.colorMin, pIn.colorMax);
        }
        else if (pIn.mode == ParticleSystemGradientMode.TwoGradients) {
            SetGradient(pIn.gradientMin, pIn.gradientMax);
        }
        else {
            SetConstant(pIn.colorMin);
        }
    }

    /// <summary>
    /// Chooses which pair ToParticleMinMaxGradient uses; the setters keep it in step with eMode.
    /// </summary>
    private bool isColorConstant;
    private eMODE eMode = eMODE.SINGLE_COLOR;

    private Color colorMax = Color.white;
    private Color colorMin = Color.white;

    private Gradient gradientMax = new Gradient();
    private Gradient gradientMin = new Gradient();
}
