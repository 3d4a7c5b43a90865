/*
 * Mirrors a Unity ParticleSystem's shape, emission and over-lifetime settings in editable wrapper
 * objects. Init must run first: it stores the system, caches its start color, copies shape and
 * emission state, and turns the velocity, color, size and rotation wrappers off while seeding size
 * and rotation from the start values. Callers then edit the public module fields and call
 * ApplyToParticleSystem, which writes them back into the stored system. Private helpers sample
 * min/max curves and gradients, choosing between the two bounds with a value derived from a seed.
 */
using UnityEngine;

public class OmniParticleModules
{
	public enum eCurveMode
	{
		Curve,
		Constant
	}

	/// <summary>
	/// Set by Init and read by ApplyToParticleSystem; stays null until Init runs.
	/// </summary>
	private ParticleSystem m_pSystem;

	public OmniParticleShapeModule shape = new OmniParticleShapeModule();

	public OmniParticleEmissionModule emission = new OmniParticleEmissionModule();

	public OmniParticleVelocityOverLifetimeModule velocityOverLifetime = new OmniParticleVelocityOverLifetimeModule();

	public OmniParticleColorOverLifetimeModule colorOverLifetime = new OmniParticleColorOverLifetimeModule();

	public OmniParticleSizeOverLifetimeModule sizeOverLifetime = new OmniParticleSizeOverLifetimeModule();

	public OmniParticleRotationOverLifetimeModule rotationOverLifetime = new OmniParticleRotationOverLifetimeModule();

	private OmniParticleInitialModule initialModule = new OmniParticleInitialModule();

	public void Init(ParticleSystem pParticle)
	{
		m_pSystem = pParticle;
		initialModule.InitCache();
		initialModule.AddStartColor(m_pSystem.startColor);
		_InitRandom();
		shape.allowOverride = false;
		shape.enabled = m_pSystem.shape.enabled;
		shape.Internal_Init(m_pSystem);
		ParticleSystem.EmissionModule emission = pParticle.emission;
		this.emission.enabled = emission.enabled;
		// Scales both constant bounds by the curve scalar and keeps the larger, e.g. min 5, max
		// 10, scalar 2 gives (10, 20), so the wrapper rate is 20.
		Vector2 vector2 = new Vector2(emission.rate.constantMin, emission.rate.constantMax) * emission.rate.curveScalar;
		this.emission.rate = Mathf.Max(vector2.x, vector2.y);
		velocityOverLifetime.enabled = false;
		colorOverLifetime.enabled = false;
		sizeOverLifetime.enabled = false;
		sizeOverLifetime.size = new OmniParticleMinMaxCurve(pParticle.startSize);
		rotationOverLifetime.enabled = false;
		rotationOverLifetime.z = new OmniParticleMinMaxCurve(pParticle.startRotation);
	}

	public void ApplyToParticleSystem()
	{
		// Unity's overloaded null check also skips a destroyed system, so calling this before Init
		// or after destruction does nothing.
		if (!(m_pSystem == null))
		{
			// Module structs are handles into the system, so assigning their properties writes
			// straight through without reassigning the module.
			ParticleSystem.EmissionModule emission = m_pSystem.emission;
			emission.enabled = this.emission.enabled;
			emission.rate = new ParticleSystem.MinMaxCurve(this.emission.rate);
			ParticleSystem.ShapeModule shape = m_pSystem.shape;
			shape.enabled = this.shape.enabled;
			shape.arc = this.shape.arc;
			shape.angle = this.shape.angle;
			shape.box = this.shape.box;
			shape.length = this.shape.length;
			shape.radius = this.shape.radius;
			shape.randomDirection = this.shape.randomDirection;
			ParticleSystem.VelocityOverLifetimeModule velocityOverLifetime = m_pSystem.velocityOverLifetime;
			velocityOverLifetime.enabled = this.velocityOverLifetime.enabled;
			velocityOverLifetime.x = this.velocityOverLifetime.x.ToParticleMinMaxCurve();
			velocityOverLifetime.y = this.velocityOverLifetime.y.ToParticleMinMaxCurve();
			velocityOverLifetime.z = this.velocityOverLifetime.z.ToParticleMinMaxCurve();
			ParticleSystem.ColorOverLifetimeModule colorOverLifetime = m_pSystem.colorOverLifetime;
			colorOverLifetime.enabled = this.colorOverLifetime.enabled;
			colorOverLifetime.color = this.colorOverLifetime.color.ToParticleMinMaxGradient();
			ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = m_pSystem.sizeOverLifetime;
			sizeOverLifetime.enabled = this.sizeOverLifetime.enabled;
			sizeOverLifetime.size = this.sizeOverLifetime.size.ToParticleMinMaxCurve();
			ParticleSystem.RotationOverLifetimeModule rotationOverLifetime = m_pSystem.rotationOverLifetime;
			rotationOverLifetime.enabled = this.rotationOverLifetime.enabled;
			// Only z rotation is carried by the wrapper; x and y are forced to zero.
			rotationOverLifetime.x = new ParticleSystem.MinMaxCurve(0f);
			rotationOverLifetime.y = new ParticleSystem.MinMaxCurve(0f);
			rotationOverLifetime.z = this.rotationOverLifetime.z.ToParticleMinMaxCurve_Radian();
		}
	}

	private uint _URand(uint uRandomSeed)
	{
		uint uState = uRandomSeed;
		uint uFeedbackBit = 0u;
		// Feedback bit is the XOR of state bits 0, 2, 3 and 5.
		uFeedbackBit = ((uState ^ (uState >> 2) ^ (uState >> 3) ^ (uState >> 5)) & 1);
		uState = ((uState >> 1) | (uFeedbackBit << 15));
		// Seed 1 gives feedback 1, state 32768, result 65536; the doubling wraps in unchecked
		// arithmetic when bit 31 of the state is set.
		return uState * 2;
	}

	private float _RandomSeedf(uint sRandomSeed, float fMin, float fMax)
	{
		if (fMin == fMax)
		{
			return fMin;
		}
		uint uRandMax = uint.MaxValue;
		// Rate is the shifted value over uint.MaxValue, so seed 1 yields about 0.0000153.
		float fRate = (float)_URand(sRandomSeed) / (float)uRandMax;
		float fRange = fMax - fMin;
		// The same seed always gives the same value for a given range.
		return fMin + fRange * fRate;
	}

	private void _InitRandom()
	{
	}

	private float _InterpolateCurve(OmniParticleMinMaxCurve pMinMaxCurve, float fRate, uint uRandomSeed)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		if (pMinMaxCurve.IsConstant())
		{
			num2 = pMinMaxCurve.GetConstantMin();
			num3 = pMinMaxCurve.GetConstantMax();
		}
		else
		{
			AnimationCurve curveMin = pMinMaxCurve.GetCurveMin();
			AnimationCurve curveMax = pMinMaxCurve.GetCurveMax();
			// Both curves are evaluated at the same rate and scaled by one shared scalar.
			num2 = curveMin.Evaluate(fRate) * pMinMaxCurve.GetCurveScalar();
			num3 = curveMax.Evaluate(fRate) * pMinMaxCurve.GetCurveScalar();
		}
		if (num2 == num3)
		{
			return num2;
		}
		float t = _RandomSeedf(uRandomSeed, 0f, 1f);
		// Bounds 2 and 4 with t 0.5 give 3.
		num = Mathf.Lerp(num2, num3, t);
		return num;
	}

	private Color _InterpolateGradient(OmniParticleMinMaxGradient pMinMaxGrad, float fRate, uint uRandomSeed)
	{
		Color white = Color.white;
		Color white2 = Color.white;
		Color white3 = Color.white;
		if (pMinMaxGrad.IsConstant())
		{
			white2 = pMinMaxGrad.GetConstantMin();
			white3 = pMinMaxGrad.GetConstantMax();
		}
		else
		{
			Gradient gradientMin = pMinMaxGrad.GetGradientMin();
			Gradient gradientMax = pMinMaxGrad.GetGradientMax();
			white2 = gradientMin.Evaluate(fRate);
			white3 = gradientMax.Evaluate(fRate);
		}
		// Compares each channel exactly, so equal bounds skip the seeded draw.
		if (white2.r == white3.r && white2.g == white3.g && white2.b == white3.b && white2.a == white3.a)
		{
			return white2;
		}
		float t = _RandomSeedf(uRandomSeed, 0f, 1f);
		white = Color.Lerp(white2, white3, t);
		return white;
	}

	private Color ColorMultiply(Color pColA, Color pColB)
	{
		// Multiplies channel by channel, e.g. (1, 0.5, 0.2, 1) times (0.5, 0.5, 1, 0.5) gives
		// (0.5, 0.25, 0.2, 0.5).
		return new Color
		{
			r = pColA.r * pColB.r,
			g = pColA.g * pColB.g,
			b = pColA.b * pColB.b,
			a = pColA.a * pColB.a
		};
	}
}
