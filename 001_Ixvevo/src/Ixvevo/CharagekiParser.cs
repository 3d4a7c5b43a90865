/*
 * Turns script text into a flat list of Program delegates and resolves variable names for them.
 * ProgramData reads lines one at a time and uses LineParser to try labels, control words, quoted
 * text and commands in that order, adding one Program per step. if/elif/else blocks become
 * relative jumps whose distances are patched through closures once each block's length is known.
 * Included scripts are parsed after the outer text, and each gets its own program id range mapped
 * to a label header. ScriptVM owns the shared Environment and ProgramData, and prefixes variable
 * names with the top pushed header or with the header of the current program's range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

using UnityEngine;

namespace Ixvevo
{
	/// <summary>
	///  > _ < a    LineParser
	/// </summary>
	public class LineParser
	{
		//  パターンマッチで詰め込むデータ
		private string line;
		/// <summary>
		/// Position in line where the next Query starts; each successful match moves it forward by
		/// the match length.
		/// </summary>
		private int index;

		/// <summary>
		/// Matches any leading whitespace, including none, so it always succeeds and only serves to
		/// skip indentation.
		/// </summary>
		private static readonly Regex indentPattern = new Regex (@"^\s*");

		public LineParser (string line)
		{
			this.line = line;
			Match match;
			// Skipping indentation here lets the other patterns, which start with \G, match the
			// first real token of the line.
			Query (indentPattern, out match);
		}

		/// <summary>
		/// pattern 用のクエリ
		/// </summary>
		public bool Query (Regex regex, out Match match)
		{
			// With startat equal to index, a pattern beginning with \G only succeeds when its
			// match starts exactly at index, so tokens are consumed strictly left to right.
			match = regex.Match (line, index);
			if (match.Success) {
				index += match.Length;
			}
			return match.Success;
		}
	}




	public class Program
	{
		/// <summary>
		/// Receives the running VMState and this Program, so a command can read isSkip and sId.
		/// </summary>
		public Action<VMState,Program> theCommand;

		public bool isSkip = false;

		/// <summary>
		/// Stays -1 until ProgramData.Load numbers the list; after that it equals this Program's
		/// position in ProgramList.
		/// </summary>
		public int  sId = -1;

		public Program(  Action<VMState,Program> pFunc)
		{
			theCommand = pFunc;
		}

		/// <summary>
		/// 命令名実行本体
		/// </summary>
		/// 
		public void InvokeProgram( VMState state ,bool bIsSkip )
		{
			// Stored before the call so the command can see through prog whether this run is a
			// skip.
			isSkip = bIsSkip;
			try
			{
				if( theCommand != null )
				{
					theCommand(state,this);
				}
			}
			catch(Exception pExp )
			{
				// Any exception from the command becomes an error on the state instead of leaving
				// InvokeProgram.
				state.SetError( pExp.Message );
			}
		}
	}


	/// <summary>
	/// Script解析
	/// </summary>
	public class ProgramData
	{
		public ProgramData ()
		{
		}

		/// <summary>
		/// Programs in execution order; jump distances and label targets refer to positions in this
		/// list.
		/// </summary>
		List<Program> programList = new List<Program> ();

		public List<Program> ProgramList
		{
			get { return programList; }
		}

		/// <summary>
		/// Maps each label, combined with its script's header, to the index of the program that
		/// follows it.
		/// </summary>
		private Dictionary<string,int> labels = new Dictionary<string,int> ();

		public Dictionary<string,int>	Labels
		{
			get { return labels; }
		}

		/// <summary>
		/// Lines starting with a quote mark run through the command registered under this name, see
		/// ScriptVM.AddTextCommand.
		/// </summary>
		public static readonly string textCommandName	= "text";	// textはコマンドなので

		static readonly Regex labelPattern  = new Regex( @"\Glabel:\s*(_*[a-zA-Z]\w*)" );            // ラベル
		/// <summary>
		/// Group 2 holds everything after the control word, such as the condition of an if or the
		/// target of a goto.
		/// </summary>
		static readonly Regex controllPattern 	= new Regex( @"\G(if|elif|else|endif|goto|gosub|return|exit|include)(?:\s+(.*))?" );
		static readonly Regex textPattern    	= new Regex( @"\G'(.*)" );
		static readonly Regex commandPattern 	= new Regex( @"\G([a-zA-Z]\w*)\s*" );
		/// <summary>
		/// Group 1 is one argument up to the next comma; the optional comma and the spaces after it
		/// are consumed. For "x=1, y=2" it yields "x=1" and then "y=2".
		/// </summary>
		static readonly Regex argumentPattern	= new Regex( @"\G(\s*[^,]+),?\s*" );
		/// <summary>
		/// Groups 1 and 4 are the operands, each a word with an optional name:: prefix or a quoted
		/// word; group 3 is the operator and may be empty.
		/// </summary>
		static readonly Regex conditionPattern	= new Regex(@"((\w+::)?\w+|""\w+"")\s?(<=|>=|==|!=|<|>|)\s?((\w+::)?\w+|""\w+"")");

		/// <summary>
		/// Parses the whole text, includes too, into ProgramList and then numbers every Program by
		/// its index.
		/// </summary>
		public void Load( TextReader script )
		{
            scriptHeader.Clear();
			InternalParseScript (script, 0 );
			// プログラムIDを付与する
			for (int i = 0; i < programList.Count; i++) {
				programList [i].sId = i;
			}
		}

		delegate void RelationSetter( int relation );

		/// <summary>
		/// Maps a program id range, with x as the first id and y as the last, to the label header
		/// of the script that produced it.
		/// </summary>
		private Dictionary<Vector2, string> scriptHeader = new Dictionary<Vector2, string>();

        /// <summary>
        /// Parses lines until the reader ends or an else, elif or endif closes the current block,
        /// and returns how many programs this call appended. if/elif/else recurse into this method
        /// for their bodies, so the returned count is the block length used as a jump distance.
        /// </summary>
        private int InternalParseScript( TextReader script ,int startId , string labelHeader = "", List<string> includedTextList = null, List<string> includedTextHeaderList = null)
		{
            // Nested block calls receive the same lists, so includes found inside if blocks are
            // queued for the outermost call; only calls started for include text get new lists.
            includedTextList = includedTextList ?? new List<string>( 32 );
            includedTextHeaderList = includedTextHeaderList ?? new List<string>(32);
            // Counts are measured from this point, so the returned value covers only the programs
            // added by this call and its nested calls.
            int beginCount = programList.Count;

			string line;
			while ((line = script.ReadLine()) != null)
			{
				line = TextFormater.FormatLine(line);
				LineParser lineParser = new LineParser( line );

				Match match;

				// Patterns are tried in this order, and the first one that matches decides how the
				// whole line is handled.
				if( lineParser.Query( labelPattern , out match ) )
				{
                    string combinedLabel = TextFormater.CombineLabelHeader(labelHeader, match.Groups[1].Value);
                    // The label points at the next program to be added; Dictionary.Add throws if
                    // the combined label already exists.
                    Labels.Add( combinedLabel, programList.Count );			// 今のProrgrama番号
				}
				else if( lineParser.Query( controllPattern, out match ) ) 
				{
					string controlName = match.Groups [1].Value;
					switch (controlName) {
					// if系制御を検知
					case "if": {
						// 条件式を読む
						string conditionString = match.Groups [2].Value;
						// Adds the conditional jump first, then parses the body by recursion; the
						// returned count becomes the distance jumped when the condition is false.
						RelationSetter setter = AddRelativeJumpEIf (conditionString ,labelHeader);
						setter (InternalParseScript (script,startId, labelHeader, includedTextList, includedTextHeaderList ));				// Spersクロージャにすれ違って、
						break;
					}
					case "elif":  {
						// Closes the previous branch with an unconditional jump whose distance is
						// patched below through setter0, so it covers the new condition and every
						// later branch.
						RelationSetter setter0 = AddRelativeJump ();
						// Counts the previous branch plus this jump; returning it makes the
						// enclosing condition jump to the new condition when false.
						int start = programList.Count - beginCount;
						// 条件式を読む
						string conditionString = match.Groups [2].Value;
						RelationSetter setter = AddRelativeJumpEIf (conditionString ,labelHeader);
						setter(InternalParseScript (script, startId, labelHeader, includedTextList, includedTextHeaderList ));				// Spersクロージャにすれ違って、
						// The distance covers everything added after the unconditional jump, so a
						// branch that ran lands after the whole chain.
						setter0 (programList.Count - start - beginCount);
						return start;
					}
					case "else": {
						// Ends the then-branch with an unconditional jump over the else-branch.
						// With two then-commands and three else-commands, this call returns 3 (two
						// commands plus this jump) to the if as its distance, and this jump gets
						// 3.
						RelationSetter settter = AddRelativeJump ();
						int start = programList.Count - beginCount;
						settter (InternalParseScript (script, startId, labelHeader, includedTextList, includedTextHeaderList));		// Spersクロージャにすれ違って、
						return start;		// inode の始点をかえす
					}
					case "endif": {
						// The count returned here is the length of the branch just parsed.
						// Returning here skips the header registration and include handling at the
						// end of the method, which run only once the reader is exhausted.
						return programList.Count - beginCount;		// inode の始点をかえす
					}

					// goto and gosub add one program each and pass the label name to the state
					// only when it runs.
					case "goto":  {			// 1個のプログラムだから再帰しない goto は。
						string labelName = match.Groups [2].Value;
						programList.Add (new Program ((state,prog)=>{
							string labelWithHead = state.Goto( labelName, true );
						} ));
						break;
					}

					case "gosub": {

							string labelName = match.Groups [2].Value;
						programList.Add (new Program ((state,prog)=>{
							string labelWithHead = state.Gosub( labelName );
						} ));
						break;
					}
					case "return": {
							// return and exit likewise add one program that calls the state.
							programList.Add (new Program ((state,prog)=>{
								state.Return ();
						} ));
						}
						break;
					case "exit": {
							ProgramList.Add(new Program((state,prog)=>{
								state.Exit();
						} ));
						}
						break;

					case "include": {
							if( includedTextList.Count < int.MaxValue )            // RigidScript では、1022 で落ちていたので int.MaxValue にしてみる 
							{
								List<string> args = new List<string>();
								// The include argument is split like command arguments; a path and
								// an "as name" part are both needed before anything is queued.
								Match m = argumentPattern.Match(match.Groups[2].Value);
								while(m.Success) {
									args.Add(m.Groups[1].Value);
									m = m.NextMatch();
								}
								if(args.Count > 1)
								{
									// パスをフォーマットする
									string filePath = TextFormater.FormatPath(args[0] );

									var asPattern = new Regex(@"(as)+\s+(\w*)");

									m= asPattern.Match(args[1]);

									if(m.Success) {
										// The new header is combined with the current one, so
										// labels in nested includes carry both names.
										includedTextHeaderList.Add( TextFormater.CombineLabelHeader(labelHeader,m.Groups[2].Value) );           // これで ラベルを分けられるはず。 
									}

									// When no data is found for the path, nothing is queued for
									// it.
									var data = CharagekiManager.GetExternalData(filePath);
									if(data != null) {
										var text = Encoding.UTF8.GetString( data.dataBin );
										// Text is only queued here; it is parsed after the current
										// script has been read to the end.
										includedTextList.Add( text );
									}
								}
								
							}
						}
						break;
					}
				}
				else if( lineParser.Query( textPattern, out match ) ) 
				{
					// Everything after the leading quote mark becomes the single argument of the
					// text command.
					string text = match.Groups [1].Value;
					// テキストを特殊命令として登録
					AddCommandInvoke( textCommandName, new string[] { text } );
				} 
				else if( lineParser.Query( commandPattern, out match ) ) 
				{								
					string commandName = match.Groups [1].Value;

					List<string> args = new List<string> ();
					// Arguments are read until the rest of the line no longer matches.
					while( lineParser.Query( argumentPattern, out match ) ) 
					{						
						args.Add (match.Groups [1].Value);
					}

					// var string に対応する
					if( commandName == "textSet" || commandName == "varSet" || line.Contains (@"var string") ) 
					{					
						if (CoreDebug.isDebugMode)
						{
							// In debug mode the source line is wrapped in a rich-text color tag.
							args.Add (@"<color=#00000000>" + TextFormater.RemoveSpaceOnHeadTail (line) +@"</color>");
						}
						else
						{
							args.Add (TextFormater.RemoveSpaceOnHeadTail (line));
						}
					}					

					AddCommandInvoke (commandName, args.ToArray() );
				}
			}
			// 読み込み終わったやつをUIDに登録
            scriptHeader.Add(new Vector2(startId, programList.Count-1), labelHeader);

			// Included texts start at the current end of the list with their own header. The range
			// registered just before covers only this text's own programs: with 10 top-level
			// programs and a 4-program include, the ranges are 0 to 9 and 10 to 13.
			for ( int n = 0 ; n < includedTextList.Count ; ++n)
			{
				InternalParseScript(
					new StringReader( includedTextList[n] )	,		// インクルード スクリプトで読み込む部分
					programList.Count	,							// 始点がどこか
					includedTextHeaderList[n] );			// で、ヘッダーを読み込む
			}
			// Cleared so the queued texts are not parsed a second time.
			includedTextList.Clear ();
			includedTextHeaderList.Clear ();

			return programList.Count - beginCount;		// inode の始点をかえす
		}

        /// <summary>
        /// プログラムIdから、このIdのヘッダー名を返す。見つからないときはstringEmptyを返す
        /// </summary>
        public string GetHeaderNameFromProgramId(int sProgId)
        {
            // The first range with x <= id <= y wins; with ranges 0 to 9 and 10 to 13, id 11
            // returns the include's header.
            foreach (var iEntry in scriptHeader)
            {
                if (sProgId >= iEntry.Key.x && sProgId <= iEntry.Key.y)
                {
                    return iEntry.Value;
                }
            }
            return string.Empty;
        }

		/// <summary>
		/// 相対ジャンプ
		/// </summary>
		RelationSetter AddRelativeJump (int relation = 0)
		{
				// The lambda captures relation itself rather than its current value, so the setter
				// returned below changes the distance this jump uses when it runs.
				ProgramList.Add (new Program ((state,prog) => state.RelativeJump (relation) ));
			return (int relation_) => relation = relation_;
		}

		// 条件ジャンプ
		RelationSetter AddRelativeJumpEIf( string condition, string header, int relation = 0)
		{
			// Operands are split once here; symbol lookup and comparison happen each time the
			// program runs.
			Match m     = conditionPattern.Match(condition);
			string leftSymbol = m.Groups[1].Value;				//	ローカルシンボル
			string rightSymbol= m.Groups[4].Value;              // ローカルシンボル

			string leftSymbolWithLabel = leftSymbol;			// ローカルシンボルにスコープをかけたシンボル名
			string rightSymbolWithLabel = rightSymbol;			// ローカルシンボルにスコープをかけたシンボル名

			string op         = m.Groups[3].Value;

			// まず、それが定数値ならどうするか、変数ならヘッダ付き変数に変換する

			if( header.Length > 0 ) {			// ヘッダーに文字が入っていればグローバルスコープ
				leftSymbolWithLabel   = header + "::" + leftSymbol;
				rightSymbolWithLabel  = header + "::" + rightSymbol;
			}

			ProgramList.Add(new Program((state,prog) => {
				// Symbols are looked up with the header, while the plain operand text is kept for
				// the literal fallback.
				VarClass liSymbol = state.GetSymbolClass(leftSymbolWithLabel);			// ハンドルを引く checkIt
				VarClass riSymbol = state.GetSymbolClass(rightSymbolWithLabel) ;		// ハンドルを引く checkIr

				bool isNumericL = false;
				bool isNumericR = false;
				bool result     = false;
				double l = 0;
				string sl = leftSymbol;
				if( liSymbol != null )
				{
					// Variables that are neither STRING nor bool are compared as doubles parsed
					// from their ToString text; bools become the strings true or false.
					isNumericL = (liSymbol.varType != VarClass.eVARTYPE.STRING) && !(liSymbol.varValue is bool);		// 数値ならtrue
					if( isNumericL )
					{
						 l = double.Parse(liSymbol.varValue.ToString());
					}
					else
					{
						sl = (liSymbol.varValue is bool) ? ((bool)liSymbol.varValue ? "true" : "false") : (string)liSymbol.varValue ;
					}
				}
				else
				{
					//数値であれば数値化して比較させる
					isNumericL = double.TryParse(leftSymbol, out l);
					if( ! isNumericL)      // 数値でない
					{
						sl = TextFormater.FormatPath(leftSymbol);		// "" を除去する
					}
				}

				double r = 0;
				string sr = rightSymbol;
				if(riSymbol != null)
				{
					isNumericR = (riSymbol.varType != VarClass.eVARTYPE.STRING) && !(riSymbol.varValue is bool);		// 数値ならtrue

					if( isNumericR )
					{
						r = double.Parse(riSymbol.varValue.ToString());
					}
					else
					{
						sr = (riSymbol.varValue is bool) ? ((bool)riSymbol.varValue ? "true" : "false") : (string)riSymbol.varValue ;
					}
				}
				else
				{
					//数値であれば数値化して比較させる
					isNumericR = double.TryParse(rightSymbol, out r);
					if( ! isNumericR)       // 数値でない
					{
						sr = TextFormater.FormatPath(rightSymbol);		// "" を除去する
					}
				}

				// Example: "if count >= 3" with count holding 5 compares 5.0 >= 3.0, the result is
				// true, and execution falls into the body.
				if(isNumericL && isNumericR)
				{
					switch(op)
					{
						case "<":
							result = l < r;
							break;
						case "<=":
							result = l <= r;
							break;
						case ">":
							result = l > r;
							break;
						case ">=":
							result = l >= r;
							break;
						case "==":
							result = l == r;
							break;
						case "!=":
							result = l != r;
							break;
					}
				}
				else if(!isNumericL && !isNumericR)
				{
					switch(op)
					{
						case "<":
							break;
						case "<=":
							break;
						case ">":
							break;
						case ">=":
							break;
						case "==":
							result = sl == sr ;
							break;
						case "!=":
							result = sl != sr ;
							break;

					}
				}

				// A false condition skips the body by the distance patched in after the body was
				// parsed.
				if(! result)
				{
					state.RelativeJump (relation);
				}

			}));

			return (int relation_) => relation = relation_;

		}

		/// <summary>
		/// < _ < a 呼ばれた命令をcommandInvokeほど面倒見よくはしない。 ハードコードなのにな。
		/// </summary>
		void InternalAddCommand (string commandName, string[] args , string DebugMsg = "" , string WarningMsg="")
		{
			// Used for the extra soundPlay and input programs; args can be null, as for input, and
			// the command receives it unchanged.
			programList.Add (new Program ((state,prog) => {
				CommandDelegate command = state.GetCommand( commandName );
				if( command != null )
				{
					command( args,prog );
				}
				else
				{
					state.SetError("COMMAND not found. '"+ commandName +"'" );
				}
			} ));
		}

        //事前に登録されていないコマンドなどは後から登録できるように下処理化する
		void AddCommandInvoke(string commandName,string[] args)
		{
			// Resolved by name when run, so commands registered after Load still work, and a
			// missing one reports an error on the state. The extra programs follow in this order:
			// voice soundPlay, tween se soundPlay, then the input wait.
			programList.Add (new Program ((state,prog) => {
				CommandDelegate command = state.GetCommand( commandName );
				if( command != null )
				{
					command( args,prog );
				}
				else
				{
					state.SetError("COMMAND not found. '"+ commandName +"'" );
				}
			} ));

            // テキストを喋らせるやつはボイスを設定
            AddSoundForTextSet(commandName, args);

            // 移動系シーケンスは効果音を付ける
            AddSoundForTween(commandName, args);

            // < _ < a 入力シーケンスを行わせる
            AddInputForTypewriterTrue(commandName ,args );

		}

        // < _ < a 暫定。
        void AddInputForTypewriterTrue(string commandName,string[] args)
        {
            // Adds an input program after a textSet that has typeWriter=true. Keys must match
            // exactly, and bool.Parse throws for values other than true or false while loading,
            // outside InvokeProgram's catch.
            if (commandName == "textSet")
            {
                bool doesTypeWriterOn = false;
                // textSet の引数で typeWriter が指定されているか調べる
                for (int i = 0; i < args.Length; i++)
                {
                    // Only arguments with exactly one equals sign are considered.
                    string[] sa = args[i].Split('=');

                    if (sa.Length != 2)
                    {
                        continue;
                    }

                    if (sa[0] == "typeWriter")
                    {
                        doesTypeWriterOn = bool.Parse(sa[1]);
                        break;        // 発見したら終わり
                    }
                }

                // typeWriter が有効なら入力待ちを追加する
                if (doesTypeWriterOn)
                {
                    string debugMsg = "input (typeWriter=true)";
                    InternalAddCommand("input", null, debugMsg, string.Empty);
                }

            }
        }

        // テキストセットを行う時に、csv指定があったときは

        void AddSoundForTextSet( string commandName,string[] args)
        {
            // Picks a voice from the voice= or csv= arguments; voice wins when both are present,
            // and a warning text is built.
            if (commandName == "textSet")
            {                
				string voiceNameSpecified = string.Empty;
                string voiceNameFromCSV = string.Empty;
                string voiceNameFinal = string.Empty;
				bool hasVoice = false;
                bool hasCSV = false;
                // textSet の引数で csv が入っていれば valirl に csv名 を入れておく
                for( int i=0 ; i < args.Length ; ++i)
                {
					string[] sa = args[i].Split('=');

					if( sa.Length != 2) {
						continue;
					}

					if(sa[0] == "csv" )
					{
						// 一応検査
						if( sa[1].EndsWith(@"@words""") )
						{
							voiceNameFromCSV = TextFormater.FormatPath( sa[1] );
                            hasCSV = true;
						}						
					}
					else if(sa[0] == "voice")
					{
						voiceNameSpecified = TextFormater.FormatPath( sa[1] );
						// ここに voice= が入っていれば、ボイスを鳴らす
						hasVoice = true;
					}
					
                }

				string warning = string.Empty;
				if( hasVoice && hasCSV ) {
					warning = "[textset] BOTH voice & csv detected!!\n Sound will play voice=" +voiceNameSpecified+ " instead!!";
					voiceNameFinal = voiceNameSpecified;
					hasCSV = false;

				}else if(hasVoice) {
					voiceNameFinal = voiceNameSpecified;
				} else if( hasCSV ) {
					voiceNameFinal = voiceNameFromCSV;
				}

                // csvが指定されいていればサウンドを再生する
                if ( voiceNameFinal != string.Empty )
                {
                    // useCsv comes from bool.ToString, so it reads True or False; a csv-only line
                    // gives voice=name, loop=false, useCsv=True.
                    string[] outputArgs = new string[] { "voice=" + voiceNameFinal, "loop=false", "useCsv=" + hasCSV.ToString() };
					string debugMsg = "soundPlay(textSet " + ((hasCSV)?"csv":"voice" ) +")\n";
					debugMsg += outputArgs [0] + ", "+ outputArgs[1] +", " +outputArgs[2];
                    InternalAddCommand("soundPlay", outputArgs, debugMsg,warning);
                }

            }
        }

		void AddSoundForTween(string commandName,string[] args)
		{
			// CommonDef decides which command names count as tweens, and the first se= argument
			// found is played.
			if(CommonDef.IsCommandTween (commandName)) {

				string seName = string.Empty;

				// 引数で se が入っていれば se名 を入れておく
				for(int i=0 ; i < args.Length ; ++i) {
					string[] sa = args[i].Split('=');

					if( sa.Length != 2) {
						continue;
					}

					if(sa[0] == "se" ) {
						seName = TextFormater.FormatPath ( sa [1] );
						break;
					}
				}

				// se= が入っていれば、再生する
				if(seName != string.Empty) {
					string[] outputArgs = new string[] {"se=" + seName,"loop=false","useCsv=false" };
					string debugMsg = "soundPlay(" + commandName +")\n";
					debugMsg += outputArgs [0] + ", "+ outputArgs[1] +", " +outputArgs[2];
					InternalAddCommand("soundPlay",outputArgs , debugMsg );
				}
			}
		}





	}



	/// <summary>
	///  スクリプト仮想マシン
	/// </summary>

	public class ScriptVM
	{
		/// <summary>
		/// Created on the first GetInstance call and reused after that.
		/// </summary>
		static ScriptVM instance;

		/// <summary>
		/// One Environment and one ProgramData, shared by every state this VM creates.
		/// </summary>
		Environment	environment = new Environment();
		ProgramData programData = new ProgramData();

		// ラベルの前にヘッダーをつけるので　コールスタックをつける
		Stack<string> useNameHeader = new Stack<string>();
        
         // シングルトンパターンでなくなってしまった方がつかいやすいかもしれんわ
		public static ScriptVM GetInstance()
		{
			if (instance == null) 
			{
				instance = new ScriptVM();
			}			
			return instance;
		}

		/// <summary>
		/// スクリプトファイル
		/// </summary>
		public void Load (TextReader script)
		{
			programData.Load (script);
		}

		/// <summary>
		/// ステートクラス生成
		/// </summary>
		public VMState CreateState ()
		{
			// Passes the current Environment and ProgramData; CleanUp swaps in new objects but
			// does not touch states already created.
			return new VMState (environment, programData);
		}


		
		/// <summary>
		/// 命令追加
		/// </summary>
		public void AddCommand (string commandName,CommandDelegate commandDelegate)
		{
			// Assigning through the indexer replaces any command already registered under the
			// name.
			environment.Commands [commandName] = commandDelegate;					// commandDelegate
		}

		public void AddTextCommand (CommandDelegate commandDelegate)
		{
			environment.Commands [ ProgramData.textCommandName] = commandDelegate;
		}




		/// <summary>
		/// すべて再初期化する。
		/// </summary>
		public void CleanUp()
		{
			// これで チェックボックスの内容も初期化しておいた
			environment			= null;
			// New objects are made rather than cleared, and the new Environment gets the reserved
			// symbols again from its constructor.
			environment			=  new Environment();
			programData			= null;
			programData			=  new ProgramData();
			useNameHeader		= new Stack<string>();
		}

		/// <summary>
		/// 変数の param で指定された値を確実に上書きする。( 変数宣言の、最後に実施する。)
		/// 宣言の直後以外で使用してはならない
		/// </summary>
		private void OverrideVariableOnDeclaration(string symbolName)
		{
			// Overrides come from the manager; each one applies once, to the first declaration of
			// its name, and is then removed.
			if (CharagekiManager.I != null)
			{
				var varInitDefinition = CharagekiManager.I.InternalGetVarInit();								// Manager から、 externalOverrideDatas をもらってきて
				if (varInitDefinition.Count > 0)		// 空っぽではないとき
				{
					object overrideValue = null;
					varInitDefinition.TryGetValue(symbolName , out overrideValue );
					
					if (overrideValue != null)
					{
						// var 以外のコマンドで上書きしていたときの動作は考えなくてOK
						CharagekiManager.VariableSetValue(symbolName, overrideValue, false );				// var文で行わせているので…
						varInitDefinition.Remove(symbolName);				// 使用済みの変数を取り除く。
					}
				}
			}
		}



		/// <summary>
		/// 変数に値をセットする
		/// varタイプ指定で
		/// isupdate を付けるべき？
		/// </summary>
		public bool InternalDeclareValue (string symbolName, object value, VarClass.eVARTYPE varType)
		{
			// varの場合ヘッダを判定する
			symbolName = InternalGetCombinedSymbolOrLabel(symbolName);				// これ読むだけでubdateはしていないな。


			// 予約済みシンボルなら、代入しない
			if (environment.IsSymbolReserved (symbolName))
			{
				// Reserved names are never declared or changed here.
				return false;
			}

			// Returns true when the symbol already existed, and then the value is not replaced; a
			// new symbol returns false.
			var isDeclated =  environment.Symbols.ContainsKey(symbolName);
			if ( ! isDeclated)
			{
				environment.Symbols[symbolName] = new VarClass(symbolName, varType, value, false);				// 宣言 A-2
				// Runs only for a fresh declaration, so an override can replace the initial value.
				OverrideVariableOnDeclaration (symbolName);
			}
			return isDeclated;
		}

 		public bool InternalSetValue( string symbolName, object value )
		{
			// varの場合ヘッダを判定する
			symbolName = InternalGetCombinedSymbolOrLabel( symbolName );

			// 予約済みシンボルなら、代入しない
			if( environment.IsSymbolReserved( symbolName ) )
			{
				return false;
			}

			// Assigns only to declared symbols; an undeclared name is not created and returns
			// false.
			bool isDeclated = environment.Symbols.ContainsKey( symbolName );
			// < _ < a コレでは？ただ assign してるだけか。
			if( isDeclated )
			{
				environment.Symbols[ symbolName ].varValue = value;
			}
			return isDeclated;
		}

		/// <summary>
		/// 変数のfloat値を取得する
		/// </summary>
		public float InternalGetFloat( string symbolName )
		{
			symbolName	=	InternalGetCombinedSymbolOrLabel( symbolName );
			float result = 0;
			// as float? yields a value only when the stored object is exactly a boxed float, so an
			// int, double or string gives 0.
			var result_bf = environment.GetSymbol(symbolName) as float?;					// as でキャストしている。
			if (result_bf != null)
			{
				result = (float)result_bf;
			}
			return result;
		}

		/// <summary>
		/// 変数のint値を取得する
		/// </summary>
		public float InternalGetInt( string symbolName )
		{
			symbolName = InternalGetCombinedSymbolOrLabel( symbolName );
			int result = 0;
			// Only a boxed int converts; the int result is returned widened to float.
			var result_bf = environment.GetSymbol(symbolName) as int?;
			if (result_bf != null)
			{
				result = (int)result_bf;
			}
			return result;
		}

		/// <summary>
		/// 変数のstring値を取得する
		/// </summary>
		public string InternalGetString( string symbolName )
		{
			symbolName = InternalGetCombinedSymbolOrLabel( symbolName );
			// Null for missing symbols and for values that are not strings.
			return environment.GetSymbol(symbolName) as string;
		}


		/// <summary>
		/// 変数のbool値を取得する
		/// </summary>
		public bool InternalGetBool( string symbolName )
		{
			symbolName = InternalGetCombinedSymbolOrLabel( symbolName );
			bool result = false;
			// Missing symbols and non-bool values give false.
			var result_bf = environment.GetSymbol(symbolName) as bool?;
			if (result_bf != null)
			{
				result = (bool)result_bf;
			}
			return result;			
		}

		/// <summary>
		/// symbol にpushする変数名
		/// </summary>
		public void InternalPushVariableHeader(string outerScriptName)
		{
			// The top entry takes priority over the program-range header in
			// InternalGetCombinedSymbolOrLabel until it is popped.
			useNameHeader.Push (outerScriptName);
		}

		/// <summary>
		/// symbol にpopする
		/// </summary>
		public void InternalPopVariableHeader()
		{
			// Popping an empty stack is ignored.
			if( useNameHeader.Count > 0 )
			{
				useNameHeader.Pop ();
			}
		}


		/// <summary>
		/// ラベル名を加工して、ヘッダ付きの変数名を取得する
		/// </summary>		 
		public string InternalGetCombinedSymbolOrLabel( string originalLabelOrSymbol)
		{
			// スコープは L=出戻りスクリプトで有効 グローバルは全スクリプト
			bool isSymbolUpdated = false;
			string combinedLabelOrSymbol = originalLabelOrSymbol;

			if (useNameHeader.Count > 0)	//　vars で　呼ばれたとき
			{
                // Pop followed by Push reads the top header without removing it.
                string previousUseHeader = useNameHeader.Pop();			// 一時的に勘定する
                combinedLabelOrSymbol         = TextFormater.CombineLabelHeader(previousUseHeader, originalLabelOrSymbol);		// useName
                useNameHeader.Push(previousUseHeader);
				isSymbolUpdated = true;
			}
            // Without a pushed header, the header of the range holding the current program id is
            // used, which is empty outside every range.
            if (!isSymbolUpdated && CharagekiManager.I != null)
            {
                // 現在の　ProgramID からヘッダーを判別する
                int currentProgram = CharagekiManager.I.GetVMState().GetCurrentProgramId();
                string headerName = programData.GetHeaderNameFromProgramId(currentProgram);
                combinedLabelOrSymbol = TextFormater.CombineLabelHeader(headerName, originalLabelOrSymbol);
                isSymbolUpdated = true;
            }
            return combinedLabelOrSymbol;
         }

		public Environment GetEnvironment()
		{
			return environment;
		}


	}

}
