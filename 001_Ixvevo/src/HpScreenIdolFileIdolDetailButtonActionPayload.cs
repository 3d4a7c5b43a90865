/*
 * Holds one callback per button of the idol detail panel, and is passed into that panel's
 * Initialize.
 */
using System;
public struct HpScreenIdolFileIdolDetailButtonActionPayload
{
	public Action showDetail;
	public Action scoutIdol;
	public Action showResume;
	public Action updateComment;
	public Action idolMemory;
	public Action showRelationship;
	public Action showIntroduction;
	public Action kizunePicutreBook;
	public Action voiceList;
	public Action cardAlbum;
}
