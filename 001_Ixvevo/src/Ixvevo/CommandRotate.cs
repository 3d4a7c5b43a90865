/*
 * Registers the script command "rotate", which parses key=value arguments into fields and starts a
 * DOTween local rotation on the named object. Parse resets every field first, so each call starts
 * from the defaults, and Execute reads those fields right after. With the from flag, the tween
 * runs from the given angles back to the current ones. Finite tweens are completed at once when
 * skipping, or otherwise passed to TweenMonitor.AddMonitor.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Ixvevo
{

public class CommandRotate : MonoBehaviour
{

    //internal variable
    private static Dictionary<string, int> paramIndex;

    private string target = string.Empty;
    /// <summary>
    /// Holds local Euler angles in degrees, not a position. Axes left out are 0, so only "z=90"
    /// targets (0, 0, 90).
    /// </summary>
    private Vector3 position = new Vector3(0, 0, 0);
    private float duration = 1;
    /// <summary>
    /// When true, From() starts the tween at these angles and rotates back to the current local
    /// rotation.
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
        vm.AddCommand("rotate", delegate(string[] args, Program prog)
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
            // unknown keys change nothing.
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
        if (from)
        {
            // FastBeyond360 lets angles past 360 turn fully, so z=720 spins twice instead of
            // taking the shortest path.
            goTarget.transform.DOLocalRotate(position, duration, RotateMode.FastBeyond360).From().SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));
        }
        else
        {
            goTarget.transform.DOLocalRotate(position, duration, RotateMode.FastBeyond360).SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));
        }

        // A loopCount of -1 loops forever in DOTween, so such a tween is neither completed on skip
        // nor monitored.
        if (loopCount != -1)
        {
            if (prog.isSkip)
            {
                // DOKill(true) completes the rotation before killing it, so the object snaps to
                // its final angles.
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
