/*
 * Drives one performer card in the rhythm UI. Setup must come first: it looks up the card's child
 * UI parts by fixed names, then fills the card from an OmniRhythmCardParam. That covers the
 * sprite, name, element frame, rarity icon and motivation display. It then sets the selection,
 * disabled, kizuna and special-performance flags and shows or hides the tap button. The frame and
 * rarity sprites come from lists on OrRhythmView.I, indexed by values in the card parameter.
 * KickAnim later reads those flags to choose an Animator state name, so they must be current
 * before each call; this includes the public bSelected, which Setup resets to false.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrUiCard : MonoBehaviour
{
    //-----------------------
    // 定数.
    //-----------------------

    private const int c_sElementMax          = 3;     // 属性の数.
    private const int c_sMotivationBase      = 100;   // モチベーションの基本値.
    private const float c_fMotivationMax     = 100.0f;// モチベーションの最大値.



    //-----------------------
    // Public変数.
    //-----------------------

    [HideInInspector]
    public bool bSelected;       // カードが選択中か？
    [HideInInspector]
    public bool bDisabled;       // カードが参加不可状態か？
    [HideInInspector]
    public int sKizunaIndex = -1;// キズナ情報があるときにはインデックス+1, ないときは-1.
    [HideInInspector]
    public bool bSpecialPfm;     // 必殺技で演技するか？



    //-----------------------
    // Private変数.
    //-----------------------

    private Text pCharaNameText;// キャラ名のテキスト.
    private Image pCardImage;   // カード画像.

	private Image pCardElementFrame;   // 属性の枠.
	private Image pCardRarityIcon;   // レアリティ.

    private GameObject pMotivation200;      // モチベーションが200%のときに表示するGameObject.
    private Text pMotivationText;       // モチベーションが200%以外のときのテキスト.

    private GameObject pCardButton;     // カド全体のタップボタン.

    private Animator pPfCardAnimator;   // 演技者UIカードのアニメーター.



    //
    // 構造体・列挙型.
    //

    public enum eANIMATION_TYPE
    {
        /// <summary>
        /// Each value picks a family of Animator state names in KickAnim; the disabled, kizuna,
        /// special and normal variants are chosen inside each family.
        /// </summary>
        ANIM_APPEAR     = 0,
        ANIM_IDLE       ,
        ANIM_END        ,
        ANIM_SEL_START  ,
    };
	


    //
    // 基本処理.
    //

    /* Awake.
     */
    public void Awake()
    {
    }
    
    /* OnDestroy.
     */
    public void OnDestroy()
    {
    }

    /* Start.
     */
    private void Start()
    {
    }

    /* Update.
     */
    private void Update()
    {
    }
    
    /* 名前で子供Transformを検索.
     */
    private Transform _GetChildByName( Transform pTrfm, string pName )
    {
        // Checks only direct children, in sibling order, and returns the first exact,
        // case-sensitive name match. Deeper descendants are not searched, and no match yields
        // null.
        for ( int i = 0; i < pTrfm.childCount; ++i )
        {
            Transform pChildTrfm = pTrfm.GetChild(i);

            // 名前が一致したらそれを返す.

            if ( pName == pChildTrfm.name )
            {
                return pChildTrfm;
            }
        }
            
        return null;
    }


    /* カード内のUIを取得.
     */
    private void _GetUiParts()
    {
        // The path is fixed: pf_card under this object, then root and Button under pf_card, then
        // the display parts under root. A missing child leaves a null Transform, and the
        // GetComponent or gameObject access on it throws NullReferenceException.
        Transform pCardTrfm = _GetChildByName( transform,"pf_card" );

        Transform pRootTrfm  = _GetChildByName( pCardTrfm, "root" );
        Transform pButtonTrfm= _GetChildByName( pCardTrfm, "Button" );

        Transform pCharaNameTrfm  = _GetChildByName( pRootTrfm, "chara_name" );
        Transform pCardImageTrfm  = _GetChildByName( pRootTrfm, "card_dummy" );

        Transform pFrameTrfm    = _GetChildByName( pRootTrfm, "pt_frame" );
		Transform pRarityTrfm   = _GetChildByName( pRootTrfm, "pt_rarity" );
		Transform pMotiv200Trfm = _GetChildByName( pRootTrfm, "motiv_num_dummy200" );
		Transform pMotivationTrfm= _GetChildByName( pRootTrfm,"motiv_num_dummy" );

        pCharaNameText  = pCharaNameTrfm.GetComponent<Text>();
        pCardImage      = pCardImageTrfm.GetComponent<Image>();

		pCardElementFrame= pFrameTrfm.GetComponent<Image>();
		pCardRarityIcon = pRarityTrfm.GetComponent<Image>();

        pMotivation200  = pMotiv200Trfm.gameObject;
        pMotivationText = pMotivationTrfm.GetComponent<Text>();

        pCardButton     = pButtonTrfm.gameObject;

        // The Animator is taken from pf_card itself, not from root, and it is the one KickAnim
        // plays states on.
        pPfCardAnimator = pCardTrfm.GetComponent<Animator>();
    }

    /* エラーチェック.
     */
    private void _ErrorCheck()
    {
    }



    //
    // 操作関数.
    //

    /* セットアップ.
     */
    public void Setup( OmniRhythmCardParam pCardParam, bool bDisable_, bool bFirst )
    {
        // Has to run before the parameter block, since every UI field used below is null until
        // _GetUiParts assigns it; it runs again on each Setup.
        _GetUiParts();  // UIを取得.
        
        _ErrorCheck();  // エラーチェック.


        // パラメータ設定.
        
        OmniRhythmModel pModel = OmniRhythmManager.I.pTheModel;

        pCardImage.sprite   = pCardParam.pCardSpriteLarge;

        pCharaNameText.text = pCardParam.pCharaName;

        // 属性フレーム.
        pCardElementFrame.sprite = OrRhythmView.I.pElementFrameList[pCardParam.sFrameImageIndex];

		// レアリティアイコン.
		pCardRarityIcon.sprite = OrRhythmView.I.pRarityIconList[pCardParam.sRarityImageIndex];
		
		// モチベーション
		if( c_fMotivationMax <= pCardParam.fMotivation )
		{
			// At or above c_fMotivationMax (100) the fixed 200 object is shown in place of the
			// numeric text.
			pMotivation200.SetActive(true);
			pMotivationText.gameObject.SetActive(false);
		}
		else
		{
			pMotivation200.SetActive(false);
			pMotivationText.gameObject.SetActive(true);
			// The int sum is formed before the string join. For example, fMotivation 35.7
			// truncates to 35, 100 + 35 gives 135, and the text becomes 135 followed by the
			// suffix. Truncation is toward zero, so -20.5 gives 80.
			pMotivationText.text = c_sMotivationBase + (int)(pCardParam.fMotivation) + "t";
		}

        // イベントの種類によってモチベーション非表示にする.

		if( pModel.eLiveType != OrDef.eLIVE_TYPE.STANDARD && pModel.eLiveType != OrDef.eLIVE_TYPE.CYCLE_EVENT )
		{
			// Runs after the motivation branch, so for any live type other than STANDARD and
			// CYCLE_EVENT both motivation displays end up hidden whatever the value.
			pMotivation200.SetActive(false);
			pMotivationText.gameObject.SetActive(false);
		}

        // Selection is always cleared here; bSelected is public, and KickAnim reads it to choose
        // the selected variants.
        bSelected  = false;
        bDisabled  = bDisable_;

        sKizunaIndex = ( bFirst ? pCardParam.sKizunaIndex : -1 );   // メンバー名演技一曲目でパラメータがあればインデックス値設定、ないときは-1.

        // Kizuna is taken only when bFirst is true and bSpecialPfm only when it is false, so Setup
        // never leaves both the kizuna index and bSpecialPfm active together.
        bSpecialPfm  = ( !bFirst && pCardParam.bHasSpPfm ); // メンバー名演技の２曲目以降で固有笑顔もちならtrue.


		// Setup.

		SetButtonEnable( !bDisabled );
    }




    /* 演技者タッチボタンON/OFF.
     */
    public void SetButtonEnable( bool bFlag )
    {
        // Activates or deactivates the Button GameObject itself, so with false the card has no
        // active tap target.
        pCardButton.SetActive( bFlag );
    }



    /* アニメーション設定.
     */
    public void KickAnim( eANIMATION_TYPE eAnmType, bool bKizunaSecond=false )
    {
        // The name stays empty if eAnmType matches none of the four cases.
        string pAnimName = "";

        // Priority inside each case is disabled first, then kizuna, then special performance, then
        // normal; ANIM_SEL_START skips the disabled check. IDLE and END also split on bSelected.
        switch ( eAnmType )
        {
        case eANIMATION_TYPE.ANIM_APPEAR:
            {
                if ( !bDisabled )
                {
                    if ( -1 != sKizunaIndex )
                    { 
                        pAnimName = "pf_card_kizuna_appear_anm";    // キズナ.
                    }
                    else if ( bSpecialPfm )
                    {
                        pAnimName = "pf_card_sp_appear_anm";        // 固有演技.
                    }
                    else
                    {
                        pAnimName = "pf_card_appear_anm";           // 通常演技.
                    }
                }
                else
                {
                    pAnimName = "pf_card_disabled_appear_anm";      // ディスエーブル.
                }
            }
            break; 

        case eANIMATION_TYPE.ANIM_IDLE:
            {
                if ( !bDisabled )
                {
                    if ( bSelected )
                    {
                        if ( -1 != sKizunaIndex )
                        { 
                            pAnimName = "pf_card_kizuna_selected_idle_anm"; // キズナ.
                        }
                        else if ( bSpecialPfm )
                        {
                            pAnimName = "pf_card_sp_selected_idle_anm";     // 固有演技.
                        }
                        else
                        {
                            pAnimName = "pf_card_selected_idle_anm";        // 通常演技.
                        }
                    }
                    else
                    {
                        if ( -1 != sKizunaIndex )
                        { 
                            pAnimName = "pf_card_kizuna_idle_anm";          // キズナ.
                        }
                        else if ( bSpecialPfm )
                        {
                            pAnimName = "pf_card_sp_idle_anm";              // 固有演技.
                        }
                        else
                        {
                            pAnimName = "pf_card_idle_anm";                 // 通常演技.
                        }
                    }
                }
                else
                {
                    pAnimName = "pf_card_disabled_idle_anm";                // ディスエーブル.
                }
            }
            break; 

        case eANIMATION_TYPE.ANIM_END:
            {
                if ( !bDisabled )
                {
                    if ( bSelected )
                    {
                        if ( -1 != sKizunaIndex )
                        { 
                            // bKizunaSecond affects only this path, a selected kizuna card ending;
                            // every other path ignores it.
                            if ( bKizunaSecond )
                            {
                                pAnimName = "pf_card_kizuna_selected_end2_anm";     // キズナ.
                            }
                            else
                            { 
                                pAnimName = "pf_card_kizuna_selected_end_anm";      // キズナ.
                            }
                        }
                        else if ( bSpecialPfm )
                        {
                            pAnimName = "pf_card_sp_selected_end_anm";              // 固有演技.
                        }
                        else
                        {
                            pAnimName = "pf_card_selected_end_anm";                 // 通常演技.
                        }
                    }
                    else
                    {
                        if ( -1 != sKizunaIndex )
                        { 
                                pAnimName = "pf_card_kizuna_end_anm";               // キズナ.
                        }
                        else if ( bSpecialPfm )
                        {
                            pAnimName = "pf_card_sp_end_anm";                       // 固有演技.
                        }
                        else
                        {
                            pAnimName = "pf_card_end_anm";                          // 通常演技.
                        }
                    }
                }
                else
                {
                    pAnimName = "pf_card_disabled_end_anm";                         // ディスエーブル.
                }
            }
            break; 

        case eANIMATION_TYPE.ANIM_SEL_START:
            {
                if ( -1 != sKizunaIndex )
                { 
                    pAnimName = "pf_card_kizuna_selected_start_anm";    // キズナ.
                }
                else if ( bSpecialPfm )
                {
                    pAnimName = "pf_card_sp_selected_start_anm";        // 固有演技.
                }
                else
                {
                    pAnimName = "pf_card_selected_start_anm";           // 通常演技.
                }
            }
            break; 
        }


        //  必殺技演出カットフラグ用にサフィックスを付与.

        if ( !OmniRhythmManager.GetRhythmEffectFlag() )
        {
            // Example: ANIM_IDLE on a selected special card with the effect flag off plays
            // pf_card_sp_selected_idle_anm_simple, so the controller is looked up by the suffixed
            // name.
            pAnimName += "_simple";
        }


        pPfCardAnimator.Play( pAnimName );
    }
}
