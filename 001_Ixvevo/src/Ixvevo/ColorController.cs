/*
 * Fades the color of a found object's Image, Text or Camera background from its current value to a
 * hex RGBA target over a set time. ParseExecute resets the fields, reads key=value arguments,
 * turns the hex string into the target color, reads the start color from the object and raises the
 * lerp flag. Update then advances a shared timer each frame and writes the interpolated color back
 * through OnUpdate. It clears the flag once the timer reaches the duration. EndTween stops the
 * fade early and can snap the object to the target color.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Ixvevo
{

public class ColorController : MonoBehaviour
{
    //internal variable
    private static Dictionary<string, int> paramIndex;

    /// <summary>
    /// Path of the object to recolor. OnUpdate looks it up again by name every frame, so if that
    /// lookup fails mid-fade the frame writes nothing while the timer keeps running.
    /// </summary>
    private string target = string.Empty;
    private float duration = 1;
    /// <summary>
    /// Eight hex digits read as RR GG BB AA. The default gives 1 on every channel, so leaving out
    /// color fades to opaque white.
    /// </summary>
    private string color = "ffffffff";

    /// <summary>
    /// Seconds elapsed in the current fade; LerpColor clamps it to duration.
    /// </summary>
    private float fTimer = 0;
    private bool bBeginLerp = false;

    /// <summary>
    /// Start channels: SetColorFrom fills them from the object, then each frame overwrites them
    /// with the interpolated color that OnUpdate writes out.
    /// </summary>
    private float rFrom = 1;
    private float gFrom = 1;
    private float bFrom = 1;
    private float aFrom = 1;

    private float rTo = 1;
    private float gTo = 1;
    private float bTo = 1;
    private float aTo = 1;

    /// <summary>
    /// Fixed start color, captured once per command. Interpolation always runs from here, not from
    /// the per-frame rFrom values.
    /// </summary>
    private Color colFrom = Color.black;
    private Color colTo = Color.black;

    public void ParseExecute(string[] args, bool bIsSkip)
    {
        // Order matters: Parse resets state and fills color, which ParseRGBA needs, and Execute
        // needs target.
        Parse(args);
        ParseRGBA();
        Execute(bIsSkip);
    }

    private void ResetParam()
    {
        target = string.Empty;
        duration = 1;
        color = "ffffffff";
        rFrom = 1;
        gFrom = 1;
        bFrom = 1;
        aFrom = 1;
        rTo = 1;
        gTo = 1;
        bTo = 1;
        aTo = 1;
        fTimer = 0;
        bBeginLerp = false;
        colFrom =  Color.black;
        colTo =  Color.black;
    }

    private void Parse(string[] args)
    {
        // Resetting first means an argument left out falls back to its default instead of keeping
        // the previous command's value.
        ResetParam();
        for (int i = 0;i < args.Length;i++)
        {
            // An argument with no '=' or with more than one, such as "a=b=c", gives a token count
            // other than two and is skipped.
            string[] tokens = args[i].Split(new char[] {'='});
            if (tokens.Length != 2) continue;
            switch (tokens[0])
            {
                case "target":
                    target = TextFormater.HpFormatVarToString(TextFormater.FormatPath(tokens[1]));
                    break;
                case "duration":
                    duration = TextFormater.HpFormatVarToFloat(tokens[1]);
                    break;
                case "color":
                    color = TextFormater.HpFormatVarToString(tokens[1]);
                    break;
                default:
                    break;
            }
        }
    }

    private void ParseRGBA()
    {
        // Each pair of hex digits becomes 0 to 255 and is scaled to 0..1; for example "80" is 128,
        // which gives about 0.502. A string shorter than eight characters makes Substring throw,
        // and non-hex digits make Convert throw.
        int v = System.Convert.ToInt32(color.Substring(0, 2), 16);
        rTo = Mathf.Clamp01(v / 255.0f);

        v = System.Convert.ToInt32(color.Substring(2, 2), 16);
        gTo = Mathf.Clamp01(v / 255.0f);

        v = System.Convert.ToInt32(color.Substring(4, 2), 16);
        bTo = Mathf.Clamp01(v / 255.0f);

        v = System.Convert.ToInt32(color.Substring(6, 2), 16);
        aTo = Mathf.Clamp01(v / 255.0f);

        colTo = new Color(rTo, gTo, bTo, aTo);
    }

    private void Execute(bool bIsSkip)
    {
        GameObject goTarget = CommonDef.GameObjectFind(target);
        // With no matching object the flag is never raised, so Update does nothing.
        if (goTarget == null) return;

        SetColorFrom(goTarget);
        bBeginLerp = true;
    }

    private void Update()
    {
        if (bBeginLerp)
        {
            // LerpColor also advances fTimer, so this must run exactly once per frame for the fade
            // to last duration seconds.
            Color col = LerpColor(colFrom, colTo, duration);
            rFrom = col.r;
            gFrom = col.g;
            bFrom = col.b;
            aFrom = col.a;
            OnUpdate();
            //如果完成渐变则关闭标记
            if (fTimer >= duration)
            {
                fTimer = 0;
                bBeginLerp = false;
            }
        }
    }

    private void SetColorFrom(GameObject targetObject)
    {
        // Only the first match in the order Image, Text, Camera is used, the same order OnUpdate
        // uses. If none is present, the start stays at 1 on every channel.
        Text text = targetObject.GetComponent<Text>();
        Camera camera = targetObject.GetComponent<Camera>();
        Image image = targetObject.GetComponent<Image>();
        if (image != null)
        {
            rFrom = image.color.r;
            gFrom = image.color.g;
            bFrom = image.color.b;
            aFrom = image.color.a;
        }
        else if (text != null)
        {
            rFrom = text.color.r;
            gFrom = text.color.g;
            bFrom = text.color.b;
            aFrom = text.color.a;
        }
        else if (camera != null)
        {
            rFrom = camera.backgroundColor.r;
            gFrom = camera.backgroundColor.g;
            bFrom = camera.backgroundColor.b;
            aFrom = camera.backgroundColor.a;
        }
        colFrom = new Color(rFrom, gFrom, bFrom, aFrom);
    }

    private void OnUpdate()
    {
        GameObject targetObject = CommonDef.GameObjectFind(target);
        if (targetObject == null) return;

        Text text = targetObject.GetComponent<Text>();
        Camera camera = targetObject.GetComponent<Camera>();
        Image image = targetObject.GetComponent<Image>();
        if (image != null)
        {
            // Color is a struct, so the value is copied, changed and assigned back to reach the
            // component.
            Color col = image.color;
            col.r = rFrom;
            col.g = gFrom;
            col.b = bFrom;
            col.a = aFrom;
            image.color = col;
        }
        else if (text != null)
        {
            Color col = text.color;
            col.r = rFrom;
            col.g = gFrom;
            col.b = bFrom;
            col.a = aFrom;
            text.color = col;
        }
        else if (camera != null)
        {
            Color col = camera.backgroundColor;
            col.r = rFrom;
            col.g = gFrom;
            col.b = bFrom;
            col.a = aFrom;
            camera.backgroundColor = col;
        }
    }

    /// <summary>
    /// Returns the target color parsed from the last command, not the color read from the object.
    /// </summary>
    public Color GetOriginalColor()
    {
        return new Color(rTo, gTo, bTo, aTo);
    }

    //Color转换到Vec4, Vec4是组合好的颜色, 不是矢量
    private Vector4 Color2Vec(Color col)
    {
        return new Vector4(col.r, col.g, col.b, col.a);
    }

    private Color Vec2Color(Vector4 vec)
    {
        return new Color(vec.x, vec.y, vec.z, vec.w);
    }

    private Color LerpColor(Color colSrc, Color colDst, float fDuration)
    {
        Color colRet = colSrc;

        //计时器
        fTimer += Time.deltaTime;
        // Clamping keeps tParam at most 1, so the last frame lands exactly on the target.
        fTimer = Mathf.Min(fTimer, fDuration);

        //进度百分比
        float tParam = (fDuration <= 0) ? 1 : fTimer / fDuration;

        //线性插值
        Vector4 vecSrc = Color2Vec(colSrc);
        Vector4 vecDst = Color2Vec(colDst);
        // Example: with duration 2 and red going from 0 to 1, after 0.5 s fTimer is 0.5 and tParam
        // is 0.25, so red is 0.25. A duration of zero or less gives tParam 1, so the fade reaches
        // the target in one frame and Update stops it because fTimer >= duration.
        Vector4 vecDelta = vecDst - vecSrc;
        Vector4 vLerp = vecSrc + vecDelta * tParam;

        //Vec4转换到Color
        colRet = Vec2Color(vLerp);

        return colRet;
    }

    /// <summary>
    /// Stops the fade. With bSetToLastFrame, the target color is copied into the start channels and
    /// applied once, so the object ends on its final color.
    /// </summary>
    public void EndTween(bool bSetToLastFrame = false)
    {
        fTimer = 0; bBeginLerp = false;
        if (bSetToLastFrame)
        {
            rFrom = colTo.r; gFrom = colTo.g; bFrom = colTo.b; aFrom = colTo.a;
            OnUpdate();
        }
    }
}

}
