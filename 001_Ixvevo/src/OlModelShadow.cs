/*
 * Places a flat quad under each foot bone that is found and moves it on every Update. Init does
 * nothing unless OmniLiveManager.I exists; it looks up the left and right foot bones by name,
 * creates one quad for each with the manager's shadow material, and positions them once. In
 * CONST_FLOOR mode the quads sit at floorY with small stacked offsets, and in FOLLOW_BONE mode
 * they take the bone's full position. OlModelController switches between the modes when
 * performances start and stop.
 */
using System.Collections.Generic;
using UnityEngine;


public class OlModelShadow : MonoBehaviour
{
    public enum eYPOS_MODE
    {
        CONST_FLOOR,
        FOLLOW_BONE,
    };

    public eYPOS_MODE posMode = eYPOS_MODE.CONST_FLOOR;
    public float floorY = 0;
    public float quadScale = 10f;

    /// <summary>
    /// Parallel to m_pFootBones: quad i tracks bone i, so both lists must keep the same count.
    /// </summary>
    private List<GameObject> m_pShadowQuad = new List<GameObject>();
    private List<GameObject> m_pFootBones = new List<GameObject>();
     

    public void Start()
    {

    }


	public void Update()
    {
        _UpdateShadowQuads();
    }

    private GameObject _CreateShadowQuad(Material pMat)
    {
        GameObject pQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        pQuad.name = "ShadowX";
        // A Unity quad lies in the XY plane, so rotating it 90 degrees about X lays it flat on the
        // ground.
        pQuad.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
        pQuad.transform.localScale = new Vector3(quadScale, quadScale, quadScale);

        // コライダーはダサい、消す
        if (pQuad.GetComponent<MeshCollider>() != null)
        {
            // CreatePrimitive adds a MeshCollider, which is removed so the shadow does not collide
            // with anything.
            Destroy(pQuad.GetComponent<MeshCollider>());
        }

        pQuad.GetComponent<Renderer>().sharedMaterial = pMat;
        return pQuad;
    }

    private void _UpdateShadowQuads()
    {
        float fYPos = floorY;
        for (int i = 0; i < m_pFootBones.Count; i++)
        {
            Vector3 vPos = m_pFootBones[i].transform.position;
            if (posMode == eYPOS_MODE.CONST_FLOOR)
            {
                // For example, with floorY at 0 the first quad sits at 0 and the second at 0.01,
                // so overlapping quads are not coplanar.
                vPos.y = fYPos;

                // 次のためにオフセット
                fYPos += 0.01f;
            }

            m_pShadowQuad[i].transform.position = vPos;
        }
    }

    public void Init(GameObject pCharaPrefab, string pFootBoneNameLeft, string pFootBoneNameRight, float fFloorY, float fQuadScale)
    {
        if (OmniLiveManager.I != null)
        {
            floorY = fFloorY;
            quadScale = fQuadScale;
            posMode = eYPOS_MODE.CONST_FLOOR;

            m_pFootBones.Clear();
            
            GameObject pBone = null;
            pBone = OlDef.GameObjectFind(pCharaPrefab, pFootBoneNameLeft);
            if (pBone!=null)
            {
                m_pFootBones.Add(pBone);
            }

            pBone = OlDef.GameObjectFind(pCharaPrefab, pFootBoneNameRight);
            if (pBone != null)
            {
                m_pFootBones.Add(pBone);
            }

            // 影板を作成
            GameObject pCharaRoot = OmniLiveManager.GetRootObject(OmniLiveManager.eROOTOBJ.CHARA);
            for (int i = 0; i < m_pFootBones.Count; i++)
            {
                GameObject pQuad = _CreateShadowQuad(OmniLiveManager.I.matShadow);
                // The quads are parented to the shared chara root rather than the model, which is
                // why their positions are rewritten every frame.
                pQuad.transform.SetParent(pCharaRoot.transform, false);

                m_pShadowQuad.Add(pQuad);
            }


            // 初期位置計算
            _UpdateShadowQuads();
        }
    }

    /// <summary>
    /// 影の表示・非表示を切り替える
    /// </summary>
    public void SetVisibility(bool bON)
    {
        for (int i = 0; i < m_pShadowQuad.Count; i++)
        {
            m_pShadowQuad[i].SetActive(bON);
        }
    }

    /// <summary>
    /// YPOSの計算モードを変更する
    /// </summary>
    public void SetYPosMode(eYPOS_MODE eMode, bool bUpdateImmediately = false)
    {
        posMode = eMode;
        if (bUpdateImmediately)
        {
            // Updating at once avoids one frame with the shadows at the old height.
            _UpdateShadowQuads();
        }
    }
}
