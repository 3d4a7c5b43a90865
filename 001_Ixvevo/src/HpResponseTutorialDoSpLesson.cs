/*
 * Special lesson result in the tutorial: tutee flag, status, the card, reward and supporter lists,
 * and updated user data; every reference field starts non-null.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// ResponseTutorialDoSpLessonクラス群
/// </summary>
[Serializable]
public class HpResponseTutorialDoSpLesson
{
    public bool isTutee;
    public int status;
    public HpResponseCard card = new HpResponseCard();
    public List<HpResponseSpLessonRewards> rewards = new List<HpResponseSpLessonRewards>();
    public HpResponseSpLessonUser user = new HpResponseSpLessonUser();
    public List<HpResponseSpLessonSupporters> supporters = new List<HpResponseSpLessonSupporters>();
}
