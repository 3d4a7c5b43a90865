/*
 * Replaces a particle system's start delay with a counted one: Init zeroes the engine delay,
 * starts playback with emission off, and each Update adds frame time until the stored delay is
 * reached, then turns emission on. ForceSetTime jumps the count to a given time so scrubbing lands
 * on the right on/off state, and Reset clears the counters.
 */
using UnityEngine;

//	WoW는 프리뷰에서 StartDelay 지원이 안됨;
//	이 클래스는 파티클에 [On Awake]로 대체하는 동시에 startDelay만큼
//	기다렸다가 On 하는 해킹을 쓴다.
public class OlParticleStartHack : MonoBehaviour
{
	//
	ParticleSystem		m_pTheParticle;
	bool				m_bDoProcess;
	float				m_fDelay;
	float				m_fDelayCount;

	// Use this for initialization
	public void Start()
	{
		Init();
	}
	
	// Update is called once per frame
	public void Update()
	{
		_MainUpdate( true );
	}

	//
	//
	float		_GetParticleStartDelay( ParticleSystem pTheParticle )
	{
		return pTheParticle.startDelay;
	}

	//
	//
	void		_SetParticleStartDelay( ParticleSystem pTheParticle, float fDelay )
	{
		pTheParticle.startDelay = fDelay;
	}

	void _MainUpdate( bool bIterateTime )
	{
		if( null == m_pTheParticle )
			return;

		// Time only accumulates while the system plays, so a paused or stopped system holds its
		// count.
		if( false == m_pTheParticle.isPlaying )
			return;


		//
		if( true == m_bDoProcess )
		{
			if( true == bIterateTime )
				m_fDelayCount += Time.deltaTime;

			if( m_fDelayCount >= m_fDelay )
			{
				_ForcePlayStopParticle( m_pTheParticle, true );
				m_bDoProcess = false;
			}
		}
	}

	//
	//
	void _ForcePlayStopParticle( ParticleSystem pPart, bool bON )
	{
		if( null == pPart )
			return;


		//
		ParticleSystem.EmissionModule emission = pPart.emission;


		//
		emission.enabled = bON;
	}


	//
	//
	public void ForceSetTime( float fNewTime )
	{
		//
		_ForcePlayStopParticle( m_pTheParticle, false );


		//	강제로
		if( fNewTime <= 0.0f )
		{
			m_bDoProcess	= true;
			m_fDelayCount	= 0.0f;
		}
		else
		{
			m_bDoProcess	= true;
			// With a 2 s delay and the system playing, ForceSetTime(3) turns emission on at once,
			// while ForceSetTime(0.5) leaves it off for 1.5 s more.
			m_fDelayCount	= fNewTime;

			//	잠시 흉내낸다 --> fNewTime만큼 시간 돌려본다.
			_MainUpdate( false );

		}
	}


	//	초기화.
	public void Init()
	{
		//	이미 처리중, 실행 중이다!
		if( true == m_bDoProcess )
			return;


		//
		m_pTheParticle = transform.GetComponent< ParticleSystem >();

		if( null != m_pTheParticle )
		{
			//
			bool 	bOnAwake	= false;
			float	fDelay		= 0.0f;


			//
			bOnAwake	= m_pTheParticle.playOnAwake;
			// Only playOnAwake systems are taken over; the engine delay is zeroed so Play starts
			// at once, with emission held off until the counted delay ends.
			fDelay		= m_pTheParticle.startDelay;


			//
			if( true == bOnAwake && fDelay >= 0.0f )
			{
				//
				m_fDelay		= fDelay;
				m_fDelayCount	= 0.0f;

				m_bDoProcess	= true;



				//
				_SetParticleStartDelay( m_pTheParticle, 0.0f );
				m_pTheParticle.Play( false );
				_ForcePlayStopParticle( m_pTheParticle, false );
			}
		}
	}

	//
	public void Reset()
	{
		m_bDoProcess	= false;
		m_fDelay		= 0.0f;
		m_fDelayCount	= 0.0f;
	}
}
