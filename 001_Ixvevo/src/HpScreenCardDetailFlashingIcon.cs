/*
 * Shows one object of a list at a time, advancing to the next every changeTime seconds. It is not
 * a MonoBehaviour, so its owner must call Update every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpScreenCardDetailFlashingIcon {

	private int										mbrCurrentIndex;
	private float									mbrCurrentChangeTimer;

	// チラつかせるGameObject
	public List<GameObject>							iconObjects = new List<GameObject>();
	
	// 変更にかかる時間
	public float									changeTime  = 2f;

	//! コンストラクタ
	public HpScreenCardDetailFlashingIcon(float fChangeTime)
	{
		changeTime = fChangeTime;
	}

	public void Update()
	{
		if (iconObjects.Count > 0)
		{
			mbrCurrentChangeTimer += Time.deltaTime;

			if (mbrCurrentChangeTimer >= changeTime)
			{
				// Example: with three icons and changeTime 2, icons 0, 1, 2 and then 0 again each
				// show for about 2 seconds; the timer resets to 0 and drops any excess.
				mbrCurrentIndex = (mbrCurrentIndex+1)%iconObjects.Count;
				mbrCurrentChangeTimer = 0;
				ChangeDisplayObject();
			}
		}
	}

	public void AddIcon(GameObject pGameObject)
	{
		iconObjects.Add(pGameObject);
		// Re-applies visibility, so the first icon added appears at once and later ones start
		// hidden.
		ChangeDisplayObject();
	}

	//! 変更時間を再設定
	public void SetChangeTime(float fChangeTime)
	{
		changeTime = fChangeTime;
	}

	//! インゲーム上に表示するものを切り替える
	private void ChangeDisplayObject()
	{
		for (int i = 0; i < iconObjects.Count; ++i)
		{
			bool bDisp = (mbrCurrentIndex == i);
			iconObjects[i].SetActive(bDisp);
		}
	}
}
