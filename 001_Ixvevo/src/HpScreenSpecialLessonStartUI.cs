/*
 * Plays the cut-in shown when a special lesson starts, colored and labelled for the lesson type.
 * PlayLessonStartEffet uses the lesson type's integer value as an index into the sprite arrays and
 * to choose which type and start text objects are shown. It then restarts the named animation with
 * the completion callback, and StopEffect ends the animation early.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HpScreenSpecialLessonStartUI : MonoBehaviour
{
	/////////////////////////////////////////////////////////////
	// Constant
	/////////////////////////////////////////////////////////////
	private const string c_ANIM_NAME = "SpecialLesson_Start";
	/////////////////////////////////////////////////////////////
	// Inspector
	/////////////////////////////////////////////////////////////
	public HpUnityAnimation lessonStartEffectAnim;

	[Header( "Cutin UI" )]
	public Image bgImage;
	public Image upperDot;
	public Image lowerDot;
	public GameObject[] lessonTypeTextObjArray;
	public GameObject[] lessonStartTextObjArray;
	public Image lessonIconImage;

	[Header ( "Sprites" )]
	public Sprite[] dotSprites;
	public Sprite[] lessonIconSprites;

	/////////////////////////////////////////////////////////////
	// Function
	/////////////////////////////////////////////////////////////
	private void Start()
	{
		ErrorCheckObject();
	}
	/// <summary>
	/// レッスンスタート演出
	/// </summary>
	/// <param name="eLessonType"></param>
	/// <param name="cbEffectCompleted"></param>
	public void PlayLessonStartEffet( HpDef.eSP_LESSON_TYPE eLessonType,Action cbEffectCompleted )
	{
		// Both sprite arrays need an entry at this index. The two text arrays are walked together
		// by the length of lessonTypeTextObjArray, so lessonStartTextObjArray must be at least
		// that long.
		int sLessonType = (int)eLessonType;
		bgImage.color = HpScreenSpecialLesson.I.GetTextColor( eLessonType );

		upperDot.sprite = dotSprites[sLessonType];
		lowerDot.sprite = dotSprites[sLessonType];

		for ( int i = 0; i < lessonTypeTextObjArray.Length; ++i )
		{
			lessonTypeTextObjArray[i].SetActive(sLessonType == i);
			lessonStartTextObjArray[i].SetActive(sLessonType == i);
		}

		lessonIconImage.sprite = lessonIconSprites[sLessonType];
		lessonIconImage.color = HpScreenSpecialLesson.I.GetTextColor( eLessonType );
		// Runs after the sprite is set, so the icon takes on the new sprite's own size.
		lessonIconImage.SetNativeSize();

		lessonStartEffectAnim.Reset();
		// The callback goes to the animation, so it runs when the named animation completes.
		lessonStartEffectAnim.Play(cbEffectCompleted,c_ANIM_NAME);
	}

	/// <summary>
	/// レッスンスタート演出の強制終了
	/// </summary>
	public void StopEffect()
	{
		lessonStartEffectAnim.Stop();
	}

	/// <summary>
	/// 不足しているオブジェクトの確認
	/// </summary>
	private void ErrorCheckObject()
	{

	}
}
