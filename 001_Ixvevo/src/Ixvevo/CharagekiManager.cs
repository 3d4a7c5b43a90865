using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixvevo
{
	/// <summary>
	/// Plays a story script. StartCharagekiPrefab builds the stage (canvases, camera, text window,
	/// fade), registers the commands, parses the script and starts it at a label; from then on
	/// every Update runs steps until one waits (a tap, a timer, a tween, a selection, a fade), the
	/// script pauses, ends or fails. The end and the first error go to the callbacks the screen set.
	/// </summary>
	public class CharagekiManager : MonoBehaviour
	{
		public static CharagekiManager I = null;

		public GameObject rootPrefab;
		public Camera charagekiCamera;
		public Image fadeImage;

		/// <summary>
		/// Steps run in one frame at most, so a script looping without a wait cannot hang a frame.
		/// </summary>
		public const int c_MAX_STEPS_PER_FRAME = 10000;
		public const float c_TYPEWRITER_CHARS_PER_SECOND = 30f;
		public const string c_MESSAGE_OBJECT_NAME = "Message";

		private enum eWAIT
		{
			NONE,
			TAP,
			TIME,
			CONDITION,
		}

		private static Action s_OnBeforeStart = null;
		private static Action s_OnEnd = null;
		private static Action<string> s_OnError = null;
		private static Action s_AudioOnTap = null;
		private static Action<SoundArgs> s_AudioPlay = null;
		private static Func<SoundArgs, long> s_AudioGetLength = null;
		private static Action<CommonDef.eSOUNDTYPE, float> s_AudioStop = null;
		private static List<ExternalData> s_ExternalData = new List<ExternalData>();
		private static List<Backlog> s_Backlog = new List<Backlog>();
		private static bool s_AutoTap = false;
		private static float s_AutoTapInterval = 5f;
		private static float s_DoubleTapTill = 0.3f;

		private VMState vmState;
		private bool isRunning = false;
		private bool isSkipping = false;
		private bool isClosing = false;
		private bool internalPause = false;
		private string resourceBasePath = string.Empty;
		private Dictionary<string, object> varInit = new Dictionary<string, object>();
		private Text messageText;

		private eWAIT waitType = eWAIT.NONE;
		private float waitElapsed = 0f;
		private float waitTime = 0f;
		private Func<bool> waitCondition = null;
		private float lastAdvanceTime = float.MinValue;
		private int lastTapFrame = -1;
		private SoundArgs lastVoice = null;

		private static readonly Regex s_VarPattern = new Regex(@"^var\s+(int|float|string|bool)\s+((?:\w+::)?\w+)\s*(?:=\s*(.*))?$", RegexOptions.Singleline);
		private static readonly Regex s_VarSetPattern = new Regex(@"^varSet\s+((?:\w+::)?\w+)\s*=\s*(.*)$", RegexOptions.Singleline);
		private static readonly Regex s_DebugWrapPattern = new Regex(@"^<color=#00000000>(.*)</color>$", RegexOptions.Singleline);
		private static readonly Regex s_OperationPattern = new Regex(@"^(.+?)\s*([-+*/])\s*(.+)$", RegexOptions.Singleline);

		/* life cycle ------------------------------------------------------------ */

		private void Awake()
		{
			I = this;
			vmState = ScriptVM.GetInstance().CreateState();
		}

		private void OnDestroy()
		{
			if (I == this)
			{
				I = null;
			}
		}

		private void Update()
		{
			if (!isRunning || ReportError() || IsPaused() || !UpdateWait())
			{
				return;
			}
			for (int n = 0; n < c_MAX_STEPS_PER_FRAME; n++)
			{
				if (!vmState.Step(isSkipping))
				{
					break;
				}
				if (ReportError() || waitType != eWAIT.NONE || IsPaused())
				{
					return;
				}
			}
			if (!ReportError() && vmState.IsEnd)
			{
				Finish();
			}
		}

		/* callbacks and settings ------------------------------------------------ */

		public static void OnBeforeCharagekiStart(Action cb)
		{
			s_OnBeforeStart = cb;
		}

		public static void OnCharagekiEnd(Action cb)
		{
			s_OnEnd = cb;
		}

		public static void OnCharagekiError(Action<string> cb)
		{
			s_OnError = cb;
		}

		public static void AudioSetCallbackOnTap(Action cb)
		{
			s_AudioOnTap = cb;
		}

		public static void AudioSetCallbackPlay(Action<SoundArgs> cb)
		{
			s_AudioPlay = cb;
		}

		/// <summary>
		/// The callback answers a sound's length in milliseconds; auto play waits for a voice that long.
		/// </summary>
		public static void AudioSetCallbackGetLength(Func<SoundArgs, long> cb)
		{
			s_AudioGetLength = cb;
		}

		public static void AudioSetCallbackStop(Action<CommonDef.eSOUNDTYPE, float> cb)
		{
			s_AudioStop = cb;
		}

		public static void SetAutoTapSettings(bool bEnable, float fInterval)
		{
			s_AutoTap = bEnable;
			s_AutoTapInterval = fInterval;
		}

		public static bool IsAutoTapEnabled()
		{
			return s_AutoTap;
		}

		public static void OverwriteFadeImage(Image pImage)
		{
			if (I != null && pImage != null)
			{
				I.fadeImage = pImage;
			}
		}

		/// <summary>
		/// Registers an asset for the script; one of the same name is replaced.
		/// </summary>
		public static void RegisterExternalData(ExternalData pData)
		{
			if (pData == null)
			{
				return;
			}
			s_ExternalData.RemoveAll(d => d.name == pData.name);
			s_ExternalData.Add(pData);
		}

		/// <summary>
		/// The asset registered under the name (quotes removed), else under the resource base path
		/// given at the start followed by the name; null when there is none.
		/// </summary>
		public static ExternalData GetExternalData(string pName)
		{
			string name = TextFormater.FormatPath(pName ?? string.Empty).Trim();
			ExternalData data = s_ExternalData.Find(d => d.name == name);
			if (data == null && I != null && I.resourceBasePath.Length > 0)
			{
				data = s_ExternalData.Find(d => d.name == I.resourceBasePath + name);
			}
			return data;
		}

		public static List<Backlog> GetBacklog()
		{
			return s_Backlog;
		}

		/* state ----------------------------------------------------------------- */

		public VMState GetVMState()
		{
			return vmState;
		}

		/// <summary>
		/// The pause of the selectors, kept apart from the pause the screen sets on the VM state.
		/// </summary>
		public void InternalPause(bool bPause)
		{
			internalPause = bPause;
		}

		public static bool IsPaused()
		{
			return I != null && I.vmState != null && (I.vmState.Pause || I.internalPause);
		}

		/// <summary>
		/// Values given to variables before the script declared them; a declaration takes its value
		/// from here.
		/// </summary>
		public Dictionary<string, object> InternalGetVarInit()
		{
			return varInit;
		}

		/* variables ------------------------------------------------------------- */

		/// <summary>
		/// With bIsRawName the name is used as written, else inside the scope of the running script.
		/// </summary>
		public static VarClass VariableGet(string symbolName, bool bIsRawName)
		{
			ScriptVM vm = ScriptVM.GetInstance();
			return vm.GetEnvironment().GetVarClass(bIsRawName ? symbolName : vm.InternalGetCombinedSymbolOrLabel(symbolName));
		}

		/// <summary>
		/// Sets a variable. With bIsSystem the name is used as written and reserved variables
		/// (_SELECTION) may be set; otherwise the script's scope applies and reserved ones are kept.
		/// A variable not declared yet gets the value when the script declares it.
		/// </summary>
		public static void VariableSetValue(string symbolName, object value, bool bIsSystem)
		{
			ScriptVM vm = ScriptVM.GetInstance();
			Environment env = vm.GetEnvironment();
			if (bIsSystem)
			{
				VarClass variable = env.GetVarClass(symbolName);
				if (variable != null)
				{
					variable.varValue = value;
					return;
				}
			}
			else if (vm.InternalSetValue(symbolName, value))
			{
				return;
			}
			if (I != null && !env.IsSymbolReserved(symbolName))
			{
				I.varInit[symbolName] = value;
			}
		}

		public static bool VariableExist(string symbolName)
		{
			return ScriptVM.GetInstance().GetEnvironment().Symbols.ContainsKey(symbolName);
		}

		public static Dictionary<string, VarClass> VariableGetAll()
		{
			return ScriptVM.GetInstance().GetEnvironment().Symbols;
		}

		/* start and end --------------------------------------------------------- */

		/// <summary>
		/// Starts a script (UTF-8 bytes) at the label (plus an offset in steps), or at its first step
		/// when it has no such label. The before-start callback runs once the stage and the commands
		/// exist and before the script is parsed, so it can register assets the script includes.
		/// </summary>
		public static void StartCharagekiPrefab(byte[] script, string resourcePath, string startLabel, int startOffset,
			bool bAutoTap, float fAutoTapTime, float fDoubleTapTill, bool bIsDebug)
		{
			if (I == null || I.isClosing)
			{
				new GameObject("CharagekiManager").AddComponent<CharagekiManager>();
			}
			I.InternalStart(script, resourcePath, startLabel, startOffset, bAutoTap, fAutoTapTime, fDoubleTapTill, bIsDebug);
		}

		/// <summary>
		/// Skips the rest of the script: the remaining steps run at once in skip mode (no waits,
		/// tweens finished, no voices, no selection), then the end is reported as usual.
		/// </summary>
		public static void EndCharageki()
		{
			if (I == null || !I.isRunning)
			{
				return;
			}
			I.isSkipping = true;
			I.ResetWait();
			CharagekiSelectorDefault.EndAndDestroy();
			TweenManager.SkipsAllTweenMonitors();
			if (s_AudioStop != null)
			{
				s_AudioStop(CommonDef.eSOUNDTYPE.VOICE, 0f);
			}
		}

		/// <summary>
		/// Stops the script where it is (also after an error), removes the stage and reports the end.
		/// </summary>
		public static void EndCharagekiImmediately()
		{
			if (I != null && !I.isClosing)
			{
				I.Finish();
			}
		}

		private void InternalStart(byte[] script, string resourcePath, string startLabel, int startOffset,
			bool bAutoTap, float fAutoTapTime, float fDoubleTapTill, bool bIsDebug)
		{
			CoreDebug.isDebugMode = bIsDebug;
			SetAutoTapSettings(bAutoTap, fAutoTapTime);
			s_DoubleTapTill = fDoubleTapTill;
			resourceBasePath = resourcePath ?? string.Empty;
			RemoveStage();
			s_ExternalData.Clear();
			s_Backlog.Clear();
			varInit.Clear();
			ResetWait();
			isSkipping = false;
			isClosing = false;
			internalPause = false;
			lastVoice = null;

			ScriptVM vm = ScriptVM.GetInstance();
			vm.CleanUp();
			vmState = vm.CreateState();
			BuildStage(vm);
			RegisterCommands(vm);

			if (s_OnBeforeStart != null)
			{
				s_OnBeforeStart();
			}

			isRunning = true;
			try
			{
				vm.Load(new StringReader(Encoding.UTF8.GetString(script ?? new byte[0]).TrimStart('\uFEFF')));
				vmState.StartAt(startLabel, startOffset);
			}
			catch (Exception e)
			{
				vmState.SetError("SCRIPT parse error: " + e.Message);
			}
		}

		private void Finish()
		{
			isRunning = false;
			isSkipping = false;
			isClosing = true;
			ResetWait();
			RemoveStage(true);
			Destroy(gameObject);
			if (s_OnEnd != null)
			{
				s_OnEnd();
			}
		}

		/// <summary>
		/// Stops the script on its first error and hands the message to the error callback once.
		/// </summary>
		private bool ReportError()
		{
			if (vmState.ErrorMessage == null)
			{
				return false;
			}
			if (isRunning)
			{
				isRunning = false;
				ResetWait();
				if (s_OnError != null)
				{
					s_OnError(vmState.ErrorMessage);
				}
			}
			return true;
		}

		/* stage ----------------------------------------------------------------- */

		private void BuildStage(ScriptVM vm)
		{
			if (s_EndedStage != null)
			{
				Destroy(s_EndedStage);
			}
			rootPrefab = new GameObject("CharagekiRoot");
			rootPrefab.AddComponent<TweenManager>();
			rootPrefab.AddComponent<CommandMove>().Register(vm);
			rootPrefab.AddComponent<CommandRotate>().Register(vm);
			rootPrefab.AddComponent<CommandScale>().Register(vm);
			rootPrefab.AddComponent<CommandJump>().Register(vm);
			rootPrefab.AddComponent<CommandColor>().Register(vm);
			rootPrefab.AddComponent<CommandPunch>().Register(vm);
			rootPrefab.AddComponent<CommandShake>().Register(vm);
			rootPrefab.AddComponent<CommandUse>().Register(vm);

			GameObject cameraObject = new GameObject("CharagekiCamera");
			cameraObject.transform.SetParent(rootPrefab.transform, false);
			charagekiCamera = cameraObject.AddComponent<Camera>();
			// The stage's readings of a touch (the buttons, the tap effect) cast the screen point onto the z = 0 plane, where
			// the screen's canvases lie in screen pixels: the camera looks at it from behind, one world unit a pixel.
			charagekiCamera.orthographic = true;
			charagekiCamera.orthographicSize = Screen.height / 2f;
			cameraObject.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -1000f);

			foreach (CommonDef.eBASEID id in Enum.GetValues(typeof(CommonDef.eBASEID)))
			{
				GameObject canvasObject = new GameObject(CommonDef.GetCanvasName(id));
				canvasObject.transform.SetParent(rootPrefab.transform, false);
				Canvas canvas = canvasObject.AddComponent<Canvas>();
				canvas.worldCamera = charagekiCamera;
				canvas.sortingOrder = (int)id;
			}

			messageText = CreateUIObject(CommonDef.eBASEID.SECOND, c_MESSAGE_OBJECT_NAME).AddComponent<Text>();
			fadeImage = CreateUIObject(CommonDef.eBASEID.THIRD, "Fade").AddComponent<Image>();
			fadeImage.color = Color.clear;
			CharagekiFadeManager.Create();
		}

		private GameObject CreateUIObject(CommonDef.eBASEID eBaseId, string objectName)
		{
			GameObject obj = new GameObject(objectName);
			obj.transform.SetParent(rootPrefab.transform.Find(CommonDef.GetCanvasName(eBaseId)), false);
			return obj;
		}

		/// <summary>
		/// The stage of the story that ended stays, hidden, until the next story builds its own: the screen that played it
		/// keeps its buttons on the stage's canvas until it closes.
		/// </summary>
		private static GameObject s_EndedStage;

		private void RemoveStage(bool keepHidden = false)
		{
			CharagekiSelectorDefault.EndAndDestroy();
			// At once, so a script started in the same frame gets its own fade manager.
			if (CharagekiFadeManager.Instance != null)
			{
				DestroyImmediate(CharagekiFadeManager.Instance.gameObject);
			}
			if (rootPrefab != null && keepHidden)
			{
				rootPrefab.SetActive(false);
				s_EndedStage = rootPrefab;
			}
			else if (rootPrefab != null)
			{
				Destroy(rootPrefab);
			}
		}

		/* waiting --------------------------------------------------------------- */

		private void ResetWait()
		{
			waitType = eWAIT.NONE;
			waitCondition = null;
			waitElapsed = 0f;
		}

		private void WaitTap()
		{
			if (!isSkipping)
			{
				ResetWait();
				waitType = eWAIT.TAP;
			}
		}

		private void WaitTime(float fSeconds)
		{
			if (!isSkipping && fSeconds > 0f)
			{
				ResetWait();
				waitType = eWAIT.TIME;
				waitTime = fSeconds;
			}
		}

		private void WaitWhile(Func<bool> condition)
		{
			if (!isSkipping)
			{
				ResetWait();
				waitType = eWAIT.CONDITION;
				waitCondition = condition;
			}
		}

		/// <summary>
		/// True once the current wait is over. A tap while something still moves (flowing text, a
		/// tween, a fade) finishes it; the next tap goes on. A tap within the double-tap time after
		/// going on only finishes the new line, so one double tap does not skip a line unread.
		/// </summary>
		private bool UpdateWait()
		{
			if (waitType == eWAIT.NONE)
			{
				return true;
			}
			waitElapsed += Time.deltaTime;
			bool done = isSkipping;
			switch (waitType)
			{
				case eWAIT.TIME:
					done |= waitElapsed >= waitTime;
					break;
				case eWAIT.CONDITION:
					done |= !waitCondition();
					break;
				case eWAIT.TAP:
					if (IsTapped())
					{
						if (TweenManager.IsTweening())
						{
							TweenManager.SkipsAllTweenMonitors();
						}
						else if (Time.time - lastAdvanceTime >= s_DoubleTapTill)
						{
							done = true;
							if (s_AudioOnTap != null)
							{
								s_AudioOnTap();
							}
						}
					}
					else if (s_AutoTap && !TweenManager.IsTweening() && waitElapsed >= GetAutoTapWait())
					{
						done = true;
					}
					if (done)
					{
						lastAdvanceTime = Time.time;
						lastVoice = null;
					}
					break;
			}
			if (done)
			{
				ResetWait();
			}
			return done;
		}

		private bool IsTapped()
		{
			if (lastTapFrame == Time.frameCount)
			{
				return false;
			}
			bool tapped = Input.GetMouseButtonDown(0);
			foreach (Touch touch in Input.touches)
			{
				tapped |= touch.phase == TouchPhase.Began;
			}
			if (tapped)
			{
				lastTapFrame = Time.frameCount;
			}
			return tapped;
		}

		private float GetAutoTapWait()
		{
			float wait = s_AutoTapInterval;
			if (lastVoice != null && s_AudioGetLength != null)
			{
				wait = Mathf.Max(wait, s_AudioGetLength(lastVoice) / 1000f);
			}
			return wait;
		}

		/* commands -------------------------------------------------------------- */

		private void RegisterCommands(ScriptVM vm)
		{
			vm.AddTextCommand((args, prog) => CmdText(args));
			vm.AddCommand("textSet", (args, prog) => CmdTextSet(args, prog));
			vm.AddCommand("input", (args, prog) => WaitTap());
			vm.AddCommand("wait", (args, prog) => WaitTime(TextFormater.HpFormatVarToFloat(GetArg(args, "time", FirstArg(args)))));
			vm.AddCommand("waitTween", (args, prog) => WaitWhile(TweenManager.IsTweening));
			vm.AddCommand("var", (args, prog) => CmdVar(args));
			vm.AddCommand("varSet", (args, prog) => CmdVarSet(args));
			vm.AddCommand("select", (args, prog) => CmdSelect(args, prog));
			vm.AddCommand("soundPlay", (args, prog) => CmdSoundPlay(args, prog));
			vm.AddCommand("soundStop", (args, prog) => CmdSoundStop(args));
			vm.AddCommand("fadeIn", (args, prog) => CmdFade(args, prog, true));
			vm.AddCommand("fadeOut", (args, prog) => CmdFade(args, prog, false));
			vm.AddCommand("image", (args, prog) => CmdImage(args));
			vm.AddCommand("prefab", (args, prog) => CmdPrefab(args));
		}

		/// <summary>
		/// 'text line: shows the line in the text window, writes the backlog and waits for a tap.
		/// </summary>
		private void CmdText(string[] args)
		{
			string raw = FirstArg(args) ?? string.Empty;
			string formatted = TextFormater.FormatText(raw);
			ShowText(messageText, formatted, false);
			AddBacklog(raw, formatted, string.Empty);
			WaitTap();
		}

		/// <summary>
		/// textSet target=Name, text="..." | csv="table#row@field", typeWriter=true, speed=30, font=path
		/// </summary>
		private void CmdTextSet(string[] args, Program prog)
		{
			string rawLine = args.Length > 0 ? StripDebugWrap(args[args.Length - 1]) : string.Empty;
			string target = GetArg(args, "target", null);
			Text text = messageText;
			if (target != null)
			{
				GameObject targetObject = CommonDef.GameObjectFind(TextFormater.HpFormatVarToString(TextFormater.FormatPath(target)));
				text = (targetObject != null) ? targetObject.GetComponent<Text>() : null;
				if (text == null)
				{
					vmState.SetError("[textSet] Text not found. '" + target + "'");
					return;
				}
			}
			string csvCode = GetArg(args, "csv", null);
			string raw;
			if (csvCode != null)
			{
				csvCode = TextFormater.FormatPath(csvCode);
				raw = csvFunc.GetValueFromCode(csvCode);
				if (raw == null)
				{
					vmState.SetError("[textSet] CSV text not found. '" + csvCode + "'");
					return;
				}
			}
			else
			{
				string value = GetArg(args, "text", string.Empty);
				raw = TextFormater.ExtractFromQuotation(rawLine, TextFormater.FormatPath(value), "text");
			}
			string fontPath = GetArg(args, "font", null);
			if (fontPath != null)
			{
				ExternalData fontData = GetExternalData(fontPath);
				if (fontData == null || fontData.font == null)
				{
					vmState.SetError("[textSet] font not found. '" + fontPath + "'");
					return;
				}
				text.font = fontData.font;
			}
			bool typeWriter = bool.Parse(GetArg(args, "typeWriter", "false")) && !prog.isSkip;
			float speed = float.Parse(GetArg(args, "speed", c_TYPEWRITER_CHARS_PER_SECOND.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
			string formatted = TextFormater.FormatText(raw);
			ShowText(text, formatted, typeWriter, speed);
			AddBacklog(raw, formatted, csvCode ?? string.Empty);
		}

		private void ShowText(Text text, string formatted, bool bTypeWriter, float fSpeed = c_TYPEWRITER_CHARS_PER_SECOND)
		{
			TextController controller = text.GetComponent<TextController>();
			if (controller == null)
			{
				controller = text.gameObject.AddComponent<TextController>();
			}
			controller.SetText(formatted, bTypeWriter ? fSpeed : 0f);
			if (bTypeWriter)
			{
				TweenMonitor.AddMonitor(text.gameObject);
			}
		}

		private void AddBacklog(string raw, string formatted, string csvPath)
		{
			Backlog log = new Backlog();
			log.text = raw;
			log.textFormated = formatted;
			log.csvPath = csvPath;
			s_Backlog.Add(log);
		}

		/// <summary>
		/// var int|float|string|bool name [= value]
		/// </summary>
		private void CmdVar(string[] args)
		{
			string statement = (args.Length > 0) ? StripDebugWrap(args[args.Length - 1]) : string.Empty;
			if (!statement.StartsWith("var"))
			{
				statement = "var " + string.Join(",", args);
			}
			Match m = s_VarPattern.Match(statement.Trim());
			if (!m.Success)
			{
				vmState.SetError("[var] bad declaration. '" + statement + "'");
				return;
			}
			VarClass.eVARTYPE type = (VarClass.eVARTYPE)Enum.Parse(typeof(VarClass.eVARTYPE), m.Groups[1].Value.ToUpperInvariant());
			object value = m.Groups[3].Success ? Evaluate(m.Groups[3].Value, type) : ToType(string.Empty, type);
			ScriptVM.GetInstance().InternalDeclareValue(m.Groups[2].Value, value, type);
		}

		/// <summary>
		/// varSet name = value | name = a op b (op: + - * /, + joins strings)
		/// </summary>
		private void CmdVarSet(string[] args)
		{
			string statement = (args.Length > 0) ? StripDebugWrap(args[args.Length - 1]).Trim() : string.Empty;
			Match m = s_VarSetPattern.Match(statement);
			if (!m.Success)
			{
				vmState.SetError("[varSet] bad assignment. '" + statement + "'");
				return;
			}
			VarClass variable = VariableGet(m.Groups[1].Value, false) ?? VariableGet(m.Groups[1].Value, true);
			if (variable == null || variable.isReserved)
			{
				vmState.SetError("[varSet] VARIABLE not declared or reserved. '" + m.Groups[1].Value + "'");
				return;
			}
			variable.varValue = Evaluate(m.Groups[2].Value, variable.varType);
		}

		private object Evaluate(string expression, VarClass.eVARTYPE type)
		{
			expression = expression.Trim();
			bool quoted = expression.Length >= 2 && expression[0] == '"' && expression.IndexOf('"', 1) == expression.Length - 1;
			Match m = quoted ? Match.Empty : s_OperationPattern.Match(expression);
			if (!m.Success)
			{
				return ToType(Operand(expression), type);
			}
			string left = Operand(m.Groups[1].Value);
			string right = Operand(m.Groups[3].Value);
			if (type == VarClass.eVARTYPE.STRING && m.Groups[2].Value == "+")
			{
				return left + right;
			}
			double l = double.Parse(left, CultureInfo.InvariantCulture);
			double r = double.Parse(right, CultureInfo.InvariantCulture);
			switch (m.Groups[2].Value)
			{
				case "+": l += r; break;
				case "-": l -= r; break;
				case "*": l *= r; break;
				default: l /= r; break;
			}
			return ToType(l.ToString("R", CultureInfo.InvariantCulture), type);
		}

		/// <summary>
		/// A quoted text, the value of a variable, or the text itself, with {name} filled in.
		/// </summary>
		private static string Operand(string token)
		{
			token = token.Trim();
			if (token.Length >= 2 && token[0] == '"' && token[token.Length - 1] == '"')
			{
				return TextFormater.FormatText(token.Substring(1, token.Length - 2));
			}
			VarClass variable = VariableGet(token, false) ?? VariableGet(token, true);
			if (variable != null && variable.varValue != null)
			{
				return Convert.ToString(variable.varValue, CultureInfo.InvariantCulture);
			}
			return TextFormater.FormatText(token);
		}

		private static object ToType(string text, VarClass.eVARTYPE type)
		{
			switch (type)
			{
				case VarClass.eVARTYPE.INT:
					return text.Length == 0 ? 0 : (int)double.Parse(text, CultureInfo.InvariantCulture);
				case VarClass.eVARTYPE.FLOAT:
					return text.Length == 0 ? 0f : float.Parse(text, CultureInfo.InvariantCulture);
				case VarClass.eVARTYPE.BOOL:
					return text.Length != 0 && bool.Parse(text);
				default:
					return text;
			}
		}

		/// <summary>
		/// select "first", "second", ...: opens the selector and waits until a choice is made; the
		/// choice (1, 2, ...) is in _SELECTION. In skip mode no selector opens.
		/// </summary>
		private void CmdSelect(string[] args, Program prog)
		{
			if (prog.isSkip || isSkipping)
			{
				return;
			}
			CharagekiSelectorDefault selector = CharagekiSelectorDefault.Create(args.Length);
			if (selector == null)
			{
				vmState.SetError("[select] selector could not be created.");
				return;
			}
			for (int i = 0; i < args.Length; i++)
			{
				CharagekiSelectorDefault.SetTextInsideButton(i, TextFormater.FormatText(TextFormater.FormatPath(args[i].Trim())));
			}
			WaitWhile(() => CharagekiSelectorDefault.I != null);
		}

		/// <summary>
		/// soundPlay voice=|se=|bgm=path, loop=false, useCsv=false, fade=0. Voices and effects are
		/// not played while skipping; a voice is noted on the last backlog line.
		/// </summary>
		private void CmdSoundPlay(string[] args, Program prog)
		{
			SoundArgs sound = new SoundArgs();
			string path;
			if ((path = GetArg(args, "voice", null)) != null)
			{
				sound.eSoundType = CommonDef.eSOUNDTYPE.VOICE;
			}
			else if ((path = GetArg(args, "bgm", null)) != null)
			{
				sound.eSoundType = CommonDef.eSOUNDTYPE.BGM;
			}
			else if ((path = GetArg(args, "se", null)) == null)
			{
				vmState.SetError("[soundPlay] no voice, se or bgm given.");
				return;
			}
			sound.pSoundPath = TextFormater.FormatPath(path);
			sound.bIsLoop = bool.Parse(GetArg(args, "loop", "false"));
			sound.bUseCsv = bool.Parse(GetArg(args, "useCsv", "false"));
			sound.fFadeTime = float.Parse(GetArg(args, "fade", "0"), CultureInfo.InvariantCulture);
			if (sound.eSoundType == CommonDef.eSOUNDTYPE.VOICE)
			{
				if (s_Backlog.Count > 0)
				{
					s_Backlog[s_Backlog.Count - 1].voicePath = sound.pSoundPath;
				}
				lastVoice = sound;
			}
			if ((prog.isSkip || isSkipping) && sound.eSoundType != CommonDef.eSOUNDTYPE.BGM)
			{
				return;
			}
			if (s_AudioPlay != null)
			{
				s_AudioPlay(sound);
			}
		}

		/// <summary>
		/// soundStop type=bgm|se|voice, fade=0
		/// </summary>
		private void CmdSoundStop(string[] args)
		{
			CommonDef.eSOUNDTYPE type = (CommonDef.eSOUNDTYPE)Enum.Parse(typeof(CommonDef.eSOUNDTYPE), TextFormater.FormatPath(GetArg(args, "type", "bgm")), true);
			float fade = float.Parse(GetArg(args, "fade", "0"), CultureInfo.InvariantCulture);
			if (s_AudioStop != null)
			{
				s_AudioStop(type, fade);
			}
		}

		/// <summary>
		/// fadeIn|fadeOut time=1, color=000000ff: fades the screen and waits for the fade.
		/// </summary>
		private void CmdFade(string[] args, Program prog, bool bFadeIn)
		{
			CharagekiFadeManager fade = CharagekiFadeManager.Instance;
			float time = float.Parse(GetArg(args, "time", "1"), CultureInfo.InvariantCulture);
			Color color;
			if (!ColorUtility.TryParseHtmlString("#" + TextFormater.FormatPath(GetArg(args, "color", "000000ff")), out color))
			{
				vmState.SetError("[fade] bad color.");
				return;
			}
			if (bFadeIn)
			{
				fade.FadeIn(time, color, () => { });
			}
			else
			{
				fade.FadeOut(time, color, () => { });
			}
			if (prog.isSkip || isSkipping)
			{
				fade.FinishFade();
				return;
			}
			fade.AddMonitor();
			WaitWhile(() => CharagekiFadeManager.Instance != null && CharagekiFadeManager.Instance.isFadeAction);
		}

		/// <summary>
		/// image target=Name, path=picture: shows a registered picture (else one from Resources) in
		/// the object, made on the first canvas when missing.
		/// </summary>
		private void CmdImage(string[] args)
		{
			string target = TextFormater.FormatPath(GetArg(args, "target", string.Empty));
			string path = TextFormater.FormatPath(GetArg(args, "path", string.Empty));
			ExternalData data = GetExternalData(path);
			Sprite sprite = (data != null && data.sprite != null) ? data.sprite : Resources.Load<Sprite>(resourceBasePath + path);
			GameObject targetObject = CommonDef.GameObjectFind(target);
			if (targetObject == null)
			{
				targetObject = CreateUIObject(CommonDef.eBASEID.FIRST, target);
			}
			Image image = targetObject.GetComponent<Image>();
			if (image == null)
			{
				image = targetObject.AddComponent<Image>();
			}
			image.sprite = sprite;
		}

		/// <summary>
		/// prefab path=prefab, name=Name, parent=Parent: puts a copy of a registered prefab (else
		/// one from Resources) on the stage, under the parent or the first canvas.
		/// </summary>
		private void CmdPrefab(string[] args)
		{
			string path = TextFormater.FormatPath(GetArg(args, "path", string.Empty));
			ExternalData data = GetExternalData(path);
			GameObject prefab = (data != null && data.prefab != null) ? data.prefab : Resources.Load<GameObject>(resourceBasePath + path);
			if (prefab == null)
			{
				vmState.SetError("[prefab] not found. '" + path + "'");
				return;
			}
			GameObject parent = CommonDef.GameObjectFind(TextFormater.FormatPath(GetArg(args, "parent", string.Empty)));
			if (parent == null)
			{
				parent = rootPrefab.transform.Find(CommonDef.GetCanvasName(CommonDef.eBASEID.FIRST)).gameObject;
			}
			GameObject obj = Instantiate(prefab, parent.transform, false);
			obj.name = TextFormater.FormatPath(GetArg(args, "name", prefab.name));
			HpDef.SetGameObjectSortingLayer(obj, CommonDef.GetSortingLayerName(CommonDef.eSORTID.BACK), true);
		}

		/* arguments ------------------------------------------------------------- */

		/// <summary>
		/// The value of key=value among the arguments (split at the first '='), else the default.
		/// </summary>
		private static string GetArg(string[] args, string key, string defaultValue)
		{
			if (args != null)
			{
				foreach (string arg in args)
				{
					int eq = arg.IndexOf('=');
					if (eq > 0 && arg.Substring(0, eq).Trim() == key)
					{
						return arg.Substring(eq + 1).Trim();
					}
				}
			}
			return defaultValue;
		}

		private static string FirstArg(string[] args)
		{
			return (args != null && args.Length > 0) ? args[0] : null;
		}

		private static string StripDebugWrap(string line)
		{
			Match m = s_DebugWrapPattern.Match(line);
			return m.Success ? m.Groups[1].Value : line;
		}
	}
}
