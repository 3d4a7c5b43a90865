/*
 * Pairs a request method with a request URL; the defaults are GET and an empty string.
 */
using UnityEngine;
using BestHTTP;

public class HpApiMthUrlPair {
	public HpWeb.ePARAMMETHOD eRequestMethod = HpWeb.ePARAMMETHOD.GET;
	public string pRequestUrl = string.Empty;

	public HpApiMthUrlPair(HpWeb.ePARAMMETHOD eMethod, string pURL)
	{
		this.eRequestMethod = eMethod;
		this.pRequestUrl = pURL;
	}
}
