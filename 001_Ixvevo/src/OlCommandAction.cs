/*
 * Holds the two callbacks the manager keeps per registered command name.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlCommandAction
{
	//コマンドを受け取ったら、Parseにパラメータを渡し、Processを呼ぶ。
	public System.Action<List<OlCommandParameter>>	cbFuncParse;
	public System.Action<float>						cbFuncProcess;
}
