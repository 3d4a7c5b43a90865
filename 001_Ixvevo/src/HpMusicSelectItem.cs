/*
 * Drives one jacket cell in the music select scroll list. Every frame it turns the cell's scroll
 * position into a distance from the center in items, fades and disables the cell by that distance,
 * and marks it selected in HpMusicSelect when it sits at the center. It also cross-fades its badge
 * icons (pickup, campaign pickup, mission target) using the cycle index and fade value
 * HpMusicSelect supplies. Clicking an off-center cell tweens the parent list to bring that cell to
 * the center, with snapping off until the tween ends. SetItemData and SetPlayType fill the cell
 * for a song and play type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


// 楽曲情報の各項目
public class HpMusicSelectItem : MonoBehaviour
{
    // === SerializeFields ===
    [SerializeField]
    private HpScrollLoop parentScroll;

    [SerializeField]
    private HpScrollItem item;

    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Image imageJacket;
    [SerializeField]
    private CanvasGroup pickup;
    [SerializeField]
    private CanvasGroup campaignPickupIcon; // ピックアップコンテンツであることを示す
    [SerializeField]
    private CanvasGroup missionTargetIcon; // ミッション対象楽曲であることを示す
    [SerializeField]
    private GameObject newIcon;
    [SerializeField]
    private GameObject frame;
    [SerializeField]
    private HpButtonEX buttonItem;

    [SerializeField]
    private HpAnimPlayer parentAnimPlayer;

    // === Prefab 定数 ===
    private const string c_LOG_HEADER = "[HpMusicSelectItem] ";

	private const int c_ENABLE_SWITCING_DISPLAY_ICON_COUNT	= 1;

    // === メンバ変数 ===
    private float mbrLengthFromCenter;
    /// <summary>
    /// Signed distance from the list center in items, set by UpdateGUI; mbrLengthFromCenter holds
    /// its absolute value.
    /// </summary>
    private float mbrItemPosition;
    private HpSongSet mbrSongSet;
    /// <summary>
    /// Locked overlay, created for the first locked song and afterwards only shown or hidden.
    /// </summary>
    private GameObject mbrLockedThumb;

    // NEXTとCURRENTのアイコンチェンジ用の変数たち
	private int mbrCurrentIconIndex = -1; // 何番目のアイコンが表示されているか
	private CanvasGroup mbrCurrentIcon = null; // 表示中のアイコン
    private CanvasGroup mbrNextIcon = null; // 次のアイコン


    // === 関数 ===

    // 開始処理
    void Start()
    {
        // 初期化
        Init();

        // Starts in step with the shared cycle index, so Update rebuilds the icon pair only when
        // HpMusicSelect advances it.
        mbrCurrentIconIndex = HpMusicSelect.I.GetCurrentIconIndex();
        SetIconToAnimate();
    }

    // 更新
    void Update()
    {
        UpdateGUI();
        UpdateIconFade(); // アイコンを変化させる情報

        if ( mbrCurrentIconIndex != HpMusicSelect.I.GetCurrentIconIndex() ) {
            SetIconToAnimate();
            mbrCurrentIconIndex = HpMusicSelect.I.GetCurrentIconIndex();
        }
    }

    // アイコンのフェード処理
    void UpdateIconFade()
    {
        // SetIconToAnimate sets or clears both fields together, so both being null means fewer
        // than two icons and nothing to fade.
        if ( mbrCurrentIcon == null && mbrNextIcon == null ) {
            return;
        }

        float pickupFadeValue = HpMusicSelect.I.GetPickupFadeValue();

        // The two alphas always sum to 1: at fade value 0.3 the current icon shows at 0.3 and the
        // next at 0.7.
        mbrCurrentIcon.alpha = pickupFadeValue;
        mbrNextIcon.alpha = 1.0f - pickupFadeValue;
    }

    // アイコンに入れ替え情報を入れる
    void SetIconToAnimate()
    {
        // Without a song there are no icons to pick; the pair is built again the next time the
        // shared index changes.
        if ( mbrSongSet == null ) {
            return;
        }
        
        List<CanvasGroup> iconList = new List<CanvasGroup>();
        if ( mbrSongSet.bIsPickup ) {
            iconList.Add( this.pickup );
        }
        if ( HpMusicSelect.I.IsPickupFadeTarget(mbrSongSet) ) {
            iconList.Add( this.campaignPickupIcon );
        }
        if ( HpMusicSelect.I.IsMissionTargetSong(mbrSongSet.sSongID) ) {
            iconList.Add( this.missionTargetIcon );
        }

        // With zero or one icon there is nothing to cycle, so the current and next icons are
        // cleared and a lone icon is shown fully.
        if ( iconList.Count > 1 ) {
            // The index wraps by the icon count: with index 4 and three icons, the current is icon
            // 1 and the next is icon 2.
            mbrCurrentIcon	= iconList[ mbrCurrentIconIndex % iconList.Count ];
            mbrNextIcon		= iconList[ ( mbrCurrentIconIndex + 1 ) % iconList.Count ];

            // 一度非表示にする
            for ( int i = 0; i < iconList.Count; i++ ) {
                if ( i != mbrCurrentIconIndex && iconList[i].alpha != 0 ) {
                    iconList[i].alpha = 0;
                }
            }
        } else {
            mbrCurrentIcon = null;
            mbrNextIcon = null;
            for ( int i = 0; i < iconList.Count; i++ ) {
                iconList[i].alpha = 1.0f;
            }
        }
    }

    // 初期化
    void Init()
    {
        CheckInitObjects();
        // Registers this cell with HpMusicSelect under its scroll item index.
        HpMusicSelect.I.SetItem( item.itemIndex, this );
        buttonItem.OnClickUp( CbItemClick );

        // CbItemClick switches snapping off for the centering tween; this callback turns it back
        // on when all animations end.
        parentAnimPlayer.SetOnEndAll( () => {
            parentScroll.isSnapItem = true;
        });
    }

    // 表示情報を更新
    void UpdateGUI()
    {
        // Nothing is computed until the scroll reports at least one item per group.
        if ( parentScroll.itemNumPerGroup <= 0 ) {
            return;
        }

        Vector3 v = item.GetPosInContentSpace();
        // Position in item units: with an item height of 120 and spacing of 20, a y of 280 gives
        // 2.0, two items from the center.
        mbrItemPosition = v.y / (item.heightY + parentScroll.spacePerItem);
        mbrLengthFromCenter = Mathf.Abs(mbrItemPosition);
        HideObjects();
        // While the parent tween runs only the fade is updated; frame and selection wait until it
        // ends.
        if ( !parentAnimPlayer.IsEnd() ) {
            return;
        }

        // During a drag an off-center cell only drops its frame; the centered cell still claims
        // selection below.
        if ( item.IsMoved() && mbrLengthFromCenter >= 0.1f ) {
            frame.SetActive( false );
            return;
        }

        // Within 0.1 items of the center counts as centered; the same threshold makes CbItemClick
        // ignore taps on the centered cell.
        if ( mbrLengthFromCenter < 0.1f ) {
            frame.SetActive( true );
            HpMusicSelect.I.SetSelected( item.itemIndex );
			this.canvasGroup.alpha = 1.0f;
        } else {
            frame.SetActive( false );
        }
    }

    // オーバーＺレイヤーの非表示
    void HideObjects()
    {
		//  表示するアイコンの個数と中心アイテムの距離
		int	iDisplayItemCount  = HpMusicSelect.I.GetDisplayItemCount();

		//  上方向へのアイテムスクロール
		if ( mbrItemPosition > 0 ) {
            // Integer division sets the fade range: with 5 displayed items it is 3 both ways, so a
            // cell 2.5 items away gets alpha 0.5; with 4 items it is 3 above and 2 below.
            this.canvasGroup.alpha = ((iDisplayItemCount + 2) / 2) - mbrLengthFromCenter;
		}
		//  下方向へのアイテムスロール
		else if ( mbrItemPosition < 0 ) {
            this.canvasGroup.alpha = ((iDisplayItemCount + 1) / 2) - mbrLengthFromCenter;
		}
		// The button stays usable only while the cell is at least partly visible and no tutorial
		// is running.
		this.buttonItem.enabled = 0 < canvasGroup.alpha && !HpTutorialManager.IsInTutorial();
    }

    // GameObject のチェック
    void CheckInitObjects()
    {
        // none
    }

    // アイテム押下時の動き
    private void CbItemClick()
    {
        if ( item.IsMoved() ) {
            return;
        }
        if ( mbrLengthFromCenter < 0.1f ) {
            return;
        }

        parentScroll.isSnapItem = false;

		Vector3 vParentPos = parentAnimPlayer.transform.localPosition;

        parentAnimPlayer.animKeys.Clear();
        // Moves the parent 140 units per item of offset in 0.1 seconds, e.g. a cell at position 2
        // shifts the list by -280 on y.
        parentAnimPlayer.animKeys.Add( new HpAnimKey() {
            theObject = parentAnimPlayer.gameObject,
            animType = HpAnimPlayer.eANIMTYPE.MOVE,
			animDuration = 0.1f,
            tweenFrom = vParentPos,
			tweenTo	  = new Vector3( vParentPos.x, vParentPos.y + ( mbrItemPosition * -140.0f ), vParentPos.z ),
        } );
        parentAnimPlayer.PlayAll();
    }

    public void SetItemData( HpSongSet pSongSet,  HpPlayType pPlayType )
    {
        mbrSongSet	= pSongSet;
        imageJacket.sprite = mbrSongSet.pJacketSprite;
        missionTargetIcon.gameObject.SetActive( HpMusicSelect.I.IsMissionTargetSong(pSongSet.sSongID) );
        SetPlayType( pPlayType );

        if ( pSongSet.bIsLocked == true ) {
            if ( mbrLockedThumb == null ) {
                // The overlay is parented to the jacket image's transform.
                mbrLockedThumb = HpMusicSelectLockedItem.LoadSmall( imageJacket.transform );
            }
            mbrLockedThumb.SetActive( true );
        } else if ( mbrLockedThumb != null ) {
            mbrLockedThumb.SetActive( false );
        }
    }

	public void  SetPlayType( HpPlayType pPlayType )
	{
		// Alphas are reset to 1 because the cross-fade may have left either icon partly
		// transparent.
		pickup.gameObject.SetActive( mbrSongSet.bIsPickup );
        pickup.alpha = 1.0f;

		bool bIsCampaignTarget = mbrSongSet.IsCampaignTargetPlayType( pPlayType );
		campaignPickupIcon.gameObject.SetActive( bIsCampaignTarget );
        campaignPickupIcon.alpha = 1.0f;

		if ( mbrSongSet.bIsLocked || pPlayType.IsMV() == true ) {
			//  見えない位置にオブジェクトを置いていた場合，アクティブonで表示されるので
			if ( newIcon.activeSelf == true ) {
				newIcon.SetActive( false );
			}
			return;
		}

		// Reached only for unlocked songs outside MV mode; the dictionary lookup needs an entry
		// for the chosen difficulty.
		newIcon.SetActive( mbrSongSet.pDifficulties[pPlayType.GetDifficulty()].bIsNew );
	}
}
