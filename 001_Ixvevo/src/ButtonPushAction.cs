using UnityEngine;

public abstract class HpButtonPushAction
{
	public	enum	eButtonPushAction
	{
		NONE,
		SCALE,
		POSITION,
		TOGGLE_WITH_POSITION
	}

	/// <summary>
	/// The float parameter.
	/// </summary>
	public	float		floatParam;
	/// <summary>
	/// The vector2 parameter.
	/// </summary>
	public	Vector2		vector2Param	= new Vector2( 0f, 0f );
	/// <summary>
	/// The color parameter.
	/// </summary>
	public	Color		colorParam		= new Color( 0, 0, 0, 1 );
	/// <summary>
	/// <see cref="HpButtonPushAction"/> クラスの新しいインスタンスを初期化する.
	/// </summary>
	protected	HpButtonPushAction()
	{
	}

	/// <summary>
	/// 変数で指定されたタイプのアクションクラスを作成する.
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="ePushAction">アクション列挙子.</param>
	public static HpButtonPushAction	Create( eButtonPushAction ePushAction )
	{
		switch( ePushAction )
		{
			case eButtonPushAction.NONE:
			{
				return new HpButtonPushActionNone();
			}

			case eButtonPushAction.SCALE:
			{
				return new HpButtonPushActionScale();
			}

			case eButtonPushAction.POSITION:
			{
				return new HpButtonPushActionPosition();
			}

			case eButtonPushAction.TOGGLE_WITH_POSITION:
			{
				return new HpButtonPushActionToggleWithPosition();
			}

			default:
			{
				return new HpButtonPushActionNone();
			}
		}
	}

	/// <summary>
	/// 子クラスでの初期化処理（座標・スケールなどの取得）を行う仮想関数.
	/// </summary>
	/// <param name="pButton">パラメータ取得対象HpButtonインスタンス.</param>
	public abstract void	Init( HpButton pButton );

	/// <summary>
	/// ボタンが抑えられた時のアクションを行う仮想関数.
	/// </summary>
	/// <param name="pTransform">対象のTransform情報.</param>
	public abstract void OnButtonPressed( RectTransform pTransform );

	/// <summary>
	/// ボタンの押下離しに対する戻し動作のアクションを行う仮想関数.
	/// </summary>
	/// <param name="pTransform">対象のTransform情報.</param>
	public abstract void OnButtonReleased( RectTransform pTransform );
}


/// <summary>
/// ボタンを押しても動作しないプラグインのサンプル実装
/// </summary>
public class HpButtonPushActionNone : HpButtonPushAction
{
	/// <summary>
	/// <see cref="HpButtonPushActionNone"/> クラスの新しいインスタンスを初期化する.
	/// </summary>
	public HpButtonPushActionNone()
		: base()
	{
	}

	#region implemented abstract members of HpButtonPushAction

	/// <summary>
	/// 初期化処理.
	/// 取得対象のオブジェクト指定しない
	/// </summary>
	/// <param name="pButton">ボタン.</param>
	public override void Init( HpButton pButton )
	{
	}

	/// <summary>
	/// ボタンを押してもアクション無し
	/// </summary>
	/// <param name="pTransform">Transform ボタン.</param>
	public override void OnButtonPressed( RectTransform pTransform )
	{
	}

	/// <summary>
	/// ボタンを離しても戻し動作アクション無し
	/// </summary>
	public override void OnButtonReleased( RectTransform pTransform )
	{
	}

	#endregion //implemented abstract members of HpButtonPushAction
}


/// <summary>
/// ボタンを押した時だけ拡大・縮小
/// </summary>
public class HpButtonPushActionScale : HpButtonPushAction
{
	/// <summary>
	/// The rest scale is captured in Init, so a scale changed later is overwritten on the next
	/// press or release.
	/// </summary>
	private	Vector3		mbrInitScale	= Vector3.zero;			//	初期状態での倍率

	/// <summary>
	/// <see cref="HpButtonPushActionScale"/> クラスの新しいインスタンスを初期化する.
	/// </summary>
	public HpButtonPushActionScale()
		: base()
	{
	}

	#region implemented abstract members of HpButtonPushAction

	/// <summary>
	/// 初期化処理.
	/// 初期倍率値の設定
	/// </summary>
	/// <param name="pButton">ボタン.</param>
	public override void Init( HpButton pButton )
	{
		this.mbrInitScale	= pButton.transform.localScale;
	}

	/// <summary>
	/// ボタンを押すときに縮小アクション
	/// </summary>
	/// <param name="pTransform">Transform ボタン.</param>
	public override void OnButtonPressed( RectTransform pTransform )
	{
		// The scale is set relative to the rest scale, not multiplied, so repeated presses never
		// compound.
		pTransform.localScale	= this.mbrInitScale * floatParam;
	}

	/// <summary>
	/// ボタンを離すときに、拡大アクションで戻す
	/// </summary>
	public override void OnButtonReleased( RectTransform pTransform )
	{
		// This check skips the write during the every-frame release calls made while the cursor is
		// away.
		if( pTransform.localScale == this.mbrInitScale )
		{
			return;
		}

		pTransform.localScale	= this.mbrInitScale;
	}

	#endregion //implemented abstract members of HpButtonPushAction
}
