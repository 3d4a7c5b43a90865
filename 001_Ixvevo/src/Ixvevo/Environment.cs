/*
 * Holds the variables and commands that a script run uses, in name-to-VarClass and name-to-command
 * dictionaries. The constructor creates both and seeds the variables with the reserved entries.
 * Lookups return null for unknown names, and reserved entries are flagged so ScriptVM's setters
 * leave them alone.
 */
using System;
using System.Collections.Generic;

namespace Ixvevo
{
	/// <summary>
	/// Environment （へんすうー　だけじゃないね。環境オブジェクト。）
	/// プログラム実行環境（ > _ < ）
	/// </summary>

	public class Environment
	{
		public Environment()
		{
			// 入れるよ
			Symbols = new Dictionary<string, VarClass>();
			Commands = new Dictionary<string, CommandDelegate>();
			InitiateReservedSymbol();
		}

		/// 予約済みVAR一覧
		/// 中に書いてある文字列から辞書ができる
		public static VarClass[] reservedSymbol = new VarClass[]
		{
			new VarClass("RESOURCE_BASE_PATH", VarClass.eVARTYPE.STRING, "Charageki/Common/", true),
			new VarClass("_SELECTION", VarClass.eVARTYPE.INT, 0, true),
		};

		/// <summary>
		/// ワークだったり、Singletonみたいなやつ
		/// ここを参照して管理する？
		/// </summary>
		public Dictionary<String,VarClass> Symbols { get; set; }

		/// <summary>
		/// スクリプト中からアクセスするためのもの？
		/// </summary>
		public Dictionary<String,CommandDelegate> Commands { get; set; }



		/// これだとまだよめんね
		///
		public object GetSymbol(string name) {
			VarClass variable = null;
			// Returns null both for an unknown name and for a symbol whose value is null.
			Symbols.TryGetValue (name, out variable);
			if (variable != null) {
				return variable.varValue;
			} else {
				return null;
			}
		}

		public VarClass GetVarClass(string name) {
			VarClass variable = null;
			Symbols.TryGetValue (name, out variable);
			if (variable != null) {
				return variable;
			} else {
				return null;
			}
		}

		public CommandDelegate GetCommand(string name) {
			CommandDelegate nCommandDelegate = null;
			// Null when nothing is registered under the name.
			Commands.TryGetValue (name, out nCommandDelegate);
			return nCommandDelegate;
		}



		/// <summary>
		/// reservedSymbol の指定にもとづき、Symbol を初期化する
		/// </summary>
		/// 
		private void InitiateReservedSymbol ()
		{
			// 書籍には foeach で書いてある
			for (int nCntVar = 0; nCntVar < reservedSymbol.Length; nCntVar++) {
				// The same VarClass objects from the static array are added, not copies, so every
				// Environment shares them.
				Symbols.Add (reservedSymbol [nCntVar].varName, reservedSymbol [nCntVar]);
			}		
		}		

		/// <summary>
		/// 指定したシンボル( 変数 )が予約済みか調べる。
		/// </summary>
		/// <returns>状態</returns>
		public bool IsSymbolReserved( string symbolName )
		{
			VarClass info = null;
			Symbols.TryGetValue( symbolName , out info );
			// Unknown names count as not reserved.
			if( info != null )
			{
				return info.isReserved;
			}
			else
			{
				return false;
			}
		}

	}
}
