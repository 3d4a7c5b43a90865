/*
 * Moves a trail effect to the pointer while the primary mouse button or touch is held. On release,
 * it stops following and destroys the object after lifeTime seconds so the trail can fade.
 */
using UnityEngine;

public class HpTrailParticle : MonoBehaviour
{
    private Transform   mbrCachedTransform  = null;
    private bool        mbrIsEndParticle    = false;     // パーティクルが消滅中か

    [SerializeField]
    private float lifeTime = 1.2f;

    public void Start()
    {
        mbrCachedTransform = this.transform;
    }

    public void Update()
    {
        ProcessFX();
    }

    // パーティクルのエフェクトを作る
    private void ProcessFX()
    {
        if(mbrIsEndParticle)
        {   // パーティクルが消えかけている
            return;
        }

        // While OmniLiveManager.I exists, the trail neither follows nor ends.
        if(null != OmniLiveManager.I)
        {            
            return;
        }

        if(Input.GetMouseButton(0))
        {            
            // Uses the CharagekiManager camera when that manager exists, otherwise the main
            // camera.
            Camera camera = Ixvevo.CharagekiManager.I == null ? HpGameSuperior.I.mainCamera : Ixvevo.CharagekiManager.I.charagekiCamera;
            mbrCachedTransform.position = HpDef.ConvertMousePositionIntoCameraSpace(camera);
        }
        else if(Input.GetMouseButtonUp(0))
        {
            // Set first so the delayed destroy is scheduled only once.
            mbrIsEndParticle = true;
            if(this != null)
            {
                UnityEngine.Object.Destroy(this.gameObject, lifeTime);
            }
        }
    }
}
