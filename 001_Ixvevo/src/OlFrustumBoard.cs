/*
 * Keeps one quad in front of a camera, sized to fill its view, for showing a background texture.
 * Start registers a pre-cull callback with theCam, so Init must set the camera before Start runs.
 * Each time that camera culls, MainUpdate turns the quad to the camera's direction, recomputes the
 * far-plane corners, and then scales and places the quad at billboardDist. SetTexture and
 * SetQuadVisibility control what the quad shows, and OnDestroy clears the texture from its shared
 * material.
 */
using UnityEngine;

/// <summary>
/// カメラのフラスタム色々？
/// カメラに追加する訳じゃないので、gameObjectのexternalスクリプト
/// 
/// 強制ビルボードを使ったextensionとして返すので、なんか足りないとかで必要ならスクリプト拡張されたし。
/// </summary>
public class OlFrustumBoard : MonoBehaviour
{
	public	Camera			theCam;
	public	GameObject		theQuad;	// フラストムボードは１つでいいので、１つにしますｗ
	public	float			billboardDist;

	/// <summary>
	/// Far-plane corners in world space, refreshed in each MainUpdate and read by _ProcessQuad.
	/// </summary>
	private	Vector3[]		m_pFrustumVerts	= new Vector3[4];



	#region MonoBehaviour
	public void OnDestroy()
	{
		if (theQuad != null)
		{
			// This is the material shared by every renderer using it, so the texture reference is
			// dropped rather than left on it after this object is gone.
			theQuad.GetComponent<Renderer>().sharedMaterial.mainTexture = null;
		}
	}

	public void Start()
	{
		// フラスタム計算の初期化
		for (int ii=0; ii < m_pFrustumVerts.Length; ii++)
		{
			m_pFrustumVerts[ii] = new Vector3();
		}

		_InitCameraOnPreCull();
	}

	public void MainUpdate()
	{
		if (theCam == null || theQuad == null)	return;

		_ProcessBillboard(theQuad, theCam);
		_UpdateFrustumVerts(m_pFrustumVerts);
		_ProcessQuad();
	}
	#endregion // MonoBehaviour

	#region private

	private void _InitCameraOnPreCull()
	{
		// ライブ背景用
		OlCameraPreCull.RegisterCamPreCullFunc(theCam, _cbOnCameraPreCull);
	}

	private void _cbOnCameraPreCull(Camera pCam)
	{
		// Calls for any camera other than theCam are ignored.
		if (theCam != null && pCam == theCam)	MainUpdate();
	}

	/// <summary>
	/// フラスタムの疑似表現に使われるような四角形の作成。カメラのfarClipで決められたカメラ視錐体の値を求めるらしい。
	/// </summary>
	/// <param name="pOutVerts"></param>
	private void _UpdateFrustumVerts(Vector3[] pOutVerts)
	{
		if (theCam == null || pOutVerts.Length < 4)	return;

		// Corners run bottom-left, top-left, top-right, bottom-right, taken from viewport
		// coordinates at farClipPlane depth.
		pOutVerts[0] = theCam.ViewportToWorldPoint(new Vector3(0f, 0f, theCam.farClipPlane));
		pOutVerts[1] = theCam.ViewportToWorldPoint(new Vector3(0f, 1f, theCam.farClipPlane));
		pOutVerts[2] = theCam.ViewportToWorldPoint(new Vector3(1f, 1f, theCam.farClipPlane));
		pOutVerts[3] = theCam.ViewportToWorldPoint(new Vector3(1f, 0f, theCam.farClipPlane));
	}

	private void _ProcessQuad()
	{
		float farClipDist	= theCam.farClipPlane;
		float frustumRate	= 0f;
		if (farClipDist > 0f)
		{
			// パフォーマンス用のフラストム板。カメラのfarClipPlane距離で進行方向右二配置したとき画面を覆えるワールド座標を取得できる．．．筈。

			Vector3[] viewVerts = new Vector3[4];
			Vector3 posVirtualCam = theCam.transform.position;
			for (int ii=0; ii < viewVerts.Length; ii++)
			{
				viewVerts[ii] = new Vector3();
				// Each entry becomes the ray from the camera to one far-plane corner.
				viewVerts[ii] = m_pFrustumVerts[ii] - posVirtualCam;
			}

			float farVecSize	= viewVerts[0].magnitude;
			// Division and multiplication run left to right, so the rate equals billboardDist
			// itself (e.g. 50 / 200 * 200 = 50). Each corner below therefore lands billboardDist
			// from the camera along its ray.
			frustumRate			= billboardDist / farVecSize * farVecSize;
			Vector3[] farVerts	= new Vector3[4];	// 最終的な頂点座標の設定
			for (int ii=0; ii < farVerts.Length; ii++)
			{
				farVerts[ii] = new Vector3();
				farVerts[ii] = posVirtualCam + (frustumRate * viewVerts[ii].normalized);
			}

			// Width is the top edge (corner 1 to 2) and height is the left edge (corner 1 to 0).
			// These world lengths become the quad's scale.
			float sizeX			= (farVerts[2] - farVerts[1]).magnitude;
			float sizeY			= (farVerts[0] - farVerts[1]).magnitude;
			// For a rectangle, the bounding-box center is the rectangle's center.
			Vector3 cen			= _ComputeAABBCenter(farVerts);
			theQuad.transform.localScale	= new Vector3(sizeX, sizeY, 1f);
			theQuad.transform.position	= cen;
		}
	}

	#endregion // private

	private void _ProcessBillboard(GameObject pQuad, Camera pCam)
	{
		// カメラ向きやカメラ位置に追従するように、カメラのforward(cam->target)と、カメラのup(上向きベクトル)を使ってビルボード。
		// かなり自分好みで独自に使わせてもらってます。横滑りしない＋カメラ向きに従う
		Quaternion bill		= Quaternion.LookRotation(pCam.transform.forward, pCam.transform.up);
		// The rotation copies the camera's forward and up, so the quad faces the same way as the
		// camera and rolls with it.
		pQuad.transform.rotation	= bill;
	}

	// cmnみたいな余分なクラスを作りたくはないので。
	private Vector3 _ComputeAABBCenter(Vector3[] pQuads)
	{
		// Takes the componentwise min and max over all points and averages them; e.g. (0,0,0) and
		// (2,4,1) give (1,2,0.5). Needs at least one point.
		Vector3 min = pQuads[0];
		Vector3 max = pQuads[0];
		for (int ii=1; ii < pQuads.Length; ii++)
		{
			if (min.x > pQuads[ii].x)	min.x = pQuads[ii].x;
			if (min.y > pQuads[ii].y)	min.y = pQuads[ii].y;
			if (min.z > pQuads[ii].z)	min.z = pQuads[ii].z;

			if (max.x < pQuads[ii].x)	max.x = pQuads[ii].x;
			if (max.y < pQuads[ii].y)	max.y = pQuads[ii].y;
			if (max.z < pQuads[ii].z)	max.z = pQuads[ii].z;
		}

		return (min + max) * 0.5f;
	}

	#region public

	public void Init(Camera pCam)
	{
		theCam	= pCam;
	}

	public void SetTexture(Texture2D pTex)
	{
		// Unlike SetQuadVisibility there is no null check on theQuad. The shared material means
		// every renderer sharing it shows the texture.
		theQuad.GetComponent<Renderer>().sharedMaterial.mainTexture = pTex;
	}

	public void SetQuadVisibility(bool bON)
	{
		if (theQuad != null)
		{
			theQuad.GetComponent<Renderer>().enabled = bON;
		}
	}

	public static OlFrustumBoard Create()
	{
		// Loads the prefab from Resources and returns its OlFrustumBoard, or null if the prefab
		// has none. Call Init before the next frame so Start registers the intended camera.
		GameObject tmp		= (GameObject)Resources.Load(OlDef.s_FRUSTUMBOARD_PATH);
		GameObject frustum	= GameObject.Instantiate(tmp) as GameObject;
		OlFrustumBoard board = frustum.GetComponent<OlFrustumBoard>();
		return board;
	}

	#endregion // public
}
