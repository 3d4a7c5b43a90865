/*
 * Creates one finger pointer under the tutorial container and forwards show and hide requests to
 * it. Start must run before CreateFingerPointerOjbect so the container is set. The show methods
 * assume the pointer exists, while HidePointer tolerates a missing one.
 */
using UnityEngine;

public class HpTutorialFingerPointerManager : MonoBehaviour
{
	public GameObject fingerPointerPrefab;

	private HpTutorialFinger mbrFingerPointerManager;

	private Transform mbrFingerPointerContainer;

	private void Start()
	{
		mbrFingerPointerContainer = HpTutorialContainer.I.transform;
	}

	public void CreateFingerPointerOjbect()
	{
		var prefabObject = Instantiate(fingerPointerPrefab);
		// Stays hidden until a show call activates it.
		prefabObject.SetActive(false);

		var objTransform = prefabObject.transform;
		objTransform.SetParent(mbrFingerPointerContainer);
		objTransform.localPosition = Vector3.zero;
		objTransform.localScale = Vector3.one;

		mbrFingerPointerManager = prefabObject.GetComponent<HpTutorialFinger>();
	}

	public void ShowFocusPointer(Vector3 targetPosition, Vector3 pointerDirections)
	{
		mbrFingerPointerManager.ShowFocusingAnimatin(targetPosition, pointerDirections);
	}

	public void ShowDragDropAnimation(Vector3 positionFrom, Vector3 positionTo)
	{
		mbrFingerPointerManager.ShowDragDropAnimation(positionFrom, positionTo);
	}

	public void HidePointer()
	{
		if (mbrFingerPointerManager != null)
		{
			mbrFingerPointerManager.Hide();
		}
	}
}
