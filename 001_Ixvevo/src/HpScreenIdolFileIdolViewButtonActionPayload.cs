/*
 * Holds the four button callbacks that HpScreenIdolFileIdolView.Initialize wires.
 */
using System;

public struct HpScreenIdolFileIdolViewButtonActionPayload
{
	public Action updateComment;
	public Action showIdolImage;
	public Action showIdolChibiChara;
	public Action chibiCharaAnimChange;
}
