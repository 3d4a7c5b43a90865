/*
 * Blends a second, facial clip on top of whatever clip an OlAnimation is playing, limited to one
 * bone's subtree. Init must succeed before Update does anything. After that, each frame puts the
 * facial clip on the facial layer and copies its time from the main clip, and Stop rewinds it.
 */
using UnityEngine;

public class OlAnimBlender : MonoBehaviour
{
	public	OlAnimation	theAnimation;

	public	string		animNameMain				= string.Empty;
	public	string		animNameToBlend				= string.Empty;
	public	string		blendLimitBoneName			= string.Empty;

	private	bool		m_bInitialized				= false;
	/// <summary>
	/// Last facial time written by the one-shot branch. It starts at -1, so the first frame always
	/// syncs.
	/// </summary>
	private	float		m_fFacialTimePrev			= -1f;
	private	GameObject	m_pLimitBone				= null;
	private	bool		m_bMixOnce					= false;


	public void Start()
	{

	}

	public void Update()
	{
		if (!m_bInitialized)	return;

		_ProcessBlend();
	}

	/// <summary>
	/// Runs only while theAnimation does not report its active clip as ended. A looping facial clip
	/// follows the main clip's time every frame. A one-shot clip follows it until its own time
	/// drops below the last synced value, and is then pinned to its length so it holds the last
	/// frame.
	/// </summary>
	private void _ProcessBlend()
	{
		if (!theAnimation.IsActiveClipEnd())
		{
			Animation anim = theAnimation.GetAnimationComponent();
			anim[animNameToBlend].layer = OlDef.s_FACIALANIMLAYER;	// 念の為上書き
			// m_bMixOnce keeps this to once per Init. Without a limit bone the blend covers the
			// whole rig.
			if (!m_bMixOnce)
			{
				if (m_pLimitBone != null)
				{
					anim[animNameToBlend].AddMixingTransform(m_pLimitBone.transform);
				}
				m_bMixOnce = true;
			}

			if (anim[animNameToBlend].wrapMode == WrapMode.Loop)
			{
				anim.Blend(animNameToBlend, 1.0f, 0.0f);
				anim[animNameToBlend].blendMode = AnimationBlendMode.Blend;
				anim[animNameToBlend].time = theAnimation.GetActiveAnimTime();
			}
			else
			{
				// (Once、Playonce、離散)アニメは単品でOKｗ
				if (m_fFacialTimePrev > anim[animNameToBlend].time)
				{
					anim[animNameToBlend].time = anim[animNameToBlend].length;
				}
				else
				{
					anim.Blend(animNameToBlend, 1.0f, 0.0f);
					anim[animNameToBlend].blendMode = AnimationBlendMode.Blend;
					anim[animNameToBlend].time = theAnimation.GetActiveAnimTime();
					m_fFacialTimePrev = anim[animNameToBlend].time;
				}
			}
		}
	}

	public void Init(OlAnimation pTheAnim, string pAnimNameMain, string pAnimNameToBlend, string pBoneNameLimit="head")
	{
		// Identical names return at once and leave any earlier setup untouched, which is why
		// callers rename a clashing facial clip first.
		if (pAnimNameMain == pAnimNameToBlend)
		{
			return;	// 同じだったらう〜ん
		}

		m_bInitialized				= false;

		theAnimation				= pTheAnim;
		animNameMain				= pAnimNameMain;
		animNameToBlend				= pAnimNameToBlend;
		blendLimitBoneName			= pBoneNameLimit;

		m_pLimitBone				= null;
		m_bMixOnce					= false;
		m_fFacialTimePrev			= -1f;

		if (theAnimation != null)
		{
			Animation anim = theAnimation.GetAnimationComponent();
		
			// An empty bone name, or a bone that GameObjectFind does not return, leaves
			// m_pLimitBone null and the blend unrestricted.
			if (pBoneNameLimit != string.Empty)
			{
				m_pLimitBone = OlDef.GameObjectFind(anim.gameObject, pBoneNameLimit);
			}

			m_bInitialized = true;
		}
		else {
		}
	}

	public void Stop()
	{
		if (theAnimation != null)
		{
			Animation anim = theAnimation.GetAnimationComponent();
			// Rewinds the facial clip and the remembered time together, so the next blend starts
			// from zero.
			anim[animNameToBlend].time	= 0f;
			m_fFacialTimePrev			= 0f;
		}
	}

}
