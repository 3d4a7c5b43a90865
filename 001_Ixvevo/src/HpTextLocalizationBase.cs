/*
 * Base for components that show localized text: subclasses implement SetCode, and the serialized
 * code is reapplied on Awake and on every OnEnable, so re-enabled text picks up a reloaded table.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode()]
public abstract class HpTextLocalizationBase : MonoBehaviour {

	/// <summary>
	/// Key into HpLocalizeManager's table, set in the inspector or through SetCode.
	/// </summary>
	[SerializeField]
	protected string code = string.Empty;

	public void Awake()
	{
		this.SetCode(this.code);
	}

	public void OnEnable()
	{
		this.SetCode(this.code);
	}

	public abstract void SetCode(string pCode);

	public string GetCode()
	{
		return this.code;
	}
}
