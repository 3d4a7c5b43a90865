using UnityEngine;

public class HpDialogLoading : HpLoadingObject
{
	// Use this for initialization
	public new void Start ()
	{
		// Only forwards to the base; hidden with new so the base methods still run.
		base.Start();
	}

	// Update is called once per frame
	public new void Update ()
	{
		base.Update();
	}
}
