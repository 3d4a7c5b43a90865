using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// OlTimelineScript.
/// 타임라인 스크립트 데이터.
/// 셔터 정보 등을 저장함.
/// </summary>

[System.Serializable]
public class OlTimelineScript : ScriptableObject
{
	//
	//  속성.
	//

	//	에셋 정보.
	public List< OlKeyframe > pKeyframes = new List< OlKeyframe >();
}
