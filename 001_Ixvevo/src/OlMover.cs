/*
 * Moves its transform while remembering a position to return to: Start records the starting
 * position, SetPos can save the current spot before moving, and ResetPos goes back to the saved
 * spot.
 */
using UnityEngine;

public class OlMover : MonoBehaviour
{
	private Vector3 m_vSavedPos = default(Vector3);
	public void Start()
	{
		m_vSavedPos = base.transform.position;
	}

	public void SetPos(Vector3 vNewPos, bool bSavePos, bool bOverwriteSamePos = false)
	{
		if (bSavePos)
		{
			bool flag = true;
			// Unless bOverwriteSamePos is set, a move to the current spot leaves the saved
			// position as it was.
			if (!bOverwriteSamePos && base.transform.position == vNewPos)
			{
				flag = false;
			}
			if (flag)
			{
				m_vSavedPos = base.transform.position;
			}
		}
		if (base.transform.position != vNewPos)
		{
			base.transform.position = vNewPos;
		}
	}

	public void ResetPos()
	{
		base.transform.position = m_vSavedPos;
	}
}
