/*
 * Shows a supporter's cut-in during a special lesson: colored bands and dot sprites for the lesson
 * type, plus the supporter's standing picture, name and message. Load instantiates one of two
 * prefabs from Resources under a parent. PlayEffect stores two callbacks, fills the UI and plays
 * the animation with the completion callback. CbCutInEnetr runs the stored enter callback when
 * called, and StopEffect resets, hides the object and calls the completion callback itself.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;

public class HpScreenSpecialLessonSupportCutIn : MonoBehaviour
{
	/////////////////////////////////////////////////////////////
	// Constant
	/////////////////////////////////////////////////////////////
	public enum eCUTIN_TYPE
	{
		/// <summary>
		/// Selects the prefab Load instantiates; any value other than SECOND loads the first
		/// prefab.
		/// </summary>
		FIRST = 0,
		SECOND,
	}

	private static string c_FirstPrefabPath = "Prefab/SpecialLeesonSupportCutInFirst";
	private static string c_SecondPrefabPath = "Prefab/SpecialLessonSupportCutInSecond";

	/////////////////////////////////////////////////////////////
	// Inspector
	/////////////////////////////////////////////////////////////
	public Image charaImage;

	[Header( "CutIn UI" )]
	public Image obiUpper;
	public Image obiLower;
	public Image obiBackGround;
	public Image upperDot;
	public Image centerDotFirst;
	public Image centerDotSecond;
	public Image dotGradation;

	[Header( "Serif Balloon" )]
	public Text nameText;
	public Text serifText;
		
	[Header ( "Sprites" )]
	public Sprite[] dotSprites;
	public Sprite[] gradationSprites;

	[Header( "Animation" )]
	public HpUnityAnimation supportCutInAnim;
	/// <summary>
	/// キャラが真ん中に差し掛かったタイミングでコールバック
	/// </summary>
	private Action mbrCutInEnterCallback;
	/// <summary>
	/// カットイン演出が終わったタイミングでのコールバック
	/// </summary>
	private Action mbrCompletedCutInCallback;

	/////////////////////////////////////////////////////////////
	// Function
	/////////////////////////////////////////////////////////////
	private void Start()
	{
		ErrorCheckObject();
	}
	
	/// <summary>
	/// サポーターカットイン演出
	/// </summary>
	/// <param name="pLessonType"></param>
	/// <param name="pSupporter"></param>
	/// <param name="cbCutInEnter"></param>
	/// <param name="cbCompleted"></param>
	public void PlayEffect( HpDef.eSP_LESSON_TYPE pLessonType, HpResponseSpLessonSupporters pSupporter, Action cbCutInEnter = null, Action cbCompleted = null )
	{
		gameObject.SetActive(true);
		// Both callbacks are replaced on every call, so callbacks from an earlier cut-in are
		// dropped.
		mbrCutInEnterCallback = cbCutInEnter;
		mbrCompletedCutInCallback = cbCompleted;

		SetCutinUi(pLessonType,pSupporter);
		
		supportCutInAnim.Reset();
		// The animation receives the stored completion callback; StopEffect calls that same
		// callback when stopping early.
		supportCutInAnim.Play( mbrCompletedCutInCallback );
	}

	/// <summary>
	/// サポーターカットイン用のprefabを生成
	/// </summary>
	/// <param name="pParent"></param>
	/// <param name="eCutInType"></param>
	/// <returns></returns>
	public static HpScreenSpecialLessonSupportCutIn Load(Transform pParent, eCUTIN_TYPE eCutInType)
	{
		string colPath = c_FirstPrefabPath;

		if ( eCutInType == eCUTIN_TYPE.SECOND )
		{
			colPath = c_SecondPrefabPath;
		}

		GameObject prefab = Resources.Load(colPath) as GameObject;
		GameObject obj = (GameObject)Instantiate(prefab);
		
		// Passing false keeps the prefab's local layout under the new parent; scale and center
		// anchors are then forced.
		obj.transform.SetParent(pParent, false);
		obj.transform.localScale = Vector3.one;
		RectTransform rect = obj.GetComponent<RectTransform>();
		rect.anchorMin = new Vector2(0.5f, 0.5f);
		rect.anchorMax = new Vector2(0.5f, 0.5f);
		
		HpScreenSpecialLessonSupportCutIn supportCutIn = obj.GetComponent<HpScreenSpecialLessonSupportCutIn>();

		return supportCutIn;
	}

	/// <summary>
	/// カットインの強制終了
	/// </summary>
	public void StopEffect()
	{
		supportCutInAnim.Reset();
		this.gameObject.SetActive(false);
		// The completion callback is called directly after hiding, whether or not the animation
		// had finished.
		if ( mbrCompletedCutInCallback != null )
		{
			mbrCompletedCutInCallback();
		}
	}

	/// <summary>
	/// 不足しているオブジェクトの確認
	/// </summary>
	private void ErrorCheckObject()
	{

	}

	/// <summary>
	/// サポーターカットインUIの表示内容を設定
	/// </summary>
	/// <param name="eLessonType"></param>
	/// <param name="pSupporter"></param>
	private void SetCutinUi(HpDef.eSP_LESSON_TYPE eLessonType,HpResponseSpLessonSupporters pSupporter)
	{
		// The integer lesson type indexes both sprite arrays, and the upper band, lower band and
		// background all take the lesson type's text color.
		int sLessonType = (int)eLessonType;
		obiUpper.color = HpScreenSpecialLesson.I.GetTextColor( eLessonType );
		obiLower.color = HpScreenSpecialLesson.I.GetTextColor( eLessonType );
		obiBackGround.color = HpScreenSpecialLesson.I.GetTextColor( eLessonType );

		upperDot.sprite = dotSprites[sLessonType];
		centerDotFirst.sprite = dotSprites[sLessonType];
		centerDotSecond.sprite = dotSprites[sLessonType];

		dotGradation.sprite = gradationSprites[sLessonType];

		//キャラクターのマスターデータ
		HpMasterCharacter pCharacter = HpMasterManager.GetMasterDataCharacter()[pSupporter.characterId];
		// The master character record is looked up by the supporter's characterId, which is also
		// used to find the message.
		serifText.text = FindSupportText(pSupporter.characterId);
		nameText.text = pCharacter.name;

		//立ち絵をセット
		//直接スプライトをセットできないのでコールバック
		charaImage.color = Color.clear;
		// The picture stays transparent until the sprite callback arrives. The null check covers
		// the image being destroyed first.
		pCharacter.GetSpriteStanding((Sprite sprite) =>
		{
			if (charaImage != null)
			{
				charaImage.color = Color.white;
				charaImage.sprite = sprite;
				charaImage.SetNativeSize();
			}
		});
	}

	/// <summary>
	/// 対象キャラに対応させたサポーターメッセージの検索
	/// </summary>
	/// <param name="sCharacterId"></param>
	/// <returns></returns>
	private string FindSupportText(int sCharacterId)
	{
		// Returns the message of the first master entry whose characterId matches; if several
		// match, the first one met in Values wins.
		var pMasterCharaMessages = HpMasterManager.GetMasterData<HpMasterSpLessonCharaMessages>();

		//マスターデータに登録されているサポーターメッセージの数だけ調べて
		//対応するキャラクターの持つキーならそのメッセージを返す
		HpMasterSpLessonCharaMessages pMessage = pMasterCharaMessages.Values.FirstOrDefault(pCharaMessage =>
		{
			return pCharaMessage.characterId == sCharacterId;
		});

		return pMessage.message;
	}

	/// <summary>
	/// カットインの変わり目でのコールバック
	/// </summary>
	public void CbCutInEnetr()
	{
		// Does nothing when PlayEffect was given no enter callback.
		if (mbrCutInEnterCallback == null)
		{
			return;
		}
		mbrCutInEnterCallback();
	}
}
