/*
 * Simulates one swinging bone of a cloth chain using Verlet integration on its tip point, then
 * rotates the transform toward that tip. OlClothManager calls Init once. Each frame it calls
 * MainUpdate to advance the tip, and then ProcessRotation after collisions have adjusted the tip
 * through SetBoneEndTip. The tip is either a child transform or a fixed local offset. Bone length
 * is measured once in Init and enforced after each step. Stiffness and gravity directions follow
 * the rotation of the nearest ancestor that is not an enabled cloth bone, measured relative to its
 * rotation at Init.
 */
using UnityEngine;

public class OlClothBone : MonoBehaviour 
{
    /// <summary>
    /// Shared by all bones and normalized before use, so only its direction matters;
    /// gravityStrength sets the magnitude.
    /// </summary>
    public static Vector3 s_vGRAVITY = new Vector3( 0.0f, -1.0f, 0.0f );

    // External : Editor
    [Tooltip("Type of Bone Tip\t")]
    public eTIPTYPE eTipType = eTIPTYPE.CHILD_BONE;

    [Tooltip("Transform : Child Bone,\tfor Type:CHILD_BONE")]
    public Transform tipChild = null;

    // Controlled Members
    private OlClothManager m_pThisManager;

    /// <summary>
    /// Rest direction of the tip in the bone's local space, used as the starting direction in
    /// ProcessRotation.
    /// </summary>
    private Vector3 m_vZeroRotDir = Vector3.down;       // LOCAL
    /// <summary>
    /// Initial world yaw in degrees, added to the parent root's yaw change when twisting the bone.
    /// </summary>
    private float m_fZeroRotFacing = 0.0f;

    private float m_fBoneLength = 0.0f;

    public eGRAVITYTYPE gravityType;

    public Transform gravityReference;

    [Tooltip("Bone Tip LOCAL Direction (NOT normalized),  for Type:CUSTOM_VECTOR")]
    public Vector3 tipDirection = new Vector3();

    [Tooltip("Bone Radius, also used as Sphere Collision Radius")]
    public float boneRadius = 0.3f;
    [Tooltip("Cloth Stiffness rate")]
    public float stiffnessForce = 0.01f;
    [Tooltip("Cloth liteness : Lower value = heavier")]
    public float liteness = 0.4f;
    /// <summary>
    /// Holds the world-space tip direction captured in Init; the parent root's rotation change is
    /// applied to it to give the stiffness direction.
    /// </summary>
    private Vector3 m_vLocalGravInitDir = Vector3.down;

    private Vector3 m_vBoneEndTip = new Vector3();
    /// <summary>
    /// Tip position from the previous step; its difference from the current tip is the implied
    /// velocity.
    /// </summary>
    private Vector3 m_vBoneEndTipPrev = new Vector3();
    private Vector3 m_vValidGravity = new Vector3();
    private Vector3 m_vStiffnessDir = Vector3.down;

    [Tooltip("CollisionSphere Position(Range:0~1, 0:Start, 0.5:Middle, 1.0:End)")]
    public float collSphereRate = 1.0f;

    public float gravityStrength = 0.2f;

    private Transform m_pParentRoot = null;
    private Vector3 m_vParentInitEuler = Vector3.zero;
    private Quaternion m_qParentInitRot = Quaternion.identity;

    public enum eTIPTYPE
    {
        CHILD_BONE = 0,         // 자식 Bone
        CUSTOM_VECTOR,          // 사용자 정의 백터 ( 로컬좌표 )
    }

    public enum eGRAVITYTYPE
    {
        DOWNWARDS = 0,          // 무조건 중력방향
        LOCAL,                  // 초기 로컬 방향 기준
        BY_REFERENCE,           // 참고 Transform의 위치를 기준으로 
    };

    // Initializing.
    public void Init( OlClothManager pTheManager )
    {
        m_pThisManager = pTheManager;

        Vector3 vBoneTipWorld = _GetBoneTipWorldPos();

        Vector3 v = vBoneTipWorld - transform.position;
        m_fBoneLength = v.magnitude;

        m_vBoneEndTip = vBoneTipWorld;
        m_vBoneEndTipPrev = vBoneTipWorld;

        // 초기 방향. 자식이 있다면 자식의 위치를 기준으로 결정하고, 설정된 TipEndDirection에 의해서 방향이 결정됨.
        _GetZeroRotation_DirAndFacing();


        // Pre-fetch parent cloth bones
        for( Transform pTrans = transform.parent; pTrans != null; pTrans = pTrans.parent )
        {
            // Walks up to the first ancestor without an enabled OlClothBone, and that ancestor
            // becomes the root whose rotation drives stiffness and twist. If none is found,
            // m_pParentRoot stays null and no parent correction is applied.
            OlClothBone pParentBone = pTrans.GetComponent<OlClothBone>();
            if( pParentBone == null || pParentBone.enabled == false )
            {
                m_pParentRoot = pTrans;
                break;
            }
        }

        if( m_pParentRoot != null )
        {
            m_vParentInitEuler = m_pParentRoot.eulerAngles;
            m_qParentInitRot = m_pParentRoot.rotation;
        }

        m_vValidGravity = s_vGRAVITY.normalized;             // To Normalize.

        _UpdateStiffnessAndGravity();

        if( eTipType == eTIPTYPE.CUSTOM_VECTOR )
        {
            // Cleared so that MainUpdate never moves a child transform for a CUSTOM_VECTOR bone.
            tipChild = null;
        }
    }

    public void Update()
    {

    }

    public void MainUpdate()
    {
        // A CHILD_BONE bone without a child has nothing to simulate.
        if( tipChild == null && eTipType == eTIPTYPE.CHILD_BONE )
        {
            return;
        }

        // Keeps the previous tip for the integration before the current tip is shifted into the
        // previous slot.
        Vector3 vBoneEndTipPrev = m_vBoneEndTipPrev;
        m_vBoneEndTipPrev = m_vBoneEndTip;

        _UpdateStiffnessAndGravity();

        Vector3 vValidDrag = m_vStiffnessDir * stiffnessForce;
        // Damping term: pulls back against the last movement, scaled by liteness.
        vValidDrag += (vBoneEndTipPrev - m_vBoneEndTip) * liteness; 

        // 물리 시뮬레이션
        vValidDrag += m_vValidGravity;
        // Verlet step. Example: tip (0,-1,0), previous (0,-0.9,0), stiffness direction (0,-1,0),
        // stiffnessForce 0.01, liteness 0.4 and gravity (0,-0.2,0) give a drag of (0,-0.17,0) and
        // a new tip of (0,-1.27,0), before ResizeBone restores the length.
        m_vBoneEndTip = 2.0f * m_vBoneEndTip - vBoneEndTipPrev + vValidDrag;

        // Adjust Bone's length of bone attached to zero root-pos bone.
        ResizeBone();

        // Set Pos to child bone
        if( tipChild != null )
        {
            // The child follows the raw simulated tip here; the manager overwrites it later, after
            // collisions.
            tipChild.position = m_vBoneEndTip;
        }
    }

    //----------------------------------------
    /// <summary>
    /// 초기 방향에 대한 연산  
    /// </summary>
    private void _GetZeroRotation_DirAndFacing()
    {
        // 초기값 - 여기서 왼쪽은 회전방향을 -90도에서 90도로 적용했을 때, 왼쪽을 보는 상태이다.
        if( tipChild == null || eTipType == eTIPTYPE.CUSTOM_VECTOR )
        {
            m_vZeroRotDir = Vector3.down;
            m_fZeroRotFacing = 0f;

            // Rest direction is fixed to down here, while the stored initial direction still
            // points at the actual tip in world space.
            m_vLocalGravInitDir = (_GetBoneTipWorldPos() - transform.position).normalized;
        }
        else
        {
            Vector3 v = (tipChild.transform.position - transform.position).normalized;
            // The inverse rotation brings the world direction into bone-local space; for example,
            // a bone rotated 90° about y turns world +x into local +z.
            m_vZeroRotDir = Quaternion.Inverse( transform.rotation ) * v;
            m_vLocalGravInitDir = v;

            Vector3 euler = transform.eulerAngles;
            m_fZeroRotFacing = euler.y;
        }
    }

    // 현재 Bone의 끝쪽 Pos를 Get
    protected Vector3 _GetBoneTipWorldPos()
    {
        Vector3 vBonePos = Vector3.zero;
        if( eTipType == eTIPTYPE.CHILD_BONE )
        {
            if( tipChild != null )
            {
                vBonePos = tipChild.transform.position;
            }
        }
        else if( eTipType == eTIPTYPE.CUSTOM_VECTOR )
        {
            // tipDirection is a local point, so the transform's scale and rotation both apply to
            // it.
            vBonePos = transform.TransformPoint( tipDirection );
        }
        return vBonePos;
    }

    private void _UpdateStiffnessAndGravity()
    { 
        Quaternion qDirRot = Quaternion.identity;
        if( m_pParentRoot != null )
        {
            // Rotation change of the parent root since Init; identity when there is no root.
            qDirRot = m_pParentRoot.rotation * Quaternion.Inverse( m_qParentInitRot );
        }
        m_vStiffnessDir = qDirRot * m_vLocalGravInitDir;
        m_vStiffnessDir = m_vStiffnessDir.normalized;


        if( gravityType == eGRAVITYTYPE.DOWNWARDS )
        {
            m_vValidGravity = s_vGRAVITY.normalized;
        }
        else if( gravityType == eGRAVITYTYPE.LOCAL )
        {
            // LOCAL gravity pulls along the rotated rest direction, so it acts like extra
            // stiffness.
            m_vValidGravity = m_vStiffnessDir;
        }
        else if( gravityType == eGRAVITYTYPE.BY_REFERENCE )
        {
            if( gravityReference != null )
            {
                // Points away from the reference transform and replaces the stiffness direction as
                // well; with no reference, the rotated rest direction is kept.
                m_vStiffnessDir = (transform.position - gravityReference.transform.position).normalized;
            }
            m_vValidGravity = m_vStiffnessDir;
        }

        // Scales the unit direction; for example, a strength of 0.2 gives a gravity term of length
        // 0.2 per step.
        m_vValidGravity *= gravityStrength;
    }

    private void ResizeBone()
    {
        Vector3 vBoneDir = (m_vBoneEndTip - transform.position).normalized;
        // Projects the tip back onto a sphere of the Init length around the bone origin. If the
        // tip coincides with the origin, the normalized direction is zero and the tip lands on the
        // origin.
        m_vBoneEndTip = transform.position + (vBoneDir * m_fBoneLength);       
    }

    public void ProcessRotation()
    {
        // 본의 끝 위치간의 회전량을 산출
        Vector3 toDir = (GetBoneEndTip() - transform.position).normalized;
        Vector3 fromDir = m_vZeroRotDir;
        // Swing: rotates the local rest direction onto the current world tip direction.
        Quaternion qSelfRotAdd = Quaternion.FromToRotation( fromDir, toDir );


        Quaternion qSelfGravAdd = Quaternion.identity;
        if( m_pParentRoot != null )
        {
            // Pre-Update의 Parent Bone의 Rotation을 알아냄
            Vector3 vParentDeltaEuler = m_pParentRoot.eulerAngles - m_vParentInitEuler;
            float fPreRotY = vParentDeltaEuler.y + m_fZeroRotFacing;
            // Twist about the negated bone axis by the parent root's yaw change plus the initial
            // yaw; for example, a root turned 30° with an initial yaw of 10° twists by 40°.
            qSelfGravAdd = Quaternion.AngleAxis( fPreRotY, toDir * -1f );
        }

        // Written as the world rotation, so it replaces whatever rotation the parent chain would
        // otherwise give.
        transform.rotation = qSelfGravAdd * qSelfRotAdd;
    }

    public Vector3 GetBoneEndTip()
    {
        return m_vBoneEndTip;
    }

    public void SetBoneEndTip( Vector3 vNewTip )
    {
        m_vBoneEndTip = vNewTip;
    }

    public Vector3 GetBoneDirection()
    {
        return (GetBoneEndTip() - transform.position).normalized;
    }

    public float GetBoneLength()
    {
        return m_fBoneLength;
    }

    // World Space
    public Vector3 GetCollSphere()
    {
        Vector3 v = GetBoneDirection();
        float fScaleRate = Mathf.Clamp( collSphereRate, 0f, 1f );
        // collSphereRate is clamped to 0..1; for example, 0.5 on a bone of length 2 puts the
        // sphere centre 1 unit from the origin along the bone.
        Vector3 center = transform.position + (v * GetBoneLength() * fScaleRate);
        return center;
    }


    public void ForceSetBoneTip( Vector3 vNewWorldPos )
    {
        m_vBoneEndTip = vNewWorldPos;
        // Setting both points removes the implied velocity, so the next step starts at rest.
        m_vBoneEndTipPrev = vNewWorldPos;
    }
}
