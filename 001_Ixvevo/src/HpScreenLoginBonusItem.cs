/*
 * Shows one stamp card item with its icon, its quantity and whether it is stamped. It also plays
 * the stamp and next item highlight animations, and the stamp clone comes from
 * HpScreenLoginBonus.I, so that screen must be alive.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenLoginBonusItem : MonoBehaviour
{
	#region メンバ変数エリア
	/** Inspector設定項目 */
	public Transform stampedAnimObjParent = null;
	public Transform bonusItemIconParent = null;
	public GameObject receivedStampImage = null;
	public Text bonusNumText = null;
	[Header("NextItem Light UI")] public GameObject nextItemLightObj;
	[Header("NextItem Light Animation")] public Animation nextItemLightAnim = null;

	/** その他メンバ変数 */
	private HpUnityAnimation mbrStampedAnim;
	#endregion

	#region Unityイベント関数
	/** 初期化 */
	private void Start()
	{
		ErrorCheckObject();
	}
	#endregion

	#region 外部公開の処理関数
	// ログインボーナスの内容を反映
	public void UpdateItemUi(HpResponseLoginBonusItem pLoginBonusItem, bool bRecieved)
	{
		HpItemThumbnail.Load(this.bonusItemIconParent, pLoginBonusItem.itemId, pLoginBonusItem.itemType);
		bonusNumText.text = string.Format("×{0}", pLoginBonusItem.quantity);
		receivedStampImage.SetActive(bRecieved);
		// The highlight starts hidden until PlayNextItemLightAnim turns it on.
		nextItemLightObj.SetActive(false);
	}

	/** スタンプされた際のアニメを再生 */
	public void PlayStampedAnim(System.Action cbAnimCompleted)
	{
		mbrStampedAnim = HpScreenLoginBonus.I.CreateStampedAnimationObject(stampedAnimObjParent);
		mbrStampedAnim.Play(cbAnimCompleted);
	}
	// アニメを最後まで表示して終了させる
	public void SkipStampedAnim ()
	{
		// If no stamp animation was created, showing the stamp image gives the same end state.
		if (mbrStampedAnim == null) 
		{
			this.receivedStampImage.SetActive (true);
			return;
		}
		mbrStampedAnim.Reset ();
		string clipName = mbrStampedAnim.objAnim.clip.name;
		// Setting the clip time to its length leaves the animation on its last frame.
		mbrStampedAnim.objAnim [clipName].time = mbrStampedAnim.objAnim.GetClip (clipName).length;
	}

	public void PlayNextItemLightAnim()
	{
		nextItemLightObj.SetActive(true);
		nextItemLightAnim.Play();
	}
	#endregion

	#region その他の処理関数
	/** 記録されているエラーが無いかチェック */
	private void ErrorCheckObject()
	{

	}
	#endregion
}
