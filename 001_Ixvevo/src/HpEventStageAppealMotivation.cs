/*
 * Drives a motivation gauge for one appeal. Init stores the motivation, Start loads the gauge with
 * this transform and starts its ending animation without sound, and Update waits 0.3 seconds
 * before advancing it each frame.
 */
using UnityEngine;

/// <summary>
/// 大好度ゲージを初期化します
/// </summary>
public class HpEventStageAppealMotivation : MonoBehaviour
{
    const float c_DURATION = 0.35f;
    const float c_WAIT_TIME = 0.3f;

    private HpMotivationGauge mbrMotivationGauge;
    private float mbrWaitTime;
    private HpMotivation mbrMotivation;

    // Use this for initialization
    void Start()
    {
        mbrMotivationGauge = HpMotivationGauge.Load(transform);
        mbrMotivationGauge.Initialize();
        mbrMotivationGauge.SetSound(false);
        mbrMotivationGauge.SetCurrentMotivation(mbrMotivation);
        mbrMotivationGauge.SetUp(HpMotivationGauge.eMODE.ENDING, c_DURATION);
        mbrMotivationGauge.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (mbrWaitTime >= c_WAIT_TIME)
        {
            mbrMotivationGauge.MainUpdate();
        }
        else
        {
            mbrWaitTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Must run before Start, since Start passes the stored motivation to the gauge.
    /// </summary>
    public void Init(HpMotivation pMotivation)
    {
        mbrMotivation = pMotivation;
    }
}
