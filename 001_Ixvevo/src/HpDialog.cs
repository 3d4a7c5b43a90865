/*
 * Shows a dialog by scaling it from zero up to its authored localScale, and closes it by scaling
 * back to zero and then destroying the barrier Image it was parented under. InternalSetBarrier
 * must run before a close, because PopDownAndDestroy reads objDialogBarrier. The UI manager's top
 * barrier is enabled while either animation plays and is cleared in the end callbacks. Optional
 * callbacks fire when each animation starts and ends.
 */
using UnityEngine;


using UnityEngine.UI;

public class HpDialog : MonoBehaviour
{
	public enum eANIMTYPE
	{
		NONE = 0,
		POPUP
	}

	public eANIMTYPE animType = eANIMTYPE.POPUP;

	public float animDuration = 0.3f;

	public bool canTapOutsideToClose = false;
	
	private Image objDialogBarrier = null;

	private System.Action	cbOnPopUpEnter	= null;
	private System.Action	cbOnPopUpEnd	= null;
	private System.Action	cbOnPopDownEnter= null;
	private System.Action	cbOnPopDownEnd	= null;
	private System.Action cbOnBackKeyPressed = null;

	// 타입 별로 다양한 동작을 수행
	// 기본 구조를 구성하기 때문에 반드시 필요한 HpAnimPlayer를 prefab에 넣어두지 않고,  스크립트 내부에서 자동추가.
	HpAnimPlayer animPlayer = null;
	HpAnimKey animKey = new HpAnimKey();

	public void Start()
	{
		InitAnim();

		PopUp(5.0f);
	}

	public void Update()
	{
	}

	void InitAnim()
	{
		if(animPlayer == null)
		{
			animPlayer = transform.gameObject.AddComponent<HpAnimPlayer>();
		}
	}

	void PopUp(float fEaseVal)
	{
		HpUIManager.EnableTopBarrier(true);

		animKey.easeType = HpAnimPlayer.eEASETYPE.EASE_OUT;
		// With animType NONE, duration and ease are zeroed, while the same key and the same
		// callbacks are still used.
		animKey.animDuration = (animType != eANIMTYPE.NONE) ? animDuration : 0.0f;
		animKey.animDelay = 0.0f;
		animKey.animEase = (animType != eANIMTYPE.NONE) ? fEaseVal : 0.0f;
		animKey.animType = HpAnimPlayer.eANIMTYPE.SCALE;
		animKey.isReverse = false;
		animKey.theObject = gameObject;
		// The first two components start at zero and tweenTo is the current localScale, so the
		// dialog grows from zero width and height to its authored scale.
		animKey.tweenFrom = new Vector4(0.0f, 0.0f, 1.0f, 1.0f);
		animKey.tweenTo = transform.localScale;

		// The single animKey is shared by both directions, so the list is cleared and callbacks
		// are rebound to index 0 on every call.
		animPlayer.animKeys.Clear();
		animPlayer.animKeys.Add(animKey);
		animPlayer.SetOnEnterTween(0, PopUpEnterCallback);
		animPlayer.SetOnEndTween(0, PopUpCallback);
		animPlayer.PlayAll();
	}

	void PopDown(float fEaseVal)
	{
		// 애니메이션 플레이어가 없다면 즉시 제거
		if(animPlayer == null)
		{
			PopDownEnterCallback();
			PopDownAndDestroy();
			return;
		}

		HpUIManager.EnableTopBarrier(true);
		
		animKey.easeType = HpAnimPlayer.eEASETYPE.EASE_IN;
		animKey.animDuration = (animType != eANIMTYPE.NONE) ? animDuration : 0.0f;
		animKey.animDelay = 0.0f;
		animKey.animEase = (animType != eANIMTYPE.NONE) ? fEaseVal : 0.0f;
		animKey.animType = HpAnimPlayer.eANIMTYPE.SCALE;
		animKey.isReverse = false;
		animKey.theObject = gameObject;
		animKey.tweenFrom = transform.localScale;
		animKey.tweenTo = new Vector4(0.0f, 0.0f, 1.0f, 1.0f);

		animPlayer.animKeys.Clear();
		animPlayer.animKeys.Add(animKey);
		animPlayer.SetOnEnterTween(0, PopDownEnterCallback);
		animPlayer.SetOnEndTween(0, PopDownAndDestroy);
		animPlayer.PlayAll();
	}
	
	void PopUpEnterCallback()
	{
		if(cbOnPopUpEnter != null)
			cbOnPopUpEnter();
	}

	void PopUpCallback()
	{
		if(cbOnPopUpEnd != null)
			cbOnPopUpEnd();

		HpUIManager.EnableTopBarrier(false);
	}

	void PopDownEnterCallback()
	{
		if(cbOnPopDownEnter != null)
			cbOnPopDownEnter();
	}
		
	void PopDownAndDestroy()
	{
		if(cbOnPopDownEnd != null)
			cbOnPopDownEnd();

		HpUIManager.EnableTopBarrier(false);

		// The dialog was made a child of this barrier, so destroying the barrier removes the
		// dialog as well.
		Object.Destroy(objDialogBarrier.gameObject);
	}

	public void InternalSetBarrier(Image pBarrier)
	{
		Transform lvBarrierParent = transform.parent;
		pBarrier.gameObject.SetActive(true);

		// HpUIDialogCloseButtonRow(pBarrier)을 넣을 때 호출이 따로 안되는 문제가 있어서 SetActive를 추가.
		pBarrier.transform.SetParent(lvBarrierParent, false);
		transform.SetParent(pBarrier.transform);
		objDialogBarrier = pBarrier;

		if(canTapOutsideToClose)
		{
			// When canTapOutsideToClose is set, an HpButtonEX added to the barrier runs
			// CloseDialog on click-up, the same path the default back key uses.
			HpButton lvButtonEx = pBarrier.gameObject.AddComponent<HpButtonEX>();
			lvButtonEx.OnClickUp(CloseDialog);
		}
	}

	public void InternalDestroy()
	{
		Object.DestroyImmediate(objDialogBarrier.gameObject);
	}

	public void CloseDialog()
	{
		PopDown(5.0f);
	}

	public void SetOnPopUpEnter(System.Action pCallBack)
	{
		cbOnPopUpEnter = pCallBack;
	}

	public void SetOnPopUpEnd(System.Action pCallBackonEnd)
	{
		cbOnPopUpEnd = pCallBackonEnd;
	}

	public void SetOnPopDownEnter(System.Action pCallBack)
	{
		cbOnPopDownEnter = pCallBack;
	}

	public void SetOnPopDownEnd(System.Action pCallBackonEnd)
	{
		cbOnPopDownEnd = pCallBackonEnd;
	}

	public void OnBackKeyPressed(System.Action callback)
	{
		cbOnBackKeyPressed = callback;
	}

	public void InternalCbOnBackKeyPressed()
	{
		// PopUp은 눌러도 동작하지 않음.
		if(animPlayer == null || !animPlayer.IsEnd())
		{
			return;
		}

		if(cbOnBackKeyPressed != null)
		{
			cbOnBackKeyPressed();
		}
		else
		{
			CloseDialog();
		}
	}

	public Image GetDialogBarrier()
	{
		return objDialogBarrier;
	}
}
