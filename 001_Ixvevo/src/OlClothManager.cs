/*
 * Runs the cloth simulation for every OlClothBone and OlClothCollider on this object and its
 * descendants. Start gathers them, initialises every bone and identifies chain roots, meaning
 * bones that no other bone names as its CHILD_BONE tip child. Each LateUpdate then walks every
 * chain from root to tip twice. In the first pass every bone integrates its tip. In the second,
 * each bone is pushed out of colliders and rotated, and its child is placed at the adjusted tip.
 * Running in LateUpdate puts the cloth pass after Update and animation within the frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlClothManager : MonoBehaviour 
{
    List<OlClothBone> m_pBones = new List<OlClothBone>();
    List<OlClothCollider> m_pColliders = new List<OlClothCollider>();

    List<OlClothBone> m_pParentBones = new List<OlClothBone>();        // root bones of each bone chain

    private void _CollectBonesColliders( Transform pTransParent )
    {
        // GetComponents also returns disabled components, so disabled bones are still collected
        // and initialised.
        OlClothBone[] pBones = pTransParent.GetComponents<OlClothBone>();
        for( int i = 0; i < pBones.Length; ++i )
        {
            m_pBones.Add( pBones[i] );
        }

        OlClothCollider[] pColliders = pTransParent.GetComponents<OlClothCollider>();
        for( int i = 0; i < pColliders.Length; ++i )
        {
            m_pColliders.Add( pColliders[i] );
        }

        // Depth-first recursion, so within each branch a parent is listed before its children.
        for( int childIndex = 0; childIndex < pTransParent.childCount; ++childIndex )
        {
            _CollectBonesColliders( pTransParent.GetChild( childIndex ) );
        }
    }

	// Use this for initialization
	public void Start () 
    {
        if( enabled == false )
        {
            return;
        }

        _CollectBonesColliders( transform );
        for( int i = 0; i < m_pBones.Count; ++i )
        {
            m_pBones[i].Init( this );
        }

        // Must run after every bone's Init, because root detection reads tipChild, which Init
        // clears for CUSTOM_VECTOR bones.
        m_pParentBones = _CollectParentBones();
	}
	
	// Update is called once per frame
    public void LateUpdate()
    {
        if( enabled == false )
        {
            return;
        }

        // Control Bone by Algorithm
        for( int i = 0; i < m_pParentBones.Count; ++i )
        {
            // All chains finish integrating before any collision pass, so collisions see this
            // frame's tips everywhere.
            _MainUpdateBoneRecurse( m_pParentBones[i] );
        }

        // 충돌 처리 및 회전하는 부분 나눔
        for( int i= 0; i < m_pParentBones.Count; ++i )
        {
            _ProcessCollisionRotationRecurse( m_pParentBones[i] );
        }
    }

    List<OlClothBone> _CollectParentBones()
    {
        List<OlClothBone> lstParents = new List<OlClothBone>();
        List<OlClothBone> lstChildren = new List<OlClothBone>();

        // collect all child bone and listing
        for( int i = 0; i < m_pBones.Count; ++i )
        {
            OlClothBone pChildBone = null;
            // Only CHILD_BONE links whose tip child carries an OlClothBone count as chain links.
            if( m_pBones[i].eTipType == OlClothBone.eTIPTYPE.CHILD_BONE && m_pBones[i].tipChild != null )
            {
                pChildBone = m_pBones[i].tipChild.GetComponent<OlClothBone>();
            }

            if( pChildBone != null )
            {
                lstChildren.Add( pChildBone );
            }
        }

        // collect all parent bone
        for( int i = 0; i < m_pBones.Count; ++i )
        {
            // Any bone not named as a child is a root; for example, a chain A→B→C yields only A.
            if( lstChildren.Contains(m_pBones[i]) == false )
            {
                lstParents.Add( m_pBones[i] );
            }
        }

        lstChildren.Clear();
        lstChildren = null;

        return lstParents;
    }

    void _MainUpdateBoneRecurse( OlClothBone pBone )
    {
        if( pBone == null )
        {
            return;
        }

        // A disabled bone is skipped, but its children are still updated.
        if( pBone.enabled == true )
        {
            pBone.MainUpdate();
        }

        // For Child-Bone); Out or recursive loop, by type
        if( pBone.eTipType == OlClothBone.eTIPTYPE.CUSTOM_VECTOR )
        {
            // A CUSTOM_VECTOR bone ends the chain.
            return;
        }

        if( pBone.tipChild != null )
        {
            OlClothBone pChildBone = pBone.tipChild.GetComponent<OlClothBone>();
            if( pChildBone != null )
            {
                _MainUpdateBoneRecurse( pChildBone );
            }
        }
    }

    // --------------------- Bone to Collider -------------------------------
    public static bool _CollisionBoneXCollider( Vector3 vBoneCenter, float fBoneRadius, Vector3 vCollCenter, float fCollRadius, out Vector3 vBoneMover )
    {
        vBoneMover = Vector3.zero;

        // Overlap test between two spheres. The push points from the collider toward the bone,
        // with a length equal to the overlap.
        Vector3 diffPos = vBoneCenter - vCollCenter;
        float fDist = diffPos.magnitude;
        float fRange = fBoneRadius + fCollRadius;
        if( fDist <= fRange )
        {
            float fDeltaDist = Mathf.Abs( fRange - fDist );

            // Example: a bone sphere at (1,0,0) with radius 0.3 and a collider at the origin with
            // radius 1 give distance 1, range 1.3 and push (0.3,0,0). Coincident centres normalize
            // to zero, so the test reports a hit but gives no push.
            vBoneMover = (diffPos.normalized) * fDeltaDist;

            return true;
        }

        return false;
    }

    void _ProcessCollisionAndRotationSingle( OlClothBone pTarget )
    {
        Vector3 vBonePosWorld = pTarget.GetCollSphere();
        float fBoneLength = pTarget.GetBoneLength();

        Vector3 vBoneActualMove = pTarget.GetBoneEndTip();

        List<OlClothCollider> listColliders = GetColliders();
        for( int collIndex = 0; collIndex < listColliders.Count; ++collIndex )
        {
            Vector3 vMorePush;
            bool bIsHit = _CollisionBoneXCollider( vBonePosWorld, pTarget.boneRadius, listColliders[collIndex].transform.position, listColliders[collIndex].radius, out vMorePush );
            if( bIsHit == true )
            {
                // Pushes accumulate across colliders, so each later test uses the already-moved
                // sphere.
                vBonePosWorld += vMorePush;

                // 시뮬레이션 밀었을 때, Bone Length는 유지 시키려고 할 때
                Vector3 dir = (vBonePosWorld - pTarget.transform.position).normalized;
                // Skips the zero direction that results when the pushed centre lands on the bone
                // origin.
                if( dir.magnitude > 0f )
                {
                    // The tip is placed along the pushed direction at full bone length, not at the
                    // pushed sphere centre; with no hit, the simulated tip is kept.
                    vBoneActualMove = pTarget.transform.position + (dir * fBoneLength);
                }
            }
        }

        pTarget.SetBoneEndTip( vBoneActualMove );
        // Rotation is computed from the collision-adjusted tip.
        pTarget.ProcessRotation();

        // Pos Set을 하면서 1-Frame Delay가 생김
        if( pTarget.tipChild != null )
        {
            pTarget.tipChild.position = vBoneActualMove;
            OlClothBone pChild = pTarget.tipChild.GetComponent<OlClothBone>();
            if( pChild != null )
            {
                // Moves the child's tip along with it, keeping the child's current direction and
                // length, so the child's own pass starts from the shifted origin.
                Vector3 vNextPos = vBoneActualMove + (pChild.GetBoneDirection() * pChild.GetBoneLength());
                pChild.SetBoneEndTip( vNextPos );
            }
        }
    }

    void _ProcessCollisionRotationRecurse( OlClothBone pTarget )
    {
        if( pTarget == null )
        {
            return;
        }

        if( pTarget.enabled == true )
        {
            _ProcessCollisionAndRotationSingle( pTarget );
        }

        // For Child-Bone); Out or recursive loop, by type
        if( pTarget.eTipType == OlClothBone.eTIPTYPE.CUSTOM_VECTOR )
        {
            return;
        }

        if( pTarget.tipChild != null )
        {
            OlClothBone pChildBone = pTarget.tipChild.GetComponent<OlClothBone>();
            if( pChildBone != null )
            {
                _ProcessCollisionRotationRecurse( pChildBone );
            }
        }
    }

    ///////////////////////////////////

    public List<OlClothCollider> GetColliders()
    {
        return m_pColliders;
    }


    public void ForceFixClothBonePos()
    {
        for( int i = 0; i < m_pBones.Count; ++i )
        {
            Vector3 vCurWorldPos = m_pBones[i].transform.position;
            // Uses each bone's own position for both tip points, which clears any carried
            // velocity.
            m_pBones[i].ForceSetBoneTip( vCurWorldPos );
        }
    }
}
