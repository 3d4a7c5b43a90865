/*
 * Base MonoBehaviour for command components: Awake calls the overridable RegisterCommandToManager,
 * so each subclass hooks in its commands when Unity wakes it, and _IsOverrideTweenTime is true
 * only above 0.025 seconds, e.g. 0.04 gives true and 0.025 gives false.
 */
using UnityEngine;


public class OlCommandBase : MonoBehaviour {
	//==============================================================
	//公開メソッド
	//==============================================================
	/// <summary>avcallや標準コマンド登録用</summary>
	public virtual void Awake() { RegisterCommandToManager(); }
	/// <summary>avcallや標準コマンド登録用処理</summary>
	public virtual void RegisterCommandToManager() { }

	//==============================================================
	//保護メソッド
	//==============================================================
	/// <summary>Tween所要時間が25ms超えているならtrue,超えていなければfalse</summary>
	/// <param name="fElapsedTime">経過時間</param>
	/// <returns>25ms超えていたらtrue,超えていなければfalse</returns>
	protected bool _IsOverrideTweenTime(float fElapsedTime) { return (fElapsedTime > 0.025f) ? true : false; }
}
