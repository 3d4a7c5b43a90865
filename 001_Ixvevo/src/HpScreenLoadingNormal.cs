using UnityEngine;

public class HpScreenLoadingNormal : MonoBehaviour {


	// ローディング中に表示するプログレスバー
	public HpScreenCommonLoadingProgress loadingProgress;
	// キャラクター紹介
	public HpScreenLoadingCharacterIntroduction characterInfo;
	// ローディングしている画面
	public HpScreenLoading thisScreenLoading;

	// Use this for initialization
	void Start () {
		ErrorCheckPublicObject();
		// The character is picked once at start, and the introduction picks again by itself on
		// later enables.
		characterInfo.SetCharacterData();
	}
	
	// Update is called once per frame
	void Update () {

		var progress = thisScreenLoading.loadingProgress;
		loadingProgress.SetProgress(progress);
	}

	#region private method
	//-----------------------------------------------------------------------
	// private
	private void ErrorCheckPublicObject()
	{
	}
	#endregion
}
