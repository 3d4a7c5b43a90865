/*
 * Base for camera image effects. Awake takes the camera, and OnEnable asks it for a depth texture
 * and lets subclasses build their materials. Before each cull, a hidden, disabled clone of the
 * camera renders the scene with a linear depth replacement shader into a temporary RFloat texture
 * at a downsampled size. Subclasses read that texture in their image callback and must release it.
 * OnDisable destroys the materials and the hidden depth camera.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class OmniPostprocess : MonoBehaviour
{
    [Header("Downsample:")]
    [Range(0.0f, 8.0f)]
    public int depthDownsample;


    protected Camera _camera;

    protected Shader _linearDepthShader;
    protected RenderTexture _linearDepthTexture;
    protected Camera _depthCamera;





	/// <summary>
	/// Relies on Awake having already set _camera.
	/// </summary>
	public virtual void OnEnable()
	{
        CreateMaterialsIfNeeded();
       _camera.depthTextureMode |= DepthTextureMode.Depth;
	}

	public virtual void OnDisable()
	{
		DestroyMaterials();

		//destroy depth camera
		if (_depthCamera)
		{
			// The depth camera lives on its own hidden object, so the whole object is destroyed
			// with it.
			DestroyImmediate(_depthCamera.gameObject);
			_depthCamera = null;
		}


	}

	/// <summary>
	/// Unity calls Reset in the editor, so the camera reference is refreshed there too.
	/// </summary>
	public virtual void Reset()
	{
        _camera = GetComponent<Camera>();
    }

  
    public virtual void Start()
    {
        CreateMaterialsIfNeeded();
    }

    public virtual void Awake()
    {
        _camera = GetComponent<Camera>();
    }


    /// <summary>
    /// Matches the HDR setting of the camera so intermediate passes keep the same range.
    /// </summary>
    protected RenderTexture _GetTemporaryRT(int sWidth, int sHeight)
    {
        if (_camera.hdr)
        {
            return RenderTexture.GetTemporary(sWidth, sHeight, 0, RenderTextureFormat.DefaultHDR);
        }
        else
        {
            return RenderTexture.GetTemporary(sWidth, sHeight, 0, RenderTextureFormat.Default);
        }

    }

    /// <summary>
    /// Gets a new temporary texture every frame; the subclass must release it, or allocations build
    /// up.
    /// </summary>
    protected virtual void OnPreCull()
    {
        int rtDownSample = depthDownsample + 1;
        int rtW = _camera.pixelWidth / rtDownSample;
        int rtH = _camera.pixelHeight / rtDownSample;

        _linearDepthTexture = RenderTexture.GetTemporary(rtW, rtH, 16, RenderTextureFormat.RFloat);

        if (_depthCamera == null)
        {
            GameObject obj = new GameObject("LinearDepthCamera");
            obj.hideFlags = HideFlags.HideAndDontSave;

            _depthCamera = obj.AddComponent<Camera>();
        }

        // Copied every frame so the depth render follows the main camera's current pose and
        // projection.
        _depthCamera.CopyFrom(_camera);
        _depthCamera.renderingPath = RenderingPath.Forward;
        // Disabled so it renders only through the explicit Render call below.
        _depthCamera.enabled = false;

        _depthCamera.SetReplacementShader(Shader.Find("omni/LinearDepth"), null);
        // Pixels with no geometry keep the white clear value of 1 in the depth texture.
        _depthCamera.backgroundColor = new Color(1, 1, 1, 1);
        _depthCamera.clearFlags = CameraClearFlags.SolidColor;

        _depthCamera.targetTexture = _linearDepthTexture;
        _depthCamera.Render();
     



    }




    protected virtual void CreateMaterialsIfNeeded()
    {

    }

    protected virtual void DestroyMaterials()
    {

    }

    protected virtual void UpdateMaterialsPublicProperties()
    {

    }



}
