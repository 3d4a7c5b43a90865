using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カットインパラメーター
/// </summary>
[System.Serializable]
public class HpScreenMyPageTemplateCutinAnimParam
{
    //アニメーション時間
    public float animDuration;

    //アニメーションイージング係数
    public float animEase;

    //アニメーションタイプ
    public HpAnimPlayer.eEASETYPE easeType;
}

/// <summary>
/// セリフパラメーター
/// </summary>
[System.Serializable]
public class HpScreenMyPageTemplateSerifAnimParam
{
    //アニメーションタイプ
    public HpAnimPlayer.eANIMTYPE animType
        = HpAnimPlayer.eANIMTYPE.SCALE;

    //アニメーション時間 
    public float animDuration;

    //アニメーションイージング係数
    public float animEase;

    //アニメーションイージングタイプ
    public HpAnimPlayer.eEASETYPE easeType;

    //アニメーションディレイ
    public float animDelay;

    //アニメーションFrom
    public Vector3    tweenFrom = new Vector3();

    //アニメーションTo
    public Vector3    tweenTo   = new Vector3();
}
