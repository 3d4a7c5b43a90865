/*
 * Extends OlImage2D with a delayed fade-in of alpha. After the base texture handling each frame,
 * the state runs DELAY, FADE, SHOW, END. It waits delayTime, tweens alpha from 0 to the Image's
 * original alpha over fadeTime, then restores the original colour. Play(fOnTime) can start partway
 * along this timeline by picking the state from the elapsed time. The state starts at END, so
 * nothing happens until Play.
 */
using UnityEngine;
using UnityEngine.UI;

public class OlImage2DFaded : OlImage2D
{
	[Header("Delay")]
    public float delayTime;

	[Header("Fade Animation")]
	public float fadeTime;
    public OlValueAnimator.eEASETYPE easeType = OlValueAnimator.eEASETYPE.EASE_OUT;
    public float ease;
	
	public enum eFLOW
    {
		DELAY,
		FADE,
		SHOW,
		END
	}
	private eFLOW			        m_eFlow	= eFLOW.END;
    private float			        m_fDelayCount = 0.0f;
    private OlValueAnimator	    m_pAlphaAnim = new OlValueAnimator();
	/// <summary>
	/// Captured in Awake from the Image; its alpha is the fade target and the whole colour is
	/// restored in SHOW.
	/// </summary>
	private Color			        m_BaseColor = Color.white;

	
	public override void	Awake()
    {
		base.Awake();
		if (m_pSelfImage != null) m_BaseColor = m_pSelfImage.color;
	}
	
	public void				Update()
    {
		MainUpdate();
	}
	
	public override void	MainUpdate()
    {
		base.MainUpdate();

		_ProcessFlow();
	}
	
	void			_ProcessFlow()
    {
		if ( m_pSelfImage == null ) return;

		// DELAY STATE
		if ( m_eFlow == eFLOW.DELAY )
        {
			m_fDelayCount += Time.deltaTime;
			if ( m_fDelayCount >= delayTime )
            {
				// Init Fade
                if (fadeTime > 0.0f)
                {
                    m_pAlphaAnim.Animate(0.0f, m_BaseColor.a, fadeTime, easeType, ease);
                    // Time past the delay is carried into the fade: with delayTime 1.0 and a count
                    // of 1.02, the fade starts 0.02 s in.
                    float _prog = m_fDelayCount - delayTime;
                    m_pAlphaAnim.SetTimeNow(_prog);
                    m_eFlow = eFLOW.FADE;
                }
                else
                {
                    // With no fade time, the SHOW branch below runs in this same call and restores
                    // the colour at once.
                    m_eFlow = eFLOW.SHOW;
                }
                m_fDelayCount = 0.0f;
			}
		}
		
		// FADE STATE
		if ( m_eFlow == eFLOW.FADE )
        {
			// The value is read before MainUpdate advances the animator, so the shown alpha trails
			// the animator by one tick; after the end is reached one last value is written and
			// SHOW follows next frame.
			if ( m_pAlphaAnim.IsEnd() )
            {
				m_eFlow = eFLOW.SHOW;
			}			
			Color _imageCol = m_pSelfImage.color;
			_imageCol.a = m_pAlphaAnim.GetResultFloat();
			m_pSelfImage.color = _imageCol;

            m_pAlphaAnim.MainUpdate();
		}
        else if (m_eFlow == eFLOW.SHOW)
        {
            m_pSelfImage.color = m_BaseColor;
            this.m_eFlow = eFLOW.END;
        }
		// END STATE
        else if (m_eFlow == eFLOW.END)
        {
            return;
        }
	}
	
	public void 		Play(float fOnTime = 0.0f)
    {
		if (m_pSelfImage == null) return;
		
		eFLOW _eFlow = eFLOW.END;
		// The state comes from where fOnTime falls. With delay 1 and fade 2: 0.5 gives DELAY, 1.5
		// gives FADE at progress 0.5, and 3.5 gives SHOW.
		if ( delayTime > 0.0f && fadeTime > 0.0f )
        {
			if ( fOnTime <= delayTime)
            {
				_eFlow = eFLOW.DELAY;
			}
            else if ( fOnTime <= delayTime + fadeTime)
            {
				_eFlow = eFLOW.FADE;
			}
            else
            {
				_eFlow = eFLOW.SHOW;
			}
		}
        else if (delayTime > 0.0f)
        {
			if (fOnTime <= delayTime)
            {
				_eFlow = eFLOW.DELAY;
			}
            else
            {
				_eFlow = eFLOW.SHOW;
			}
		}
        else if (fadeTime > 0.0f)
        {
			if (fOnTime <= fadeTime)
            {
				_eFlow = eFLOW.FADE;
			}
            else
            {
				_eFlow = eFLOW.SHOW;
			}
		}
        else
        {
			_eFlow = eFLOW.SHOW;
		}

		if ( _eFlow == eFLOW.DELAY )
        {
			// The count resumes from fOnTime, so only delayTime minus fOnTime remains to wait.
			m_fDelayCount = fOnTime;
			m_eFlow = eFLOW.DELAY;
			// The Image is hidden (alpha 0) during the delay, but keeps its base RGB.
			m_pSelfImage.color = new Color(m_BaseColor.r, m_BaseColor.g, m_BaseColor.b, 0.0f);
		}
		else if ( _eFlow == eFLOW.FADE )
        {
			m_pAlphaAnim.Animate(0.0f, m_BaseColor.a, fadeTime, easeType, ease);
			// When delayTime is 0 this is simply fOnTime, matching the fade-only branch.
			float _prog = fOnTime - delayTime;
			m_pAlphaAnim.SetTimeNow(_prog);
			m_eFlow = eFLOW.FADE;
			Color _imageCol = m_BaseColor;
			_imageCol.a = m_pAlphaAnim.GetResultFloat();
			m_pSelfImage.color = _imageCol;
		}
		else if ( _eFlow == eFLOW.SHOW )
        {
			m_pSelfImage.color = m_BaseColor;
			m_eFlow = eFLOW.SHOW;
		}
	}
	
	public void			Stop()
    {
		// The colour is left as it is, so stopping mid-fade freezes the current alpha.
		m_eFlow = eFLOW.END;
	}
	
	public void			SetVisibility(bool bON)
    {
		if ( m_pSelfImage != null )
        {
			// Only Image.enabled changes; the fade state keeps running underneath.
			m_pSelfImage.enabled = bON;
		}
	}
}
