/*
 * Holds the desk screen response (latest start times, user data, banners, recommendations, BGM and
 * balloon text) and turns part of it into a multi-line debug string. ToString calls the user,
 * banner and bgm ToString methods in that order, then adds the four start times. It leaves out
 * hasFinishedOutworks, recommendations and the balloon text.
 */
using System;
using System.Collections.Generic;

// 返却されるJSONをパースするのに使用する.
// マイデスク画面で返却されるデーター式。

[Serializable]
public class HpResponseMyDesk : HpResponseBase
{
	public long							latestGashaStartAt;
	public long							latestAnnouncementStartAt;
	public long							latestCampaignAnnouncementStartAt;
	public long							latestVoiceDramaStartAt;
	public bool							hasFinishedOutworks;
	public HpResponseMyDeskUser				user = new HpResponseMyDeskUser();
	public List<HpResponseMyDeskBanner>		banners = new List<HpResponseMyDeskBanner>();
	public List<HpResponseRecommendation>	recommendations = new List<HpResponseRecommendation>();
	public HpResponseMyDeskBgm				bgm = new HpResponseMyDeskBgm();
	public string 							gashaBalloonText = String.Empty;		// ふきだしテキスト情報.

	// ふきだしテキストが空かどうかを取得.
	public bool IsNullBalloonText()
	{
		// True for both null and empty text.
		return (String.IsNullOrEmpty(this.gashaBalloonText));
	}

	public override string ToString()
	{
		string _tRet = String.Empty;

		_tRet += "[HpResponseMyDesk]\n";
		// user and bgm must be non-null here; their initializers supply empty objects.
		_tRet += this.user.ToString() + "\n";
		_tRet += "banners =\n";
		// Each banner adds its own two lines, so an empty list leaves only the "banners =" header.
		foreach (HpResponseMyDeskBanner banner in this.banners)
		{
			_tRet += banner.ToString() + "\n";
		}
		_tRet += "bgm =\n" + this.bgm.ToString() + "\n";
		_tRet += "latestGashaStartAt =\n" + this.latestGashaStartAt.ToString() + "\n";
		_tRet += "latestAnnouncementStartAt =\n" + this.latestAnnouncementStartAt.ToString() + "\n";
		_tRet += "latestCampaignAnnouncementStartAt =\n" + this.latestCampaignAnnouncementStartAt.ToString() + "\n";
		_tRet += "latestVoiceDramaStartAt =\n" + this.latestVoiceDramaStartAt.ToString() + "\n";

		return _tRet;
	}
}
