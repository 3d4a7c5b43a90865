/*
 * Plays a motivation gauge in ending mode for one idol: Init stores the motivation, Start loads,
 * configures and plays a gauge with it, and Update holds the gauge for a short delay before
 * driving it every frame.
 */
using UnityEngine;

public class HpMarathonStageAppealMotivation : MonoBehaviour
{
    private const float c_DURATION = 0.35f;
    private const float c_WAIT_TIME = 0.30f;

    private HpMotivationGauge mbrMotivationGauge;
    private float mbrWaitTime = 0.0f;
    private HpMotivation mbrMotivation;

    private void Start()
    {
        mbrMotivationGauge = HpMotivationGauge.Load(gameObject.transform);
        mbrMotivationGauge.Initialize();
        mbrMotivationGauge.SetSound(false);
        mbrMotivationGauge.SetCurrentMotivation(mbrMotivation);
        mbrMotivationGauge.SetUp(HpMotivationGauge.eMODE.ENDING, c_DURATION);
        mbrMotivationGauge.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // Frame time is added until 0.30 s have passed; after that MainUpdate runs every frame and
        // the timer stops growing.
        if(mbrWaitTime >= c_WAIT_TIME)
        {
            mbrMotivationGauge.MainUpdate();
        }
        else
        {
            mbrWaitTime += Time.deltaTime;
        }
    }

    public void Init(HpMotivation pMotivation)
    {
        mbrMotivation = pMotivation;
    }
}
