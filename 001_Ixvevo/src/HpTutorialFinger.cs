/*
 * Plays the tutorial hand pointer in one of two modes: a focus animation aimed at a point from a
 * given direction, or an endless press, move and release loop that drags between two positions.
 * The drag loop chains callbacks: the press clip, a half-second wait, a one-second move tween, the
 * release clip, then a restart. It stops only when Hide resets both animation components, restores
 * the pointer's orientation and scale, and deactivates the object.
 */
using UnityEngine;

public class HpTutorialFinger : MonoBehaviour 
{
	private const string c_TOUCH_ANIMATION_NAME = "tutorial_finger_touch";
	private const string c_PRESS_ANIMATION_NAME = "tutorial_finger_touch_press";
	private const string c_RELEASE_ANIMATION_NAME = "tutorial_finger_touch_release";
	private const string c_FOCUSING_ANIMATION_NAME = "tutorial_finger_focusing";
	private const string c_FOCUSING_REVERSE_ANIMATION_NAME = "tutorial_finger_focusing_reverse";

	private const int c_POINTER_SIZE = 10;

	private const float c_PRESS_ANIMATION_EFFECT_TIME = 0.5f;
	private const float c_DRAG_DROP_ANIMATION_MOVE_TIME = 1f;

	public GameObject fingerPointer;
	public GameObject fingerPointerShadow;
	public GameObject fingerSetObject;

	public HpAnimPlayer thisAnimPlayer;
	public HpUnityAnimation thisUnityAnimation;

	public void ShowFocusingAnimatin(Vector3 targetPosition, Vector3 pointerDirection)
	{
		gameObject.SetActive(true);

		// Vector3 equality is approximate, so only a direction pointing straight up selects the
		// reverse clip.
		string animationName = pointerDirection.normalized == Vector3.up ?
			c_FOCUSING_REVERSE_ANIMATION_NAME : c_FOCUSING_ANIMATION_NAME;

		SetAnimationClip(animationName);
		SetPointerPosision(targetPosition, pointerDirection);
		thisUnityAnimation.Play(null);
	}

	public void ShowDragDropAnimation(Vector3 positionFrom, Vector3 positionTo)
	{
		gameObject.SetActive(true);

		PlayDragDropAnimation(positionFrom, positionTo);
	}

	public void Hide()
	{
		thisUnityAnimation.Reset();
		thisAnimPlayer.ResetAll();
		thisAnimPlayer.enabled = false;
		fingerPointer.transform.up = Vector3.up;
		fingerPointerShadow.transform.up = Vector3.up;
		fingerSetObject.transform.localScale = Vector3.one;

		gameObject.SetActive(false);
	}

#region Private Functions
	private void SetAnimationClip(string clipName)
	{
		thisUnityAnimation.objAnim.clip = thisUnityAnimation.objAnim.GetClip(clipName);
	}

	private void SetPointerPosision(Vector3 targetPosition, Vector3 pointerDirections)
	{
		// The hand sits 10 units back from the target along the direction and is turned to point
		// at it. For example, target (0,0,0) with direction (0,2,0) puts the hand at (0,10,0),
		// facing down.
		transform.position = targetPosition + pointerDirections.normalized * c_POINTER_SIZE;
		fingerPointer.transform.up = -pointerDirections;
		fingerPointerShadow.transform.up = -pointerDirections;
	}

	private void PlayDragDropAnimation(Vector3 positionFrom, Vector3 positionTo)
	{
		thisAnimPlayer.enabled = true;
		// Overwrites the first key slot, so the anim player must already hold at least one key.
		thisAnimPlayer.animKeys[0] = CreateDragDropAnimKey(positionFrom, positionTo);
		thisAnimPlayer.ResetAll();
		thisUnityAnimation.Reset();
		SetAnimationClip(c_PRESS_ANIMATION_NAME);

		thisUnityAnimation.Play(
			() =>
			{
				//指の押し込みの演出上Popの再生タイミングを調整
				HpWait.WaitSeconds(
					c_PRESS_ANIMATION_EFFECT_TIME,
			() =>
					{
						// The move tween starts half a second after the press clip ends.
						thisAnimPlayer.PlayAll();
					});
			});
	}

	private HpAnimKey CreateDragDropAnimKey(Vector3 positionFrom, Vector3 positionTo)
	{
		var key = new HpAnimKey();
		key.theObject = gameObject;
		key.tweenFrom = positionFrom;
		key.tweenTo = positionTo;
		key.animType = HpAnimPlayer.eANIMTYPE.MOVE;
		key.animDuration = c_DRAG_DROP_ANIMATION_MOVE_TIME;

		// When the move ends, the release clip plays, and its end restarts the whole cycle with
		// the same two positions.
		key.OnEndTween(() =>
		{
			thisUnityAnimation.Reset();
			SetAnimationClip(c_RELEASE_ANIMATION_NAME);

			thisUnityAnimation.Play(() =>
			{
				PlayDragDropAnimation(positionFrom, positionTo);
			});
		});

		return key;
	}
#endregion
}
