/*
 * Base class for stage controllers. Init collects every Renderer under the stage prefab and adds
 * an OlAnimationLive to each object that has an Animation, so later calls can work on them as a
 * group. Subclasses override Init, MainUpdate and ErrorCheckShader and read the shared renderer
 * list and value animator. Init must run before any other call, because each loop here walks lists
 * that only Init fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlStageControllerBase : MonoBehaviour
{
    // ================================================================
    // const variables and enums.
    // ================================================================
    // none.





    // ================================================================
    // static variables.
    // ================================================================
    // none.





    // ================================================================
    // instance variables.
    // ================================================================
    protected OlDef.eSTAGETYPE m_eType;

    /// <summary>
    /// Replaced with a new list on every Init, one entry per Animation found under the prefab.
    /// </summary>
    protected List<OlAnimation> m_pAnimations = new List<OlAnimation>();

    /// <summary>
    /// Filled by Init; every material pass in this class and its subclasses loops over it.
    /// </summary>
    protected List<Renderer> m_pRendererList = new List<Renderer>();

    protected OlValueAnimator m_pValAnim = new OlValueAnimator();
    // 汎用の数値アニメータ
    // 使い方はサブクラスに持たせた変数と値を更新して参照するだけ。














    // ================================================================
    // public common functions.
    // ================================================================
    public virtual void OnDestroy()
    {
        // Sets the colour parameter back to white on the shared materials on teardown.
        _ResetGlobalColor();
    }

    public virtual void MainUpdate()
    {

    }







    // ================================================================
    // public variables.
    // ================================================================
    // none.





    // ================================================================
    // private variables.
    // ================================================================
    // none.








    // ================================================================
    // hook or override functions.
    // ================================================================
    // none.





    // ================================================================
    // private functions.
    // ================================================================
    void _ListUpRendererInsideParent(GameObject pParent)
    {
        // Replaces the list rather than adding to it, so calling Init again drops the earlier
        // renderers.
        m_pRendererList = OlDef.ListUpRendererInsideGameObject(pParent);
    }


    /// <summary>
    /// Works on sharedMaterials, so the white reset reaches every renderer that uses the same
    /// material.
    /// </summary>
    void _ResetGlobalColor()
    {
        for (int lp = 0; lp < m_pRendererList.Count; ++lp)
        {
            Material[] pMats = m_pRendererList[lp].sharedMaterials;
            for (int lp2 = 0;lp2 < pMats.Length;++lp2)
            {
                if (OlDef.CheckNullMaterial(m_pRendererList[lp], pMats[lp2])) { continue; }


                pMats[lp2].SetColor(OlDef.s_SHADERPARAM_COLOR, Color.white);
            }
        }
    }


    /// <summary>
    /// Default check for stage controllers: each material's shader name must contain one of the two
    /// stage shader names.
    /// </summary>
    public virtual void ErrorCheckShader()
    {
        _ErrorCheckShader(new string[] { OlDef.s_SHADERTYPE_STAGE_BASE, OlDef.s_SHADERTYPE_STAGE_LIGHT});
    }

    /// <summary>
    /// Does nothing while debugging is off. A material passes if its shader name contains any
    /// listed name as a substring, and the check stops at the first material that fails.
    /// </summary>
    protected void _ErrorCheckShader(string[] pShaderNames)
    {
        if (OlDebug.s_IsDebug == OlDebug.eDEBUGTYPE.OFF) return;


        for (int lp = 0; lp < m_pRendererList.Count; ++lp)
        {
            Material[] pMats = m_pRendererList[lp].sharedMaterials;
            for (int lp2 = 0; lp2 < pMats.Length; ++lp2)
            {
                if (OlDef.CheckNullMaterial(m_pRendererList[lp], pMats[lp2])) { continue; }



                bool bMatch = false;
                for (int lp3 = 0; lp3 < pShaderNames.Length; ++lp3)
                {
                    if (pMats[lp2].shader.name.Contains(pShaderNames[lp3]))
                    {
                        bMatch = true;
                        break;
                    }
                }



                if (!bMatch)
                {
                    string pRendererName = m_pRendererList[lp].name;
                    string pShaderName =pMats[lp2].name;
                    string pExpectedName = string.Empty;
                    for (int lp3 = 0; lp3 < pShaderNames.Length; ++lp3)
                    {
                        pExpectedName = pExpectedName + "   - " + pShaderNames[lp3] + "\n";
                    }




                    return;
                }
            }
        }
    }




    /// <summary>
    /// The extra arguments are ignored here; subclasses read them after calling this.
    /// </summary>
    public virtual void Init(GameObject pStagePrefab, params object[] pArgs)
    {
        _ListUpRendererInsideParent(pStagePrefab);

        // HoverLine対策でアニメーションを生成
        List<Animation> pAnimList = new List<Animation>();
        // Collects Animation components from the prefab's transform and its children.
        OlDef.FindComponentRecursive<Animation>(pStagePrefab.transform,ref pAnimList);

        m_pAnimations = new List<OlAnimation>();
        for (int lp = 0; lp < pAnimList.Count; ++lp)
        {
            // Adds a new OlAnimationLive to each object, so calling Init twice on the same prefab
            // adds a second one per object.
            m_pAnimations.Add( (OlAnimation)pAnimList[lp].gameObject.AddComponent<OlAnimationLive>());
        }
        pAnimList.Clear();
    }


    /// <summary>
    /// Registers the clip under its own name and makes it the default clip of every collected
    /// Animation.
    /// </summary>
    public void SetAnimClip(AnimationClip pClip)
    {
        for (int lp = 0;lp < m_pAnimations.Count;++lp)
        {
            m_pAnimations[lp].GetAnimationComponent().AddClip(pClip, pClip.name);
            m_pAnimations[lp].GetAnimationComponent().clip = pClip;
        }
    }

    /// <summary>
    /// Starts every collected animation at the same time offset, so they play in step.
    /// </summary>
    public void PlayAnim(float fStartTime = 0f)
    {
        for (int lp = 0; lp < m_pAnimations.Count; ++lp)
        {
            m_pAnimations[lp].Play(fStartTime);
        }
    }
}
