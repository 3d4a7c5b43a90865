/*
 * Drives a Unity particle system as a floor effect in one of two modes. In the ring modes, a fixed
 * set of particles is placed by hand around the object each frame. In the spawner mode, a
 * box-shaped emitter spawns particles by itself. Create an instance with InstantiateFX, then call
 * InitializeCommonParam before one of the Init methods, because those copy the common fields into
 * the particle system and renderer. Each unpaused frame, Update advances the running value
 * animators, writes their results into the colour, size, speed and range fields, and then the ring
 * modes rebuild and push particle positions. When a fade tween ends, the callback either hides the
 * renderer or asks the controller given to Spawned to remove this effect by ID.
 */
using System;
using UnityEngine;

public class OlFloorCirclingFXParticle : MonoBehaviour
{
	public enum ePARTICLE_TYPE
	{
		NONE,
		CIRCLE_MOVE,
		SIN_CIRCLE_MOVE,
		RANDOM_SPAWNER
	}

	/// <summary>
	/// Each animator drives one field; _UpdateTweens copies its result into that field on every
	/// unpaused frame until it ends.
	/// </summary>
	private OlValueAnimator m_pAnimColor = new OlValueAnimator();
	private OlValueAnimator m_pAnimCircleRange = new OlValueAnimator();
	private OlValueAnimator m_pAnimCircleSpeed = new OlValueAnimator();
	private OlValueAnimator m_pAnimRotateSpeed = new OlValueAnimator();
	private OlValueAnimator m_pAnimSize = new OlValueAnimator();
	private OlValueAnimator m_pAnimFadeInOut = new OlValueAnimator();
	/// <summary>
	/// The default is NONE, which makes _UpdateParticleSystem do nothing.
	/// </summary>
	private OlFloorCirclingFXParticle.ePARTICLE_TYPE m_eParticleType;
	private int m_sParticleNum;
	private Vector3 m_vCenterPosition;
	private Color m_Color;
	private float m_fSize;
	private float m_fRotateSpeed;
	private int m_sDepth;
	private float m_fCircleInitialRotation;
	private float m_fCircleRange;
	private float m_fCircleSpeed;
	private float m_fSinCircleRangeChangeSpeed;
	private float m_fSinCircleRangeMin;
	private float m_fEmissionRate;
	private float m_fRandomSpawnSizeX;
	private float m_fRandomSpawnSizeZ;
	private float m_fParticleLifeTime;
	/// <summary>
	/// Starts with room for five; _InitParticleSystem replaces it with a larger array when the ring
	/// count exceeds its length and never shrinks it, so only the first m_sParticleNum entries are
	/// meaningful.
	/// </summary>
	private ParticleSystem.Particle[] m_pParticles = new ParticleSystem.Particle[5];
	private OlFloorControllerCirclingFX m_controller;
	private bool m_bPaused;
	/// <summary>
	/// Set by FadeOut and read by the fade-end callback; _FinalizeData clears it for each new
	/// initialisation.
	/// </summary>
	private bool m_bWillDiscardOnEndFadeOut;
	public int ID;
	private Texture m_Texture;
	/// <summary>
	/// Spin angle given to every ring particle, advanced by m_fRotateSpeed per second.
	/// </summary>
	private float m_fCurrentRot;
	/// <summary>
	/// Ring angle in degrees, converted to radians only when positions are computed.
	/// </summary>
	private float m_fCurrentCircleRot;
	/// <summary>
	/// Phase of the range oscillation, in radians.
	/// </summary>
	private float m_fCurrentSinCircleRot;
	private float m_fFadeInOutAlpha;
	private ParticleSystem m_ParticleSystem;
	private ParticleSystemRenderer m_ParticleRenderer;
	/// <summary>
	/// While paused, both tweens and ring motion freeze; spawner particles are frozen separately by
	/// SetPause.
	/// </summary>
	private void Update()
	{
		if (this.m_bPaused)
		{
			return;
		}
		this._UpdateTweens();
		this._UpdateParticleSystem();
	}
	/// <summary>
	/// The controller is kept only for the discard path of the fade-out callback.
	/// </summary>
	public void Spawned(OlFloorControllerCirclingFX controller)
	{
		this.m_controller = controller;
		base.gameObject.SetActive(true);
	}
	public void Removed()
	{
		// Clearing drops live particles so a reused object does not show leftovers when it is
		// spawned again.
		this.m_ParticleSystem.Clear();
		base.gameObject.SetActive(false);
	}
	public static OlFloorCirclingFXParticle InstantiateFX(OlFloorCirclingFXParticle pPrefab)
	{
		OlFloorCirclingFXParticle olFloorCirclingFXParticle = UnityEngine.Object.Instantiate<OlFloorCirclingFXParticle>(pPrefab);
		// Registered once at creation on the fade animator, which FadeIn and FadeOut both reuse.
		olFloorCirclingFXParticle.m_pAnimFadeInOut.SetOnEndTween(delegate
		{
			olFloorCirclingFXParticle.onEndFadeInOutTweenCallback();
		});
		return olFloorCirclingFXParticle;
	}
	/// <summary>
	/// Only stores values; nothing reaches the particle system or renderer until an Init method
	/// runs _FinalizeData, so this call must come first.
	/// </summary>
	public void InitializeCommonParam(int sID, Texture tex, Vector3 vPos, float fInitRotation, Color color, float fSize, float fRotSpeed, int sDepth)
	{
		this.ID = sID;
		this.m_Texture = tex;
		this.m_vCenterPosition = vPos;
		this.m_Color = color;
		this.m_fSize = fSize;
		this.m_fCurrentRot = fInitRotation;
		this.m_fRotateSpeed = fRotSpeed;
		this.m_sDepth = sDepth;
	}
	public void InitCircleMove(int sParticleNum, float fCircleInitialRotation, float fCircleRotSpeed, float fCircleRange)
	{
		this.m_eParticleType = OlFloorCirclingFXParticle.ePARTICLE_TYPE.CIRCLE_MOVE;
		this.m_sParticleNum = sParticleNum;
		this.m_fCircleSpeed = fCircleRotSpeed;
		this.m_fCircleRange = fCircleRange;
		this.m_fCurrentCircleRot = fCircleInitialRotation;
		this._FinalizeData();
	}
	/// <summary>
	/// The range oscillates between fSinCircleRangeMin and fCircleRange. The phase starts at 0,
	/// where _MathfSin01 gives 0.5, so with min 1 and max 3 the ring starts at range 2.
	/// </summary>
	public void InitCircleSinMove(int sParticleNum, float fCircleInitialRotation, float fCircleRotSpeed, float fCircleRange, float fCircleRangeChangeSpeed, float fSinCircleRangeMin)
	{
		this.m_eParticleType = OlFloorCirclingFXParticle.ePARTICLE_TYPE.SIN_CIRCLE_MOVE;
		this.m_sParticleNum = sParticleNum;
		this.m_fCircleSpeed = fCircleRotSpeed;
		this.m_fCircleRange = fCircleRange;
		this.m_fSinCircleRangeChangeSpeed = fCircleRangeChangeSpeed;
		this.m_fSinCircleRangeMin = fSinCircleRangeMin;
		this.m_fCurrentCircleRot = fCircleInitialRotation;
		this.m_fCurrentSinCircleRot = 0f;
		this._FinalizeData();
	}
	/// <summary>
	/// Ring fields and m_sParticleNum are left as they were; the particle system emits on its own.
	/// </summary>
	public void InitRandomSpawner(float fEmissionRate, float fRandomSpawnSizeX, float fRandomSpawnSizeZ, float fParticleLifeTime)
	{
		this.m_eParticleType = OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER;
		this.m_fEmissionRate = fEmissionRate;
		this.m_fRandomSpawnSizeX = fRandomSpawnSizeX;
		this.m_fRandomSpawnSizeZ = fRandomSpawnSizeZ;
		this.m_fParticleLifeTime = fParticleLifeTime;
		this._FinalizeData();
	}
	private void _FinalizeData()
	{
		// Puts the object at the centre given to InitializeCommonParam; ring positions are then
		// offsets around it.
		base.transform.localPosition = this.m_vCenterPosition;
		this.m_bPaused = false;
		this.m_bWillDiscardOnEndFadeOut = false;
		this._InitParticleSystem();
	}
	public void SetPosition(Vector3 pos)
	{
		this.m_vCenterPosition = pos;
		base.transform.localPosition = this.m_vCenterPosition;
	}
	/// <summary>
	/// Components are fetched on first use and cached. Clear runs first so particles from a
	/// previous mode do not survive a switch.
	/// </summary>
	private void _InitParticleSystem()
	{
		if (this.m_ParticleSystem == null)
		{
			this.m_ParticleSystem = base.GetComponent<ParticleSystem>();
		}
		if (this.m_ParticleRenderer == null)
		{
			this.m_ParticleRenderer = base.GetComponent<ParticleSystemRenderer>();
		}
		this.m_ParticleSystem.Clear();
		this._SetRendererEnable(true);
		this._SetGlobalColor(this.m_Color);
		// Renderer.material gives this renderer its own material instance, so texture and colour
		// changes stay off the shared asset.
		this.m_ParticleRenderer.material.mainTexture = this.m_Texture;
		this.m_ParticleRenderer.sortingOrder = this.m_sDepth;
		switch (this.m_eParticleType)
		{
		case OlFloorCirclingFXParticle.ePARTICLE_TYPE.CIRCLE_MOVE:
		case OlFloorCirclingFXParticle.ePARTICLE_TYPE.SIN_CIRCLE_MOVE:
		{
			this._SetRandomSpawnModulesEnable(false);
			// Clears only the world X rotation and keeps Y and Z.
			Vector3 eulerAngles = base.transform.eulerAngles;
			eulerAngles.x = 0f;
			base.transform.eulerAngles = eulerAngles;
			if (this.m_pParticles.Length < this.m_sParticleNum)
			{
				this.m_pParticles = new ParticleSystem.Particle[this.m_sParticleNum];
			}
			for (int i = 0; i < this.m_sParticleNum; i++)
			{
				ParticleSystem.Particle value = this.m_pParticles[i];
				// With emission off and positions set by hand, the maximum lifetime keeps the
				// particles from expiring. The white start colour resets any fade alpha until the
				// next fade update writes it again.
				value.startLifetime = float.MaxValue;
				value.lifetime = value.startLifetime;
				value.startSize = this.m_fSize;
				value.startColor = Color.white;
				this.m_pParticles[i] = value;
			}
			break;
		}
		case OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER:
		{
			this._SetRandomSpawnModulesEnable(true);
			ParticleSystem.EmissionModule emission = this.m_ParticleSystem.emission;
			// A constant rate of particles per second.
			emission.rate = new ParticleSystem.MinMaxCurve(this.m_fEmissionRate);
			ParticleSystem.ShapeModule shape = this.m_ParticleSystem.shape;
			Vector3 box = shape.box;
			box.x = this.m_fRandomSpawnSizeX;
			box.z = this.m_fRandomSpawnSizeZ;
			shape.box = box;
			ParticleSystem.RotationOverLifetimeModule rotationOverLifetime = this.m_ParticleSystem.rotationOverLifetime;
			// Ring mode adds m_fRotateSpeed to the spin directly each second, but here it is
			// divided by 60, so a speed of 120 becomes a constant curve of 2.
			rotationOverLifetime.z = new ParticleSystem.MinMaxCurve(this.m_fRotateSpeed / 60f);
			this.m_ParticleSystem.startSize = this.m_fSize;
			this.m_ParticleSystem.startLifetime = this.m_fParticleLifeTime;
			this.m_ParticleSystem.startColor = Color.white;
			break;
		}
		}
	}
	/// <summary>
	/// Emission, shape and the over-lifetime modules serve only the spawner; ring mode turns them
	/// off so they neither spawn particles nor alter the hand-placed ones.
	/// </summary>
	private void _SetRandomSpawnModulesEnable(bool bIsEnable)
	{
		ParticleSystem.EmissionModule emission = this.m_ParticleSystem.emission;
		emission.enabled = bIsEnable;
		ParticleSystem.ColorOverLifetimeModule colorOverLifetime = this.m_ParticleSystem.colorOverLifetime;
		colorOverLifetime.enabled = bIsEnable;
		ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = this.m_ParticleSystem.sizeOverLifetime;
		sizeOverLifetime.enabled = bIsEnable;
		ParticleSystem.ShapeModule shape = this.m_ParticleSystem.shape;
		shape.enabled = bIsEnable;
		ParticleSystem.RotationOverLifetimeModule rotationOverLifetime = this.m_ParticleSystem.rotationOverLifetime;
		rotationOverLifetime.enabled = bIsEnable;
	}
	private void _UpdateParticleSystem()
	{
		switch (this.m_eParticleType)
		{
		case OlFloorCirclingFXParticle.ePARTICLE_TYPE.CIRCLE_MOVE:
		case OlFloorCirclingFXParticle.ePARTICLE_TYPE.SIN_CIRCLE_MOVE:
		{
			this.m_fCurrentCircleRot += this.m_fCircleSpeed * Time.deltaTime;
			this.m_fCurrentRot += this.m_fRotateSpeed * Time.deltaTime;
			float fCircleRange = this.m_fCircleRange;
			if (this.m_eParticleType == OlFloorCirclingFXParticle.ePARTICLE_TYPE.SIN_CIRCLE_MOVE)
			{
				// The change speed is in degrees per second, converted to radians. At 90 the phase
				// reaches π/2 after one second, so _MathfSin01 returns 1 and the range reaches its
				// maximum.
				this.m_fCurrentSinCircleRot += this.m_fSinCircleRangeChangeSpeed * 0.0174532924f * Time.deltaTime;
				// Lerps from the minimum to m_fCircleRange. With min 1, max 3 and a sine factor of
				// 0.25, the range is 1 + 0.25 × 2 = 1.5.
				fCircleRange = this.m_fSinCircleRangeMin + this._MathfSin01(this.m_fCurrentSinCircleRot) * (this.m_fCircleRange - this.m_fSinCircleRangeMin);
			}
			this._UpdateParticleCirclePosition(this.m_fCurrentCircleRot, this.m_fCurrentRot, fCircleRange);
			// Overwrites the system's particles with the first m_sParticleNum array entries every
			// frame, so the array is the only source of their state.
			this.m_ParticleSystem.SetParticles(this.m_pParticles, this.m_sParticleNum);
			break;
		}
		}
	}
	private void _UpdateParticleCirclePosition(float fCircleRot, float fRotation, float fCircleRange)
	{
		// Spaces the particles evenly: with 4 particles the step is 90°, so at a ring angle of 30
		// particle 1 sits at 120°, where x = cos(120°) × range = −0.5 × range.
		float num = 360f / (float)this.m_sParticleNum;
		for (int i = 0; i < this.m_sParticleNum; i++)
		{
			ParticleSystem.Particle value = this.m_pParticles[i];
			float num2 = (fCircleRot + num * (float)i) * 0.0174532924f;
			Vector3 position = value.position;
			position.x = Mathf.Cos(num2) * fCircleRange;
			// Only x and z are written; y keeps whatever the array entry already held.
			position.z = Mathf.Sin(num2) * fCircleRange;
			value.position = position;
			// Rewritten every frame so size tweens reach the ring particles.
			value.startSize = this.m_fSize;
			value.rotation = fRotation;
			this.m_pParticles[i] = value;
		}
	}
	private void _UpdateTweens()
	{
		// Each animator is advanced only while it runs; once it ends, its field keeps the last
		// value until a new tween starts.
		if (!this.m_pAnimFadeInOut.IsEnd())
		{
			this.m_pAnimFadeInOut.MainUpdate();
			this._UpdateFadeInOut_ByValAnim();
		}
		if (!this.m_pAnimColor.IsEnd())
		{
			this.m_pAnimColor.MainUpdate();
			this._UpdatePartcileColor_ByValAnim();
		}
		if (!this.m_pAnimSize.IsEnd())
		{
			this.m_pAnimSize.MainUpdate();
			this._UpdateParticleSize_ByValAnim();
		}
		if (!this.m_pAnimRotateSpeed.IsEnd())
		{
			this.m_pAnimRotateSpeed.MainUpdate();
			this._UpdateRotateSpeed_ByValAnim();
		}
		if (!this.m_pAnimCircleRange.IsEnd())
		{
			this.m_pAnimCircleRange.MainUpdate();
			this._UpdateCircleRange_ByValAnim();
		}
		if (!this.m_pAnimCircleSpeed.IsEnd())
		{
			this.m_pAnimCircleSpeed.MainUpdate();
			this._UpdateCircleSpeed_ByValAnim();
		}
	}
	/// <summary>
	/// The renderer is enabled again because a finished fade-out may have disabled it. A zero
	/// duration or an override time applies the value at once instead of waiting for the next
	/// Update.
	/// </summary>
	public void FadeIn(float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		this._SetRendererEnable(true);
		this.m_fFadeInOutAlpha = 0f;
		// bEaseInOut picks QUART_INOUT; otherwise QUART_OUT is used.
		this.m_pAnimFadeInOut.Animate(0f, 1f, fDuration, (!bEaseInOut) ? OlValueAnimator.eEASETYPE.QUART_OUT : OlValueAnimator.eEASETYPE.QUART_INOUT, fVal);
		if (bOverrideTime)
		{
			this.m_pAnimFadeInOut.SetTimeNow(fOverrideTime);
		}
		if (fDuration <= 0f || bOverrideTime)
		{
			this._UpdateFadeInOut_ByValAnim();
		}
	}
	public void FadeOut(float fDuration, bool bEaseInOut, float fVal, bool bOnEndDiscard = false, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		// When true, the end of this fade removes the effect through the controller instead of
		// just hiding it.
		this.m_bWillDiscardOnEndFadeOut = bOnEndDiscard;
		this.m_fFadeInOutAlpha = 1f;
		this.m_pAnimFadeInOut.Animate(1f, 0f, fDuration, (!bEaseInOut) ? OlValueAnimator.eEASETYPE.QUART_OUT : OlValueAnimator.eEASETYPE.QUART_INOUT, fVal);
		if (bOverrideTime)
		{
			this.m_pAnimFadeInOut.SetTimeNow(fOverrideTime);
		}
		if (fDuration <= 0f || bOverrideTime)
		{
			this._UpdateFadeInOut_ByValAnim();
		}
	}
	private void _UpdateFadeInOut_ByValAnim()
	{
		this.m_fFadeInOutAlpha = this.m_pAnimFadeInOut.GetResultFloat();
		if (this.m_eParticleType == OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER)
		{
			// In spawner mode the alpha goes into the start colour, so it affects only particles
			// emitted afterwards.
			Color startColor = this.m_ParticleSystem.startColor;
			startColor.a = this.m_fFadeInOutAlpha;
			this.m_ParticleSystem.startColor = startColor;
		}
		else
		{
			// In ring mode the alpha is written into the array and reaches the screen at the next
			// SetParticles.
			for (int i = 0; i < this.m_sParticleNum; i++)
			{
				ParticleSystem.Particle value = this.m_pParticles[i];
				Color particleColor = value.startColor;
				particleColor.a = this.m_fFadeInOutAlpha;
				value.startColor = particleColor;
				this.m_pParticles[i] = value;
			}
		}
	}
	private void onEndFadeInOutTweenCallback()
	{
		// The end value tells the two fades apart: 0 after FadeOut and 1 after FadeIn. Ending a
		// fade-in does nothing.
		if (this.m_pAnimFadeInOut.GetResultFloat() <= 0.5f)
		{
			if (this.m_bWillDiscardOnEndFadeOut)
			{
				this.m_controller.RemoveEffect(this.ID);
			}
			else
			{
				this._SetRendererEnable(false);
			}
		}
	}
	public void TweenColor(Color pDstColor, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		// Starting from the current colour lets a new tween continue smoothly from an interrupted
		// one.
		Vector4 value = OlDef.ColorToVec4(this.m_Color);
		Vector4 value2 = OlDef.ColorToVec4(pDstColor);
		this.m_pAnimColor.AnimateVec4(value, value2, fDuration, (!bEaseInOut) ? OlValueAnimator.eEASETYPE.QUART_OUT : OlValueAnimator.eEASETYPE.QUART_INOUT, fVal);
		if (bOverrideTime)
		{
			this.m_pAnimColor.SetTimeNow(fOverrideTime);
		}
		if (fDuration <= 0f || bOverrideTime)
		{
			this._UpdatePartcileColor_ByValAnim();
		}
	}
	private void _UpdatePartcileColor_ByValAnim()
	{
		Vector4 resultVec = this.m_pAnimColor.GetResultVec4();
		this.m_Color = OlDef.Vec4ToColor(resultVec);
		// The colour goes to the material's colour parameter, not to individual particles.
		this._SetGlobalColor(this.m_Color);
	}
	public void TweenSize(float fDstSize, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		// Size, spin, range and ring-speed tweens are ignored in spawner mode, whose start size
		// and rotation were fixed at initialisation.
		if (this.m_eParticleType != OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER)
		{
			this.m_pAnimSize.Animate(this.m_fSize, fDstSize, fDuration, (!bEaseInOut) ? OlValueAnimator.eEASETYPE.QUART_OUT : OlValueAnimator.eEASETYPE.QUART_INOUT, fVal);
			if (bOverrideTime)
			{
				this.m_pAnimSize.SetTimeNow(fOverrideTime);
			}
			if (fDuration <= 0f || bOverrideTime)
			{
				this._UpdateParticleSize_ByValAnim();
			}
		}
	}
	private void _UpdateParticleSize_ByValAnim()
	{
		// Ring particles pick up the new size on the next position update.
		this.m_fSize = this.m_pAnimSize.GetResultFloat();
	}
	public void TweenRotateSpeed(float fDstSpeed, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		if (this.m_eParticleType != OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER)
		{
			this.m_pAnimRotateSpeed.Animate(this.m_fRotateSpeed, fDstSpeed, fDuration, (!bEaseInOut) ? OlValueAnimator.eEASETYPE.QUART_OUT : OlValueAnimator.eEASETYPE.QUART_INOUT, fVal);
			if (bOverrideTime)
			{
				this.m_pAnimRotateSpeed.SetTimeNow(fOverrideTime);
			}
			if (fDuration <= 0f || bOverrideTime)
			{
				this._UpdateRotateSpeed_ByValAnim();
			}
		}
	}
	private void _UpdateRotateSpeed_ByValAnim()
	{
		this.m_fRotateSpeed = this.m_pAnimRotateSpeed.GetResultFloat();
	}
	public void TweenCircleRange(float fDstRange, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		if (this.m_eParticleType != OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER)
		{
			this.m_pAnimCircleRange.Animate(this.m_fCircleRange, fDstRange, fDuration, (!bEaseInOut) ? OlValueAnimator.eEASETYPE.QUART_OUT : OlValueAnimator.eEASETYPE.QUART_INOUT, fVal);
			if (bOverrideTime)
			{
				this.m_pAnimCircleRange.SetTimeNow(fOverrideTime);
			}
			if (fDuration <= 0f || bOverrideTime)
			{
				this._UpdateCircleRange_ByValAnim();
			}
		}
	}
	private void _UpdateCircleRange_ByValAnim()
	{
		this.m_fCircleRange = this.m_pAnimCircleRange.GetResultFloat();
	}
	public void TweenCircleSpeed(float fDstSpeed, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		if (this.m_eParticleType != OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER)
		{
			this.m_pAnimCircleSpeed.Animate(this.m_fCircleSpeed, fDstSpeed, fDuration, (!bEaseInOut) ? OlValueAnimator.eEASETYPE.QUART_OUT : OlValueAnimator.eEASETYPE.QUART_INOUT, fVal);
			if (bOverrideTime)
			{
				this.m_pAnimCircleSpeed.SetTimeNow(fOverrideTime);
			}
			if (fDuration <= 0.0 || bOverrideTime)
			{
				this._UpdateCircleSpeed_ByValAnim();
			}
		}
	}
	private void _UpdateCircleSpeed_ByValAnim()
	{
		this.m_fCircleSpeed = this.m_pAnimCircleSpeed.GetResultFloat();
	}
	public void SetPause(bool bIsPaused)
	{
		this.m_bPaused = bIsPaused;
		// Only the spawner needs its simulation paused; ring particles stop simply because Update
		// skips them.
		if (this.m_eParticleType == OlFloorCirclingFXParticle.ePARTICLE_TYPE.RANDOM_SPAWNER)
		{
			if (this.m_bPaused)
			{
				this.m_ParticleSystem.Pause();
			}
			else
			{
				this.m_ParticleSystem.Play();
			}
		}
	}
	public void SetShader(bool bAdditive)
	{
		// Chooses the additive shader when bAdditive is true and the alpha-blend shader otherwise.
		string name = (!bAdditive) ? OlDef.s_SHADERNAME_EFFECT_ALPHABLEND : OlDef.s_SHADERNAME_EFFECT_ADDITIVE;
		// Shader.Find looks the shader up by name and returns null if that shader is not available
		// at runtime.
		this.m_ParticleRenderer.material.shader = Shader.Find(name);
	}
	private void _SetGlobalColor(Color pColor)
	{
		this.m_ParticleRenderer.material.SetColor(OlDef.s_SHADERPARAM_COLOR, pColor);
	}
	private void _SetRendererEnable(bool bIsEnabled)
	{
		this.m_ParticleRenderer.enabled = bIsEnabled;
	}
	private float _MathfSin01(float fRad)
	{
		// Maps sine's −1..1 onto 0..1; a sine of 0 gives 0.5.
		return (Mathf.Sin(fRad) + 1f) / 2f;
	}
	public float GetCurrentRotateSpeed()
	{
		return this.m_fRotateSpeed;
	}
	public float GetCurrentItemSize()
	{
		return this.m_fSize;
	}
	public Color GetCurrentColor()
	{
		return this.m_Color;
	}
	public float GetCurrentCircleRange()
	{
		return this.m_fCircleRange;
	}
	public float GetCurrentCircleSpeed()
	{
		return this.m_fCircleSpeed;
	}
	public Vector3 GetCenterPosition()
	{
		// Returns the stored centre, which matches localPosition only as long as just this class
		// moves the transform.
		return this.m_vCenterPosition;
	}
}
