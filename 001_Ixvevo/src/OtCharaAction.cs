/*
 * Drives a character object with up to three looping motions, jump, bounce and spin, each running
 * the shared timed cycle in OtCharaAction_Base. OtCharaAction holds one character's
 * OtCharaActionParam, initialises the three motions on one object, starts or stops them together,
 * and forwards the per-frame update to the enabled ones. Each motion alternates between its action
 * and a wait of its inter time, which is timed by an OtValueAnimator, and carries any frame
 * overrun into the next phase. Init must come before Play, and MainUpdate must be called every
 * frame after Play for anything to move.
 */
using UnityEngine;

/// <summary>
/// The on flags gate both Play and MainUpdate. scaleMultiply affects only the scale the motions see
/// during Init.
/// </summary>
[System.Serializable]
public class OtCharaActionParam
{
    // jump
    public bool jump_ON = true;
    public float jumpHeight = 0.0f;
    public float jumpDuration = 1.0f;
    public float jumpInterTime = 0.0f;

    // bounce
    public bool bounce_ON = true;
    public OtBounceParam bounce_1 = new OtBounceParam();
    public OtBounceParam bounce_2 = new OtBounceParam();
    public OtBounceParam bounce_3 = new OtBounceParam();   
    public float bounceInterTime = 0.0f;

    // spin
    public bool spin_ON = true;
    public float spinDelay = 0.0f;
    public float spinDuration = 0.0f;
    public float spinInterTime = 0.0f;

    // scale
    public float scaleMultiply = 1.0f;
}


public class OtCharaAction
{
    private GameObject m_pCharaObj = null;
    private OtCharaActionParam m_pParam = new OtCharaActionParam();

    private OtCharaAction_Jump m_pAct_JUMP = new OtCharaAction_Jump();
    private OtCharaAction_Bounce m_pAct_BOUNCE = new OtCharaAction_Bounce();
    private OtCharaAction_Spin m_pAct_SPIN = new OtCharaAction_Spin();

    /// <summary>
    /// The scale before scaleMultiply is applied, restored after Init and again by Stop.
    /// </summary>
    private Vector3 m_vInitScale = Vector3.one;

    public OtCharaAction()
    {

    }

    /// <summary>
    /// Applies scaleMultiply only while the three motions initialise, so their Init sees the
    /// multiplied scale, then restores the object's scale. Worked: a local scale of (2, 2, 1) with
    /// scaleMultiply 1.5 is (3, 3, 1.5) during their Init and (2, 2, 1) afterwards.
    /// </summary>
    public void Init(GameObject pCharaObj, OtCharaActionParam pParam)
    {
        m_pCharaObj = pCharaObj;
        m_pParam = pParam;

        if(m_pCharaObj != null)
        {
            m_vInitScale = m_pCharaObj.transform.localScale;
            m_pCharaObj.transform.localScale = m_vInitScale * m_pParam.scaleMultiply;

            m_pAct_JUMP.Init(pCharaObj);
            m_pAct_BOUNCE.Init(pCharaObj);
            m_pAct_SPIN.Init(pCharaObj);

            m_pCharaObj.transform.localScale = m_vInitScale;
        }
    }

    public void MainUpdate()
    {
        if(m_pCharaObj == null)
        {
            return;
        }

        if(m_pParam.jump_ON)
        {
            m_pAct_JUMP.MainUpdate();
        }

        if(m_pParam.bounce_ON)
        {
            m_pAct_BOUNCE.MainUpdate();
        }

        if(m_pParam.spin_ON)
        {
            m_pAct_SPIN.MainUpdate();
        }
    }

    public void Play()
    {
        if(m_pParam.jump_ON)
        {
            m_pAct_JUMP.Play(m_pParam.jumpHeight, m_pParam.jumpDuration, m_pParam.jumpInterTime);
        }

        if(m_pParam.bounce_ON)
        {
            m_pAct_BOUNCE.Play(m_pParam.bounce_1, m_pParam.bounce_2, m_pParam.bounce_3, m_pParam.bounceInterTime);
        }

        if(m_pParam.spin_ON)
        {
            m_pAct_SPIN.Play(m_pParam.spinDelay, m_pParam.spinDuration, m_pParam.spinInterTime);
        }
    }

    /// <summary>
    /// Stops all three motions regardless of their on flags, then puts back the scale recorded in
    /// Init.
    /// </summary>
    public void Stop()
    {
        m_pAct_JUMP.Stop();
        m_pAct_BOUNCE.Stop();
        m_pAct_SPIN.Stop();

        if(m_pCharaObj != null)
        {
            m_pCharaObj.transform.localScale = m_vInitScale;
        }       
    }
}

/// <summary>
/// Shared cycle: Play enters TAKING_ACTION, _ProcessTakingAction returning true moves to
/// IN_BETWEEN, and the end of the wait animation moves back to TAKING_ACTION. This repeats until
/// Stop sets IDLE.
/// </summary>
public class OtCharaAction_Base
{
    public enum eFLOW
    {
        IDLE = 0,
        TAKING_ACTION = 1,
        IN_BETWEEN = 2
    }

    protected float m_fInterTime = 0;
    protected GameObject m_pTheSprite = null;

    protected eFLOW m_eFlow = eFLOW.IDLE;
    /// <summary>
    /// Time since the current action began. It keeps growing through the wait and is cut back when
    /// each new action starts.
    /// </summary>
    protected float m_fTotalTimeCounter = 0;

    protected OtValueAnimator m_pValueAnim = new OtValueAnimator();

    protected Vector3 m_vInitScale = new Vector3();
    protected Vector3 m_vInitPos = new Vector3();
    protected Vector3 m_vInitEuler = new Vector3();

    public OtCharaAction_Base()
    {

    }

    /// <summary>
    /// Records position, local scale and local Euler angles as the base state at Init.
    /// </summary>
    public virtual void Init(GameObject pCharaSprite)
    {
        m_pTheSprite = pCharaSprite;

        if(m_pTheSprite != null)
        {
            m_vInitPos = m_pTheSprite.transform.position;
            m_vInitScale = m_pTheSprite.transform.localScale;
            m_vInitEuler = m_pTheSprite.transform.localEulerAngles;
        }
    }

    public void MainUpdate()
    {
        if(m_pTheSprite == null)
        {
            return;
        }

        switch(m_eFlow)
        {
            case eFLOW.IDLE:
                break;

            case eFLOW.TAKING_ACTION:
            case eFLOW.IN_BETWEEN:
                {
                    if(m_eFlow == eFLOW.TAKING_ACTION)
                    {
                        bool bEndAction = _ProcessTakingAction();

                        if(bEndAction)
                        {
                            m_eFlow = eFLOW.IN_BETWEEN;
                            _AnimatorForInBetween();
                        }
                    }
                    else
                    {
                        if(m_pValueAnim.IsEnd())
                        {
                            m_eFlow = eFLOW.TAKING_ACTION;
                            // Worked: a duration of 1.0 and an inter time of 0.5 give 1.5, so a
                            // counter of 1.58 when the wait is seen to end carries 0.08 into the
                            // new action.
                            float candTime = _GetActionDuration() + m_fInterTime;
                            float adjustTime = _GetExcessTime(m_fTotalTimeCounter, candTime);

                            m_fTotalTimeCounter = adjustTime;
                            _SetAnimator();
                        }
                    }

                    // ------------------

                    m_fTotalTimeCounter = m_fTotalTimeCounter + Time.deltaTime;
                    // The counter gains this frame's time after any phase change. The wait
                    // animator also advances after IsEnd was checked, so a finished wait is
                    // noticed on the following call.
                    m_pValueAnim.MainUpdate();
                }
                break;
        }
    }

    /// <summary>
    /// Returns how far the first value passes the limit, or 0 when it does not; for example, 1.2
    /// against 1.0 gives 0.2.
    /// </summary>
    protected float _GetExcessTime(float fExcessedTime, float fTimeLimit)
    {
        if(fExcessedTime > fTimeLimit)
        {
            return fExcessedTime - fTimeLimit;
        }

        return 0.0f;
    }

    private void _AnimatorForInBetween()
    {
        // The running animation is stopped first, because Animate is ignored while one is still
        // running.
        m_pValueAnim.Stop(false);
        m_pValueAnim.Animate(0.0f, 0.0f, m_fInterTime, OtDef.eEASETYPE.EASE_OUT, 1.0f);

        // for taking exceeding execution time account
        float exceedingTime = _GetExcessTime(m_fTotalTimeCounter, _GetActionDuration());
        // Set after Animate, because Animate resets the time to 0. A counter of 1.05 against a 1.0
        // action starts the wait 0.05 in.
        m_pValueAnim.ForceSetCurrentTime(exceedingTime);
    }

    /// <summary>
    /// The defaults give an action of zero length that ends on its first update in TAKING_ACTION.
    /// </summary>
    protected virtual float _GetActionDuration()
    {
        return 0.0f;
    }

    protected virtual bool _ProcessTakingAction()
    {
        return true;
    }

    protected virtual void _SetAnimator()
    {
    }

    protected virtual void _ResetSprite()
    {
    }

    /// <summary>
    /// Resets the cycle counter; an override that skips the base call keeps the counter from the
    /// previous run.
    /// </summary>
    protected virtual void _SetParam(params object[] pParams)
    {
        m_fTotalTimeCounter = 0.0f;
    }

    /// <summary>
    /// Parameters are set before _ResetSprite and _SetAnimator run, and the state changes last, so
    /// MainUpdate only acts on a prepared motion.
    /// </summary>
    public void Play(params object[] pParams)
    {
        _SetParam(pParams);

        _ResetSprite();
        _SetAnimator();

        m_eFlow = eFLOW.TAKING_ACTION;
    }

    /// <summary>
    /// Stop(false) leaves the animated value where it is and fires any end callback before the
    /// sprite is reset.
    /// </summary>
    public void Stop()
    {
        m_pValueAnim.Stop(false);
        _ResetSprite();

        m_eFlow = eFLOW.IDLE;
    }
}

[System.Serializable]
public class OtBounceParam
{
    public bool  enabled = true;
    public float duration = 0;
    public Vector2 bounceScale = new Vector2(1.0f, 1.0f);
    public bool  easeIn = false;
    /// <summary>
    /// Copies member by member; bounceScale is a struct, so the copy does not share it with the
    /// original.
    /// </summary>
    public OtBounceParam Copy()
    {
        return new OtBounceParam()
        {
            enabled = this.enabled,
            duration = this.duration,
            bounceScale = this.bounceScale,
            easeIn = this.easeIn
        };
    }
}
