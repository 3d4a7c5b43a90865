/*
 * Review response: whether the user has already answered, plus image paths and descriptions for a
 * gasha and a main quest.
 */
using UnityEngine;
using System;


[Serializable]
public class HpResponseGetReview
{
	public bool 					isAnswered;
	public HpResponseGetReviewItem 	review;
}

[Serializable]
public class HpResponseGetReviewItem
{
	public string 	gashaImagePath = string.Empty;
	public string 	gashaDescription = string.Empty;
	public string 	mainQuestImagePath = string.Empty;
	public string 	mainQuestDescription = string.Empty;
}
