/*
 * Registers the script command "move", which parses key=value arguments into fields and starts a
 * DOTween local move on the named object. Parse resets every field first, so an omitted argument
 * takes its default, and Execute then reads those fields. With the from flag, the tween runs from
 * the given position back to the current one. Finite tweens are completed at once when skipping,
 * or otherwise passed to TweenMonitor.AddMonitor.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Ixvevo
{

public class CommandMove : MonoBehaviour
{

    //internal variable
    private static Dictionary<string, int> paramIndex;

    private string target = string.Empty;
    /// <summary>
    /// Target in the parent's local space. For example, only "x=1.5" gives (1.5, 0, 0), because y
    /// and z stay at the reset value 0 rather than the current position.
    /// </summary>
    private Vector3 position = new Vector3(0, 0, 0);
    private float duration = 1;
    /// <summary>
    /// When true, From() makes the tween start at position and move to the object's current local
    /// position.
    /// </summary>
    private bool from = false;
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
        vm.AddCommand("move", delegate(string[] args, Program prog)
        {
            Parse(args);
            Execute(prog);
        });
    }

    private void ResetParam()
    {
        target = string.Empty;
        position = new Vector3(0, 0, 0);
        duration = 1;
        from = false;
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
            // Arguments without exactly one '=' are skipped. Keys are case-sensitive, and "se" and
            // unknown keys are accepted but change nothing.
            if (tokens.Length != 2) continue;
            switch (tokens[0])
            {
                case "target":
                    target = TextFormater.HpFormatVarToString(TextFormater.FormatPath(tokens[1]));
                    break;
                case "x":
                    position.x = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "y":
                    position.y = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "z":
                    position.z = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "duration":
                    duration = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "from":
                    from = TextFormater.HpFormatVarToBool(tokens[1]);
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
        // Both branches set the same loops and ease; they differ only in the tween's direction.
        if (from)
        {
            goTarget.transform.DOLocalMove(position, duration).From().SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));
        }
        else
        {
            goTarget.transform.DOLocalMove(position, duration).SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));
        }

        // A loopCount of -1 loops forever in DOTween, so such a tween is neither completed on skip
        // nor monitored.
        if (loopCount != -1)
        {
            if (prog.isSkip)
            {
                // DOKill(true) completes the tween before killing it, so the object jumps straight
                // to its final position.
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
