using UnityEngine;

/// <summary>
/// Loading画面
/// </summary>
public class HpScreenLoading : HpLoadingObject {

	// Use this for initialization
	public void Start () 
	{
		// Runs the loading logic of the base class.
		base.Start();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		base.Update();
	}
}
