/*
 * One card in the idol selection list, bound by index to an idol model and a motivation gauge held
 * by the work group. Initialize loads the standing sprite and names, creates hidden SPECIAL and
 * GOOD feeling icons and a frame effect, and hooks the select button. SetUp resets colours, hides
 * those effects, reparents and fills the gauge, and shows the kizuna icon when asked. PlayFeeling
 * later reveals the icon and effect that match the idol's feeling, and a click forwards the card
 * to the selection screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenWorkGroupSelectIdolItem : MonoBehaviour
{
	[SerializeField]
	private GameObject			prefabFeelingSpecial;
	[SerializeField]
	private GameObject			prefabFeelingGood;
	[SerializeField]
	private GameObject			prefabIdolFramEffect;
	[SerializeField]
	private GameObject			gameObjectFeelingParent;
	[SerializeField]
	private GameObject			gameObjectIdolFramEffectParent;
	[SerializeField]
	private GameObject			gameObjectKizunaIcon;
	[SerializeField]
	private GameObject			gameObjectMotivationGaugeParent;

	[SerializeField]
	private Canvas				canvasFeelings			= null;
	[SerializeField]
	private Image				imageIdol				= null;
	[SerializeField]
	private Image				imageIdolBG				= null;
	[SerializeField]
	private Image				imageIdolFrame			= null;
	[SerializeField]
	private Color				defaultBGColor			= Color.white;
	[SerializeField]
	private Color				defaultIdolFrameColor	= Color.white;

	[SerializeField]
	private Text				textIdolName			= null;
	[SerializeField]
	private Text				textIdolNameRoma		= null;

	[SerializeField]
	private HpButtonEX			buttonSelectIdol		= null;
	[SerializeField]
	private HpUnityAnimation	animSlideIn				= null;

	/// <summary>
	/// Indexed by the desired work model's index in ShowFeelingColor, so it needs an entry for
	/// every such index.
	/// </summary>
	[SerializeField]
	private Sprite[]			spritesFrameEffect			= null;		// アイドルの枠の背景に表示されるエフェクト..
	[SerializeField]
	private Sprite				defaultSpriteFrameEffect	= null;		// 特にないときの..

	private int						mbrIndex = 0;			// このアイテムのインデックス..
	private HpWorkPartIdolModel		mbrIdolModel;			// アイドルモデル..
	private HpMotivationGauge		mbrMotivationGauge;		// モチベモデル
	
	private HpHappyIcon				mbrFeelingIconSpecial;		// アイドルのフィーリンガとアイコン..
	private HpHappyIcon				mbrFeelingIconGood;			// アイドルのフィーリンガとアイコン..

	private HpUnityAnimation		mbrFrameEffectAnim;			// アイドルに表示される枠の背景に映るエフェクト..
	private Image					mbrFrameEffectImage;

	public void Initialize( int sIndex )
	{
		ErrorCheck();
		
		mbrIndex			= sIndex;
		mbrIdolModel		= HpScreenWorkGroup.I.GetIdolModel( mbrIndex );
		mbrMotivationGauge	= HpScreenWorkGroup.I.GetMotivationGauge( mbrIndex );

		//-------------------------------------------------------------------------------------------------

		HpMasterCharacter	pChara	= mbrIdolModel.GetMstChara();

		// The sprite arrives through a callback and is assigned only if the image reference is
		// set.
		pChara.GetSpriteStanding( delegate( Sprite sprite ) {
			if( imageIdol != null ){
				imageIdol.sprite	= sprite;
			}
		});
		
		textIdolName.text		= pChara.name;
		textIdolNameRoma.text	= pChara.nameRoman;

		//-------------------------------------------------------------------------------------------------

		GameObject pFeelingIconObject	= GameObject.Instantiate( prefabFeelingSpecial ) as GameObject;
		this.mbrFeelingIconSpecial		= pFeelingIconObject.GetComponent<HpHappyIcon>();
		this.mbrFeelingIconSpecial.transform.SetParent( gameObjectFeelingParent.transform, false );
		// Both icons render through canvasFeelings and start hidden until PlayFeeling picks one.
		this.mbrFeelingIconSpecial.Initialize( this.canvasFeelings );
		this.mbrFeelingIconSpecial.gameObject.SetActive( false );

		GameObject	pFeelingIconGoodObject	= GameObject.Instantiate( prefabFeelingGood ) as GameObject;
		this.mbrFeelingIconGood				= pFeelingIconGoodObject.GetComponent<HpHappyIcon>();
		this.mbrFeelingIconGood.transform.SetParent( gameObjectFeelingParent.transform, false );
		this.mbrFeelingIconGood.Initialize( this.canvasFeelings );
		this.mbrFeelingIconGood.gameObject.SetActive( false );

		//-------------------------------------------------------------------------------------------------

		GameObject	pFrameEffectObject	= GameObject.Instantiate( prefabIdolFramEffect ) as GameObject;
		// The effect's animation and image are found among the prefab's children; PlayFeeling and
		// ShowFeelingColor later replace its sprite.
		mbrFrameEffectAnim				= pFrameEffectObject.GetComponentInChildren<HpUnityAnimation>();
		mbrFrameEffectImage				= pFrameEffectObject.GetComponentInChildren<Image>();
		pFrameEffectObject.transform.SetParent( gameObjectIdolFramEffectParent.transform, false );

		// The effect is shown and hidden by toggling its parent, not the effect object itself.
		gameObjectIdolFramEffectParent.SetActive( false );

		//-------------------------------------------------------------------------------------------------
		
		buttonSelectIdol.OnClickUp( CbSelectIdol );
	}
	
	public void SetUp( bool bActiveKizunaIcon )
	{
		//-------------------------------------------------
		
		imageIdolBG.color		= defaultBGColor;
		imageIdolFrame.color	= defaultIdolFrameColor;
		
		//-------------------------------------------

		mbrFeelingIconSpecial.gameObject.SetActive( false );
		mbrFeelingIconGood.gameObject.SetActive( false );

		gameObjectIdolFramEffectParent.SetActive( false );

		//-------------------------------------------
		
		// モチベ.
		mbrMotivationGauge.transform.SetParent( gameObjectMotivationGaugeParent.transform, false );
		mbrMotivationGauge.SetCurrentMotivation( mbrIdolModel.GetMotivation() );
		mbrMotivationGauge.SetFeatureMotivation( mbrIdolModel.GetMotivationNext() );
		mbrMotivationGauge.gameObject.SetActive( true );
		mbrMotivationGauge.SetUp( HpMotivationGauge.eMODE.NORMAL, 0f );
		
		
		gameObjectKizunaIcon.SetActive( bActiveKizunaIcon );

		//チュートリアルからの呼び出しであれば、最前面に配置
		if( HpTutorialManager.IsInTutorial() == true )
		{
			mbrFeelingIconSpecial.SetIconLayerToTop();
		}
	}

	public void PlaySlideIn( System.Action pCallback = null )
	{
		// Reset rewinds the slide-in so it can replay, and the optional callback is passed to
		// Play.
		animSlideIn.Reset();
		animSlideIn.Play( pCallback );
	}

	public void PlayFeeling()
	{
		HpDef.eIDOL_FEELING	eFeeling	= mbrIdolModel.GetFeeling();

		// At most one icon is shown: the SPECIAL icon for SPECIAL, the GOOD icon for GOOD, and
		// neither for any other feeling. The frame effect appears only for SPECIAL.
		this.mbrFeelingIconSpecial.gameObject.SetActive( eFeeling == HpDef.eIDOL_FEELING.SPECIAL );
		this.mbrFeelingIconGood.gameObject.SetActive( eFeeling == HpDef.eIDOL_FEELING.GOOD );

		gameObjectIdolFramEffectParent.SetActive( eFeeling == HpDef.eIDOL_FEELING.SPECIAL );

		// 特殊..
		if( eFeeling == HpDef.eIDOL_FEELING.SPECIAL ){

			// The default sprite is shown until a selection swaps it in ShowFeelingColor.
			mbrFrameEffectImage.sprite	= defaultSpriteFrameEffect;
			mbrFrameEffectAnim.Play();

			this.mbrFeelingIconSpecial.PlayIcon();
			
		// 好調..
		}else if( eFeeling == HpDef.eIDOL_FEELING.GOOD ){
			this.mbrFeelingIconGood.PlayIcon();
		}
	}
	
	public HpButtonEX GetSelectButton()
	{
		return this.buttonSelectIdol;
	}
		
	public HpWorkPartIdolModel GetIdolModel()
	{
		return mbrIdolModel;
	}

	public void ShowFeelingColor()
	{
		HpWorkPartWorkModel	pWorkModel	= mbrIdolModel.GetDesiredWorkModel();
		
		// スペシャルでなきゃ色変え無い..
		HpDef.eIDOL_FEELING	eFeeling	= mbrIdolModel.GetFeeling();

		// Only a SPECIAL idol that has a desired work takes its frame sprite and its background
		// and frame colours from that work; otherwise nothing changes.
		if( pWorkModel != null && eFeeling == HpDef.eIDOL_FEELING.SPECIAL ){

			mbrFrameEffectImage.sprite	= spritesFrameEffect[pWorkModel.GetIndex()];

			imageIdolBG.color			= pWorkModel.GetMainColor();
			imageIdolFrame.color		= pWorkModel.GetMainColor();
		}
	}

	private void ErrorCheck()
	{
	}

	private void CbSelectIdol()
	{
		//チュートリアル中
		if( HpTutorialManager.IsInTutorial() == true )
		{
			mbrFeelingIconSpecial.SetIconLayerToMain();
		}
	
		if( mbrIdolModel.GetFeeling() == HpDef.eIDOL_FEELING.GOOD ){
			// For a GOOD idol the select voice plays once its system voice has been requested; the
			// id is captured for the delayed delegate.
			int	sCharacterId	= (int)mbrIdolModel.GetMstChara().keyId;
			HpUIAudioPlayer.RequestSystemVoice( sCharacterId, delegate(){
				HpUIAudioPlayer.PlaySystemVoice( sCharacterId, HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM08001_PRODUCE_SELECT );
			});
		}

		// The selection is always forwarded; the screen accepts or ignores it depending on its
		// state.
		HpScreenWorkGroupSelectIdol.I.SelectIdol( this );
	}
}
