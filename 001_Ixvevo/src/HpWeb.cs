using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using System;

/*
http通信の共通処理を管理するクラス.
Apiクラスで継承するか、インスタンスを作って処理ではなく、webクラスにインスタンスを作り、通信処理はこのクラスから直接利用する
*/
public class HpWeb
{
	public static GameObject parentGameObject = null;

	public enum ePARAMMETHOD
	{
		POST,
		GET,
		PUT,
		DELETE,
		PATCH
	}

	public HpWeb()
	{
	}

	/*:
	@brief WWW通信を管理するインスタンスを生成.
	毎回、固有のインスタンスを生成して、HP専用の接続設定をファンクションへ登録後、URL接続を行う
	*/

	private static HpWebSingle CreateWebObject()
	{
		// A new GameObject is made for every request and is destroyed once the request finishes.
		GameObject obj = new GameObject("HpWebSingle");
		HpWebSingle instance = obj.AddComponent<HpWebSingle>();
		if(parentGameObject != null)
		{
			// The false argument keeps local transform values rather than world position.
			obj.transform.SetParent(parentGameObject.transform, false);
		}
		return instance;
	}

	/// <param name="pURL(required):Access URL"
	/// <param name="cbOnEnd(required):Callback for succeed or failed"
	/// <param name="pParam(optional):Arguments for Connection setting"
	/// <param name="pHeaderDic(optional):NameValue Header for Connection setting"
	/// <param name="pRequestParam(optional):Header for Connection Transfer Data setting"
	/// <param name="fTimeOutSec(optional):Count for Time Out setting"
	public static HpWebSingle OpenURL(string pURL, Action<HTTPRequest, HTTPResponse, string> cbOnEnd,
			WWWForm pParam = null,
			ePARAMMETHOD eMethod = HpWeb.ePARAMMETHOD.POST,
			Dictionary<string, string> pHeaderDic = null,
			string pRequestParam = "",
			float fTimeOutSec = 30)
	{
		// The returned component is destroyed after completion, so callers must not hold onto it.
		HpWebSingle self = CreateWebObject();
		self.OpenURL(pURL, cbOnEnd, pParam, eMethod, pHeaderDic, pRequestParam, fTimeOutSec);

		return self;
	}
}
