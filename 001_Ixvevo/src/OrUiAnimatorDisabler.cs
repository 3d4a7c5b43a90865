/*
 * Hides pTargetGameObject once pCheckAnimator's base layer reaches a state named "end". The check
 * runs each frame, but only while the target is active.
 */
using UnityEngine;

public class OrUiAnimatorDisabler : MonoBehaviour
{
	public Animator   pCheckAnimator;
    public GameObject pTargetGameObject;
    // ===========================================================
	// System Function
	// ===========================================================
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Awake()
	{
	}
	
	/// <summary>
	/// 破棄
	/// </summary>
	public void OnDestroy ()
	{
	}
	
	/// <summary>
	/// 1フレーム目の更新直前
	/// </summary>
	private void Start ()
	{
		_ErrorCheck ();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update ()
	{
        if (this.pTargetGameObject.activeSelf)
        {
            // Layer 0 only. States on other layers are never checked.
            if (this.pCheckAnimator.GetCurrentAnimatorStateInfo(0).IsName("end"))
            {
                this.pTargetGameObject.SetActive(false);
            }
        }
	}
	
	// ===========================================================
	// Private Function
	// ===========================================================
	
	private void _ErrorCheck()
	{
	}
}
