/*
 * Registers "use" and "enduse" script commands with the ScriptVM at Start. "use" reads a script
 * name from the second argument and pushes a variable header for it, while "enduse" clears that
 * name and pops a header.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Ixvevo
{
    public class CommandUse : MonoBehaviour
    {
        string outerScriptName = string.Empty;  // use命令で参照しているスクリプトの名前

        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("use", (string[] args, Program prog) =>
            {
                Parse(args);
                Execute(vm, prog);
            });

            vm.AddCommand("enduse", (string[] args, Program prog) =>
            {
                ResetParam();
                // The pop happens whether or not the matching "use" pushed a header.
                vm.InternalPopVariableHeader();
            });
        }

        private void ResetParam()
        {
            outerScriptName = string.Empty;
        }

        private void Parse(string[] args)
        {
            ResetParam();
            
            // 引数なしの場合は終了
            if (args.Length <= 1)
                return;

            // In debug mode every shortest "<...>" span is removed, so "<a>main" becomes "main".
            if (CoreDebug.isDebugMode)
                outerScriptName = Regex.Replace(args[1], "<.*?>", string.Empty); // フラグは無視

            // デバッグモードではない場合
            else
            {
                outerScriptName = args[1];
            }
        }

        void Execute(ScriptVM vm, Program prog)
        {
            // With no argument the name stays empty and nothing is pushed.
            if (outerScriptName != string.Empty)
                vm.InternalPushVariableHeader(outerScriptName);
        }
    }
}
