namespace Ixvevo
{
	/// <summary>
	/// A script command: receives the arguments of its line and the step that runs it.
	/// </summary>
	public delegate void CommandDelegate(string[] args, Program prog);
}
