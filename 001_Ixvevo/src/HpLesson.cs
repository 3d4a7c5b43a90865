/*
 * Lesson response data. The user part holds a point balance (pointId and quantity) and a card with
 * its id, owner, level, exp and creation time. Each nested object is created by its initializer,
 * so a newly constructed instance has no null user, point or card.
 */
using UnityEngine;
using System;


[Serializable]
public class HpResponseGetLesson
{
	public HpResponseGetLesson() {
	}

	public HpResponseGetLesson_user user = new HpResponseGetLesson_user();
}

[Serializable]
public class HpResponseGetLesson_user 
{
	public HpResponseGetLesson_user() {
	}

	public HpResponseLesson_point point = new HpResponseLesson_point();
	public HpResponseLesson_card card = new HpResponseLesson_card();
}

[Serializable]
public class HpResponseLesson_point
{
	public HpResponseLesson_point() {
	}

	public int pointId;
	public int quantity;
}

[Serializable]
public class HpResponseLesson_card
{
	public HpResponseLesson_card() {
	}

	public ulong id;
	public uint userId;
	public int cardId;
	public int exp;
	public int level;
	public ulong createdAt;
}
