/*
 * Turns the object every frame so its forward axis points along the line from the camera to the
 * object. The up vector for that turn comes from the rotation the object had at Start. In FULL
 * mode the camera position is used as is. Otherwise the camera position is first projected onto a
 * plane whose normal is vAxisToRotate, and the turn aims along the line from that projected point.
 */
using UnityEngine;

public class OlBillboard : MonoBehaviour
{
    public enum eTYPE
    {
        FULL,
        CUSTOM_AXIS,
    }

    public eTYPE billboardType;


    public Vector3 vAxisToRotate = default(Vector3);



    /// <summary>
    /// Captured in Start; m_vUp below is world up rotated by it, so the billboard keeps the tilt it
    /// was placed with.
    /// </summary>
    Quaternion m_qInitRot = default(Quaternion);
    Vector3 m_vUp = new Vector3(0f, 1f, 0f);



    public void Start()
    {
        m_qInitRot = transform.rotation;
        // Start runs before the first Update, so both Update paths already see the rotated up
        // vector.
        m_vUp = m_qInitRot * m_vUp;
    }

    public void Update()
    {
        if (eTYPE.FULL == billboardType)
        { _Update_Full();}
        else
        { _Update_CustomAxis();}
    }


    /// <summary>
    /// Prefers the live manager's camera while its instance exists and falls back to Camera.main
    /// otherwise.
    /// </summary>
    Camera _GetCamera()
    {

        if (OmniLiveManager.I != null)
        {
            return OmniLiveManager.I.theMainCamera;
        }
        else
        {
            Camera ca=Camera.main;
            return ca;
        }
    }


    void _Update_Full()
    {
        // カメラの方を向けるだけ

        Vector3 vCamPos = _GetCamera().transform.position;
        Vector3 vToCamera = transform.position - vCamPos;
        Quaternion lookRot = Quaternion.LookRotation(vToCamera.normalized, m_vUp);

        transform.rotation = lookRot;
    }


    void _Update_CustomAxis()
    {
        // 回転軸の上に乗っかるように計算して回す

        // 回転軸ベクトルの正規化
        Vector3 vRotAxis = vAxisToRotate.normalized;

        // 回転軸と直行したベクトルを生成する
        Vector3 vOrtho = Vector3.Cross(vRotAxis, Vector3.up);
        // 回転軸がアップベクトルと平行な場合は別の軸で作り直す
        if (vOrtho == Vector3.zero)
        {
            vOrtho = Vector3.Cross(vRotAxis, Vector3.right);
        }

        vOrtho -= transform.position;


        // Ｙ軸のベクトルを地面に投影した直線を出し、
        // カメラにもっとも近い地点を割り出して、
        // なるべくカメラのZが大きくならないように回す

        Vector3 vCamPos = _GetCamera().transform.position;

        // The camera is projected onto the plane through vOrtho with normal vRotAxis, so moving
        // the camera along the axis does not change the facing.
        Vector3 vClosestPt = _ClosestPointInPlane(vCamPos, vOrtho, vRotAxis);

        Vector3 vToCamera = transform.position - vClosestPt;
        Quaternion lookRot = Quaternion.LookRotation(vToCamera.normalized, m_vUp);

        transform.rotation = lookRot;
    }


    /// <summary>
    /// Projects vPoint onto the plane given by a point and a normal, dividing by the squared normal
    /// length so the normal need not be unit length. Example: normal (0,1,0), plane point (0,0,0),
    /// vPoint (3,5,2) gives d=0, t=-5, result (3,0,2).
    /// </summary>
    Vector3 _ClosestPointInPlane(Vector3 vPoint, Vector3 vPtOnPlane, Vector3 vPlaneNormal)
    {

        float d = -(vPlaneNormal.x * vPtOnPlane.x + vPlaneNormal.y * vPtOnPlane.y + vPlaneNormal.z * vPtOnPlane.z);
        float planeNormalMag = Vector3.Dot(vPlaneNormal, vPlaneNormal);
        float t = (d - vPoint.x * vPlaneNormal.x - vPoint.y * vPlaneNormal.y - vPoint.z * vPlaneNormal.z) / planeNormalMag;

        Vector3 vResult = vPoint + t * vPlaneNormal;

        return vResult;
    }
}
