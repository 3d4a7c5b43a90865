/*
 * Adds a pluggable press effect to the button. Awake builds the push action chosen by pushAction,
 * copies the inspector values into it and lets it read the button's starting state. The press and
 * release hooks then pass the cached RectTransform to that action. The canvas comes from
 * HpUIManager's main canvas when one exists.
 */
using UnityEngine;

public class HpButtonEX : HpButton
{
	public	HpButtonPushAction.eButtonPushAction	pushAction;
	private HpButtonPushAction						mbrPushAction;

	public float ScaleOnPressed = 0.95f;

	public Vector2 ShadowDistance = new Vector2(0f, -3f);
	public Color ShadowColor = new Color(0.114f, 0.114f, 0.114f, 0.7f);

	private RectTransform mbrCachedTransform;

	public new void Awake()
	{
		// The enabled state follows the tutorial manager, so Update and hit testing may be off
		// from the start.
		base.enabled			= HpTutorialManager.GetButtonEnabled();
		mbrCachedTransform		= base.GetComponent<RectTransform>();

		// Create falls back to the no-op action for unknown values, so mbrPushAction is non-null
		// once Awake has run.
		mbrPushAction			= HpButtonPushAction.Create( pushAction );
		mbrPushAction.floatParam	= ScaleOnPressed;
		mbrPushAction.vector2Param	= ShadowDistance;
		mbrPushAction.colorParam	= ShadowColor;

		mbrPushAction.Init( this );
	}

	/// <summary>
	/// 自身の場所から上にあるCanvas情報を探し、返す.
	/// </summary>
	/// <returns>The self canvas.</returns>
	protected override Canvas FindSelfCanvas()
	{
		Canvas	cmpCanvas	= HpUIManager.GetMainCanvas();

		if( cmpCanvas == null )
		{
			return	base.FindSelfCanvas();
		}

		return	cmpCanvas;
	}

	/// <summary>
	/// ボタン下にあるCanvasを強制的に上書きする.
	/// </summary>
	public	void	OverrideCanvasBruteForce( Canvas pNewCanvas )
	{
		if( this.mbrSelfCanvas != pNewCanvas )
		{
			this.mbrSelfCanvas	= pNewCanvas;
		}
	}

	/// <summary>
	/// Raises the button pressed event.
	/// </summary>
	protected override void OnUpdateButtonPressed()
	{
		mbrPushAction.OnButtonPressed( mbrCachedTransform );
	}

	/// <summary>
	/// Raises the button released event.
	/// </summary>
	protected override void OnUpdateButtonReleased()
	{
		mbrPushAction.OnButtonReleased( mbrCachedTransform );
	}
}
