/*
 * Registers three script commands, "punchPosition", "punchRotation" and "punchScale". They share
 * one Parse and one set of fields and differ only in which DOTween punch they start on the named
 * object. Parse resets every field first, so each command starts from the defaults and must be
 * followed straight away by its Execute method. When the program is skipping, position and
 * rotation punches are always completed. The scale punch follows the same loopCount rule as the
 * other tween commands.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Ixvevo
{

public class CommandPunch : MonoBehaviour
{

    //internal variable
    private static Dictionary<string, int> paramIndex;

    private string target = string.Empty;
    private float duration = 1;
    /// <summary>
    /// Offset applied by the chosen punch, read by each command as a position, rotation or scale
    /// change; axes left out are 0.
    /// </summary>
    private Vector3 punch = new Vector3(0, 0, 0);
    /// <summary>
    /// vibrato and elasticity are passed straight to DOTween's punch call.
    /// </summary>
    private int vibrato = 16;
    private float elasticity = 90;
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
        // Each handler runs Parse before its own Execute, because the three commands share the
        // same fields.
        vm.AddCommand("punchPosition", delegate(string[] args, Program prog)
        {
            Parse(args);
            ExecutePosition(prog);
        });
        vm.AddCommand("punchRotation", delegate(string[] args, Program prog)
        {
            Parse(args);
            ExecuteRotation(prog);
        });
        vm.AddCommand("punchScale", delegate(string[] args, Program prog)
        {
            Parse(args);
            ExecuteScale(prog);
        });
    }

    private void ResetParam()
    {
        target = string.Empty;
        duration = 1;
        punch = new Vector3(0, 0, 0);
        vibrato = 16;
        elasticity = 90;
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
            // unknown keys are ignored.
            if (tokens.Length != 2) continue;
            switch (tokens[0])
            {
                case "target":
                    target = TextFormater.HpFormatVarToString(TextFormater.FormatPath(tokens[1]));
                    break;
                case "x":
                    punch.x = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "y":
                    punch.y = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "z":
                    punch.z = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "duration":
                    duration = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "vibrato":
                    vibrato = TextFormater.HpFormatVarToInt(tokens[1]);
                    break;
                case "elasticity":
                    elasticity = TextFormater.HpFormatVarToFloat(tokens[1]);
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

    private void ExecutePosition(Program prog)
    {
        GameObject goTarget = CommonDef.GameObjectFind(target);
        if (goTarget == null) return;

        CommandTweenCommon common = CommandTweenCommon.GetInstance();
        // Punch parameters are the offset, duration, vibrato and elasticity; loops and ease are
        // set on the returned tween.
        goTarget.transform.DOPunchPosition(punch, duration, vibrato, elasticity).SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));

        // Unlike the scale command, this completes the punch on skip regardless of loopCount.
        if (prog.isSkip)
        {
            goTarget.transform.DOKill(true);
        }

        // Instead of calling TweenMonitor.AddMonitor, this branch attaches a TweenMonitor
        // component only if the object has none.
        TweenMonitor monitorMgr = goTarget.GetComponent<TweenMonitor>();
        if (monitorMgr == null)
        {
            monitorMgr = goTarget.AddComponent<TweenMonitor>();
        }
    }

    private void ExecuteRotation(Program prog)
    {
        GameObject goTarget = CommonDef.GameObjectFind(target);
        if (goTarget == null) return;

        CommandTweenCommon common = CommandTweenCommon.GetInstance();
        goTarget.transform.DOPunchRotation(punch, duration, vibrato, elasticity).SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));

        // Same handling as position: completion on skip does not depend on loopCount.
        if (prog.isSkip)
        {
            goTarget.transform.DOKill(true);
        }

        // Adds a TweenMonitor component only when one is not already present.
        TweenMonitor monitorMgr = goTarget.GetComponent<TweenMonitor>();
        if (monitorMgr == null)
        {
            monitorMgr = goTarget.AddComponent<TweenMonitor>();
        }
    }

    private void ExecuteScale(Program prog)
    {
        GameObject goTarget = CommonDef.GameObjectFind(target);
        if (goTarget == null) return;

        CommandTweenCommon common = CommandTweenCommon.GetInstance();
        goTarget.transform.DOPunchScale(punch, duration, vibrato, elasticity).SetLoops(loopCount, common.GetLoopType(loopType)).SetEase(common.GetEase(ease));

        // Scale uses the shared pattern: endless loops (-1) are left running, and finite ones are
        // completed on skip or monitored.
        if (loopCount != -1)
        {
            if (prog.isSkip)
            {
                // DOKill(true) completes the punch before killing it, so the scale returns to its
                // end state at once.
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
