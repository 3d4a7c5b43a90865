/*
 * Holds the song intro texts. On Start it walks its own hierarchy and adds HpUguiDirty to every
 * Text it finds. The static AdjustForMVMode takes an intro object, hides its difficulty stars and
 * producer name, and moves the title and description up by a fixed offset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



/// <summary>
/// 曲紹介の表示オブジェクト
/// </summary>
public class OlObjectIntro : MonoBehaviour
{
    [Header("Song Title")]
    public UnityEngine.UI.Text V_TITLE;
    [Header("Song Description")]
    public UnityEngine.UI.Text V_DESC;
    [Header("Producer Name")]
    public UnityEngine.UI.Text V_PRODUCER;

    /// <summary>
    /// Added to the world-space Y of the title and description in AdjustForMVMode.
    /// </summary>
    public const float c_fPOSOFFSET_4MVMODE_TITLE = 29.7f;

    public void Start()
    {
        _HackUnityBug_ForUIText(this.transform);
    }

    /// <summary>
    /// Depth-first walk that includes the starting transform itself and reaches Text components at
    /// any depth.
    /// </summary>
    private void _HackUnityBug_ForUIText(Transform pTrans)
    {
        // 0.0.3 UnityバグるUIオーバーライド
        if (pTrans == null)
        {
            return;
        }

        Text pText = pTrans.GetComponent<Text>();
        if (pText != null)
        {
            OlDef.GameObjectAddComponent<HpUguiDirty>(pText.gameObject);
        }

        for (int i = 0; i < pTrans.childCount; i++)
        {
            _HackUnityBug_ForUIText(pTrans.GetChild(i));
        }
    }

    public void OverrideFont_ForAllUIText(Font pFont)
    {
        OlDef.SetFontToUIText(V_TITLE, pFont);
        OlDef.SetFontToUIText(V_DESC, pFont);
        OlDef.SetFontToUIText(V_PRODUCER, pFont);
    }

    /// <summary>
    /// MVモード向けの状態にする
    /// </summary>
    public static void AdjustForMVMode(GameObject pIntroObj)
    {
        if (pIntroObj != null)
        {
            //
            // スターのオンオフ
            //
            OlSyncDifficulty pStarObj = pIntroObj.GetComponent<OlSyncDifficulty>();
            if (pStarObj != null)
            {
                // Disabling the component first stops its Process from reactivating a difficulty
                // object afterwards.
                pStarObj.enabled = false;

                for (int i = 0; i < pStarObj.elements.Count; i++)
                {
                    pStarObj.elements[i].objectDifficulty.SetActive(false);
                }
            }

            //
            // PRODUCER以下をズラす（3行分）
            //
            OlObjectIntro pIntro = pIntroObj.GetComponent<OlObjectIntro>();
            if (pIntro != null)
            {
                if (pIntro.V_PRODUCER != null)
                {
                    pIntro.V_PRODUCER.gameObject.SetActive(false);
                }

                
                Vector3 vPos = new Vector3();
                
                if (pIntro.V_TITLE != null)
                {
                    vPos = pIntro.V_TITLE.transform.position;
                    // The offset is added to the world position, for example a Y of 100 becomes
                    // 129.7.
                    vPos.y += c_fPOSOFFSET_4MVMODE_TITLE;
                    pIntro.V_TITLE.transform.position = vPos;
                }

                if (pIntro.V_DESC != null)
                {
                    vPos = pIntro.V_DESC.transform.position;
                    vPos.y += c_fPOSOFFSET_4MVMODE_TITLE;
                    pIntro.V_DESC.transform.position = vPos;
                }
            }
        }
    }
}
