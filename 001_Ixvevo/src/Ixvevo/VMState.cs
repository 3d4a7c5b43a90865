using System.Collections.Generic;

namespace Ixvevo
{
	/// <summary>
	/// The running state of one script: the program counter over the parsed steps, the gosub
	/// return stack, the pause flag, the end and the first error. Symbols and commands come from
	/// the Environment, labels and steps from the ProgramData.
	/// </summary>
	public class VMState
	{
		private Environment environment;
		private ProgramData programData;
		private int programCounter = 0;
		private int nextCounter = 0;
		private Stack<int> returnStack = new Stack<int>();

		public bool Pause { get; set; }

		public bool IsEnd { get; private set; }

		/// <summary>
		/// The first error reported while running, null while there is none.
		/// </summary>
		public string ErrorMessage { get; private set; }

		public VMState(Environment pEnvironment, ProgramData pProgramData)
		{
			environment = pEnvironment;
			programData = pProgramData;
		}

		public int GetCurrentProgramId()
		{
			return programCounter;
		}

		public CommandDelegate GetCommand(string commandName)
		{
			return environment.GetCommand(commandName);
		}

		public VarClass GetSymbolClass(string symbolName)
		{
			return environment.GetVarClass(symbolName);
		}

		/// <summary>
		/// Keeps the first error only; the manager stops the script and reports it.
		/// </summary>
		public void SetError(string message)
		{
			if (ErrorMessage == null)
			{
				ErrorMessage = string.IsNullOrEmpty(message) ? "unknown error" : message;
			}
		}

		/// <summary>
		/// Runs the step at the program counter and moves on (to the next step, or where a jump
		/// sent it). False when nothing ran: the script has ended or has an error.
		/// </summary>
		public bool Step(bool bIsSkip)
		{
			if (IsEnd || ErrorMessage != null)
			{
				return false;
			}
			if (programCounter < 0 || programCounter >= programData.ProgramList.Count)
			{
				IsEnd = true;
				return false;
			}
			nextCounter = programCounter + 1;
			programData.ProgramList[programCounter].InvokeProgram(this, bIsSkip);
			if (!IsEnd)
			{
				programCounter = nextCounter;
			}
			return true;
		}

		/// <summary>
		/// Skips the given number of steps after the current one.
		/// </summary>
		public void RelativeJump(int relation)
		{
			nextCounter = programCounter + 1 + relation;
		}

		/// <summary>
		/// Continues at a label. With bUseHeader the label is first looked up inside the scope of
		/// the included script that runs now ("header::label"), then as written. Returns the label
		/// that was used; an unknown label is an error.
		/// </summary>
		public string Goto(string labelName, bool bUseHeader)
		{
			labelName = (labelName ?? string.Empty).Trim();
			string labelWithHead = labelName;
			if (bUseHeader)
			{
				labelWithHead = TextFormater.CombineLabelHeader(programData.GetHeaderNameFromProgramId(programCounter), labelName);
			}
			int index;
			if (!programData.Labels.TryGetValue(labelWithHead, out index))
			{
				labelWithHead = labelName;
				if (!programData.Labels.TryGetValue(labelWithHead, out index))
				{
					SetError("LABEL not found. '" + labelName + "'");
					return labelWithHead;
				}
			}
			nextCounter = index;
			return labelWithHead;
		}

		public string Gosub(string labelName)
		{
			returnStack.Push(programCounter + 1);
			return Goto(labelName, true);
		}

		public void Return()
		{
			if (returnStack.Count == 0)
			{
				SetError("RETURN without GOSUB");
				return;
			}
			nextCounter = returnStack.Pop();
		}

		public void Exit()
		{
			IsEnd = true;
		}

		/// <summary>
		/// Puts the program counter on a label (plus an offset) before the script starts; false
		/// when the label does not exist.
		/// </summary>
		public bool StartAt(string labelName, int offset)
		{
			int index;
			if (string.IsNullOrEmpty(labelName) || !programData.Labels.TryGetValue(labelName, out index))
			{
				return false;
			}
			programCounter = index + offset;
			return true;
		}
	}
}
