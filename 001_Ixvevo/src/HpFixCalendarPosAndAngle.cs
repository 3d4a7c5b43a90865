/*
 * In every LateUpdate, including edit mode, this copies one transform's position and only another
 * transform's z rotation; an unassigned transform is skipped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HpFixCalendarPosAndAngle : MonoBehaviour
{
	[SerializeField] private Transform transformPos;
	[SerializeField] private Transform transformAngle;

	private void LateUpdate()
	{
		if (transformPos != null)
		{
			transform.position = transformPos.position;
		}

		if (transformAngle != null)
		{
			transform.eulerAngles = new Vector3(0, 0, transformAngle.eulerAngles.z);
		}
	}

}
