/*
 * Registers the script command "jump", which parses key=value arguments into fields and starts a
 * DOTween local jump on the named object. Parse resets every field first, so each call starts from
 * the defaults, and Execute reads those fields right after. The two must therefore run in that
 * order inside one handler call. Finite tweens are either completed at once when the program is
 * skipping or handed to TweenMonitor.AddMonitor.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Ixvevo
{

public class CommandJump : MonoBehaviour
{

    //internal variable
    private static Dictionary<string, int> paramIndex;

    private string target = string.Empty;
    /// <summary>
    /// Destination in the parent's local space, because DOLocalJump is used. Axes left out stay 0
    /// rather than keeping the current position.
    /// </summary>
    private Vector3 endPosition = new Vector3(0, 0, 0);
    private float duration = 1;
    private float power = 1;
    private int numberJumps = 0;
    /// <summary>
    /// CommandTweenCommon converts loopCount, loopType and ease to DOTween settings; -1 loops
    /// without end.
    /// </summary>
    private int loopCount = 0;
    private string loopType = "Restart";
    private string ease = "OutElastic";

    // Use this for initialization
    void Start()
    {
        Register(ScriptVM.GetInstance());
    }

    public void Register(ScriptVM vm)
    {
        vm.AddCommand("jump", delegate(string[] args, Program prog)
        {
            Parse(args);
            Execute(prog);
        });
    }

    private void ResetParam()
    {
        target = string.Empty;
        endPosition = new Vector3(0, 0, 0);
        duration = 1;
        power = 1;
        numberJumps = 0;
        loopCount = 0;
        loopType = "Restart";
        ease = "OutElastic";
    }

    private void Parse(string[] args)
    {
        ResetParam();
        for (int i = 0;i < args.Length;i++)
        {
            string[] tokens = args[i].Split(new char[] {'='});
            // Arguments without exactly one '=' are ignored. Keys are case-sensitive, and "se" and
            // unknown keys are accepted but do nothing.
            if (tokens.Length != 2) continue;
            switch (tokens[0])
            {
                case "target":
                    target = TextFormater.HpFormatVarToString(TextFormater.FormatPath(tokens[1]));
                    break;
                case "x":
                    endPosition.x = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "y":
                    endPosition.y = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "z":
                    endPosition.z = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "duration":
                    duration = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "power":
                    power = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "numberJumps":
                    numberJumps = TextFormater.HpFormatVarToInt(tokens[1]);
                    break;
                case "loopCount":
                    loopCount = TextFormater.HpFormatVarToInt(tokens[1]);
                    break;
                case "loopType":
                    loopType = TextFormater.HpFormatVarToString(tokens[1]);
                    break;
                case "easeType":
                    ease = TextFormater.HpFormatVarToString(tokens[1]);
                    break;
                case "se":
                    break;
                default:
                    break;
            }
        }
    }

    private void Execute(Program prog)
    {
        GameObject goTarget = CommonDef.GameObjectFind(target);
        if (goTarget == null) return;

        CommandTweenCommon common = CommandTweenCommon.GetInstance();
        // Parameters map as endPosition, jump height (power), jump count and duration; loops and
        // ease are set on the tween that this call returns.
        goTarget.transform.DOLocalJump(endPosition, power, numberJumps, duration).SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));

        // A loopCount of -1 makes DOTween loop forever, so such a tween is neither completed on
        // skip nor monitored; it keeps running.
        if (loopCount != -1)
        {
            if (prog.isSkip)
            {
                // DOKill(true) completes the tween before killing it, so the object lands on its
                // end position immediately.
                goTarget.transform.DOKill(true);
            }
            else
            {
                TweenMonitor.AddMonitor(goTarget);
            }
        }
    }
}

}
