using UnityEngine;

public class HpScreenLoadingShort : MonoBehaviour {


	// ローディング中に表示するプログレスバー
	public HpScreenCommonLoadingProgress loadingProgress;

	// ローディングしている画面
	public HpScreenLoading thisScreenLoading;

	// Use this for initialization
	void Start () {
		ErrorCheckPublicObject();
	}
	
	// Update is called once per frame
	void Update () {
		// Copies the loader's progress into the bar every frame.
		loadingProgress.SetProgress(thisScreenLoading.loadingProgress);
	}

	#region private method
	//-----------------------------------------------------------------------
	// private
	private void ErrorCheckPublicObject()
	{
	}
	#endregion
}
