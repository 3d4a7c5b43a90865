/*
 * Plays a list of textures as a flipbook on a quad. Create makes a collider-less quad and adds the
 * component, and its Awake captures the quad's scale and renderer. Init then stores the textures
 * and frame rate, assigns the sheet material, rescales the quad to the first texture's aspect
 * ratio and shows frame 0. Frames advance only when the owner calls MainUpdate after Play. Stop
 * rewinds to frame 0, and Pause freezes on the current frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OlSpriteSheet : MonoBehaviour
{
    // How to sync scale of Quad and SpriteSheet Texture
    public enum eSYNCTYPE
    {
        KEEP_X__SYNC_Y,    // Keeps scale.x sync scale.y accordingly
        KEEP_Y__SYNC_X     // Keeps scale.y sync scale.x accordingly
    }

    public eSYNCTYPE scaleSyncType = eSYNCTYPE.KEEP_X__SYNC_Y;

    public bool debugGizmo = false;

    // Internals
    private Renderer m_pRenderer = null;

    /// <summary>
    /// Frames per second; the frame index is the elapsed seconds times this value, truncated.
    /// </summary>
    int frameRate = 60;
    bool m_bAnimLoop = false;
    bool m_bAnimStart = false;
    float m_fTimeCounter = 0f;
    /// <summary>
    /// The scale captured in Awake is the base for every aspect sync, so calling Init again does
    /// not compound the rescale.
    /// </summary>
    Vector2 m_vInitScale = new Vector2();

    List<Texture2D> m_pSheetTextures = new List<Texture2D>();


    public void Awake()
    {
        // Store prefab initial scale
        m_vInitScale = new Vector2(transform.localScale.x, transform.localScale.y);

        // Awake runs during AddComponent in Create, so the renderer and base scale are already set
        // when Init is called.
        m_pRenderer = transform.GetComponent<Renderer>();
    }

    // Use this for initialization
    public void Start()
    {
    }


    public void MainUpdate()
    {
        _IterateAnimSheets();
    }

    //--------------------
    // Private Functions
    //--------------------
    private static GameObject _CreateQuad(string pQuadName, Vector3 vScale)
    {
        GameObject pQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        pQuad.name = pQuadName;
        pQuad.transform.localScale = vScale;

        // Destroy MeshCollider
        if (pQuad.GetComponent<MeshCollider>() != null)
        {
            // CreatePrimitive adds a MeshCollider to the quad, and it is removed here. Destroy
            // takes effect at the end of the frame.
            Destroy(pQuad.GetComponent<MeshCollider>());
        }

        return pQuad;
    }


    //-----------------------------------
    // For sync board scale to an image.
    //-----------------------------------
    private void _SyncWithTexture()
    {
        // With no textures, the quad keeps its current scale.
        if (m_pSheetTextures.Count <= 0)
        {
            return;
        }

        Texture2D pTex0 = m_pSheetTextures[0];
        if (pTex0 != null)
        {
            float fAspectRatio = 1f;

            Vector2 vNewScale = m_vInitScale;

            // Keep x_Scale sync y_Scale.
            if (scaleSyncType == eSYNCTYPE.KEEP_X__SYNC_Y)
            {
                // Example: a texture 256 wide and 512 tall with a base x scale of 2 gives a ratio
                // of 2 and a y scale of 4. Assigning the Vector2 to localScale sets z to 0.
                fAspectRatio = (float)pTex0.height / (float)pTex0.width;

                vNewScale.y = fAspectRatio * vNewScale.x;
            }
            // Keep y_Scale sync x_Scale.
            else if (scaleSyncType == eSYNCTYPE.KEEP_Y__SYNC_X)
            {
                fAspectRatio = (float)pTex0.width / (float)pTex0.height;

                vNewScale.x = fAspectRatio * vNewScale.y;
            }

            transform.localScale = vNewScale;
        }
    }


    //--------------------------
    // Main functions
    //--------------------------
    private void _IterateAnimSheets()
    {
        if (m_bAnimStart)
        {
            // Process Time
            m_fTimeCounter += Time.deltaTime;

            // Example: at 30 fps, 0.1 s gives index 3. With 10 textures, 0.34 s gives index 10: a
            // looping sheet restarts at frame 0 with the timer zeroed, dropping the leftover time.
            // A non-looping sheet holds frame 9 and stops.
            float floatIdx = m_fTimeCounter * frameRate;

            int idx = (int)(floatIdx);

            // Loop before the end
            if (idx >= m_pSheetTextures.Count)
            {
                if (m_bAnimLoop)
                {
                    idx = 0;
                    m_fTimeCounter = 0f;
                }
                // Stop animation by the end and retopn.
                else
                {
                    idx = m_pSheetTextures.Count - 1;

                    m_bAnimStart = false;   // STOP
                }
            }

            // Iterate frames
            _SetRendererTexture(idx);
        }
    }

    private void _SetRendererTexture(int sTexId)
    {
        if (m_pSheetTextures.Count > 0 && m_pRenderer != null)
        {
            // Renderer.material gives this renderer its own material instance, so the shared sheet
            // material is not changed; sTexId must be a valid index into the list.
            m_pRenderer.material.mainTexture = m_pSheetTextures[sTexId];
        }
    }


    //--------------------------
    // For create/set functions
    //--------------------------
    public static OlSpriteSheet Create(string pName, Vector3 vScale)
    {
        GameObject pObj = OlSpriteSheet._CreateQuad(pName, vScale);
        return pObj.AddComponent<OlSpriteSheet>();
    }

    public void Init(eSYNCTYPE eSyncType, List<Texture2D> pTextureSheet, int sFrameRate)
    {
        scaleSyncType = eSyncType;

        // The caller's list is stored by reference, so later changes to it change the frames that
        // are played.
        m_pSheetTextures = pTextureSheet;

        frameRate = sFrameRate;

        // Load Material
        if (m_pRenderer != null)
        {
            // If the material is not found, the quad keeps its default material.
            Material pMat = Resources.Load<Material>(OlDef.s_SPRITESHEET_MATERIAL_PATH);
            if (pMat != null)
            {
                m_pRenderer.sharedMaterial = pMat;
            }
        }


        _SyncWithTexture();
        _SetRendererTexture(0);
    }

    public void Play(float fTime, bool bLoop = false)
    {
        m_bAnimStart = true;
        // fTime is a start offset in seconds; 0.5 at 30 fps starts on frame 15.
        m_fTimeCounter = fTime;

        m_bAnimLoop = bLoop;
    }

    public void Stop()
    {
        m_bAnimStart = false;
        m_fTimeCounter = 0f;
        // This rewinds and shows frame 0, whereas Pause leaves the current frame on screen.
        _SetRendererTexture(0);
    }

    public void Pause()
    {
        m_bAnimStart = false;
    }
}
