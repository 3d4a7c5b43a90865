/*
 * Registers the script command "color" on the ScriptVM singleton at Start. Each call finds the
 * target object, attaches a ColorController if needed and passes it the full argument list to run
 * the fade. When the program is skipping, the fade ends at once on its final color; otherwise the
 * object goes to TweenMonitor.AddMonitor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixvevo
{

public class CommandColor : MonoBehaviour
{

    //internal variable
    private static Dictionary<string, int> paramIndex;

    private string target = string.Empty;
    
    // Use this for initialization
    void Start()
    {
        Register(ScriptVM.GetInstance());
    }

    public void Register(ScriptVM vm)
    {
        vm.AddCommand("color", delegate(string[] args, Program prog)
        {
            // Only target is read here; ColorController parses the same arguments again for
            // duration and color.
            Parse(args);
            Execute(args, prog);
        });

    }

    private void ResetParam()
    {
        target = string.Empty;
    }

    private void Parse(string[] args)
    {
        ResetParam();
        for (int i = 0;i < args.Length;i++)
        {
            string[] tokens = args[i].Split(new char[] {'='});
            if (tokens.Length != 2) continue;
            switch (tokens[0])
            {
                case "target":
                    target = TextFormater.HpFormatVarToString(TextFormater.FormatPath(tokens[1]));
                    break;
                case "se":
                    break;
                default:
                    break;
            }
        }
    }

    private void Execute(string[] args, Program prog)
    {
        GameObject goTarget = CommonDef.GameObjectFind(target);
        if (goTarget == null) return;

        ColorController tweenColor = goTarget.GetComponent<ColorController>();
        if (tweenColor == null)
        {
            // There is one ColorController per object, so a new command restarts any fade already
            // running on it.
            tweenColor = goTarget.AddComponent<ColorController>();
        }
        tweenColor.ParseExecute(args, prog.isSkip);

        if (prog.isSkip)
        {
            // ParseExecute has already started the fade; this cancels it and applies the target
            // color in the same frame.
            tweenColor.EndTween(true);
        }
        else
        {
            TweenMonitor.AddMonitor(goTarget);
        }
    }
}

}
