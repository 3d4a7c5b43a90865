/*
 * Shows the remaining week count beside the previous one and holds the page-turn animation on its
 * first frame until Play releases it; Initialize must run first to cache the quest model and
 * animation state.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpCalendarIcon : MonoBehaviour
{
	[SerializeField] private Text textWeekLast;
	[SerializeField] private Text textWeekCurrent;
	[SerializeField] private HpUnityAnimation animTurn;

	private HpWorkPartQuestModel mbrQuestModel;
	private AnimationState mbrAnimState;

	public void Initialize()
	{
		mbrQuestModel = HpScreenWorkGroup.I.GetQuestModel();
		mbrAnimState = animTurn.objAnim[animTurn.objAnim.clip.name];
	}

	public void SetUp()
	{
		int sRemainigWeeks = mbrQuestModel.GetRemainigWeeks();

		// The previous count is one more than the remaining count, so 3 remaining weeks shows 4
		// then 3.
		textWeekLast.text = (sRemainigWeeks + 1).ToString();
		textWeekCurrent.text = (sRemainigWeeks).ToString();

		// Playing at speed 0 from time 0 holds the first frame; Play later sets speed 1 to run it.
		mbrAnimState.time = 0;
		mbrAnimState.speed = 0;
		animTurn.objAnim.Play();
	}

	public void Play()
	{
		mbrAnimState.speed = 1;
		animTurn.Play(null, null);
	}
}
