/*
 * Serializable request body with one review flag, false unless set.
 */
using UnityEngine;

[System.Serializable]
public class HpRequestDoReview
{
	public bool isReviewed = false;
}
