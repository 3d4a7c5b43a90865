/*
 * A UI Image component that displays the Texture2D in attachTex. Each frame MainUpdate checks
 * whether attachTex changed. On a change it builds a sprite covering the whole texture with a
 * centred pivot, and sizes the RectTransform to the texture's pixel size. It also applies the
 * uniform scale field. Create builds a GameObject with RectTransform and Image before adding the
 * component, so Awake can cache the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class OlImage2D : MonoBehaviour
{
	public Texture2D		attachTex = null;
    public float scale = 1.0f;

	protected Image						m_pSelfImage = null;
	private Texture2D					m_pTexPrev = null;


	public virtual void
			Awake()
    {
		m_pSelfImage = this.transform.GetComponent<Image>();
	}
	
	public void
			Start()
    {
	}
	
	public void
			Update()
    {
		MainUpdate();
	}
	
	public virtual void
			MainUpdate()
    {
		if (m_pSelfImage == null) return;
		
		// Work is done only when the reference changes; setting attachTex to null leaves the
		// previous sprite and size in place.
		if (m_pTexPrev != attachTex)
        {
			_AutoAttachTexture();
			_AutoSyncTexSize();
		}
		m_pTexPrev = attachTex;

		// Only the x scale is compared; when it differs, x and y are both set to scale and z is
		// set to 1.
		if (transform.localScale.x != scale)
        {
			transform.localScale = new Vector3(scale, scale, 1.0f);
		}
	}
	
	private void
			_AutoSyncTexSize()
    {
		if (attachTex != null)
        {
			RectTransform _myTransform = transform.GetComponent<RectTransform>();
			if (_myTransform != null)
            {
				_myTransform.sizeDelta = new Vector2(attachTex.width, attachTex.height);
			}
		}
	}
	
	private void
			_AutoAttachTexture()
    {
		if (attachTex != null )
        {
			Sprite		rect = Sprite.Create(attachTex, new Rect(Vector2.zero, new Vector2((float)attachTex.width, (float)attachTex.height)), new Vector2(0.5f, 0.5f));
			m_pSelfImage.sprite = rect;
		}
	}

    public static T Create<T>(Texture2D pTex, float fScale, Transform pParent, string pName = "") where T : OlImage2D
    {
		GameObject _go = new GameObject(pName);
		_go.AddComponent<RectTransform>();
		_go.AddComponent<Image>();
		_go.transform.SetParent(pParent, false);

		// Awake runs during AddComponent on an active object, so the Image has to exist already
		// for m_pSelfImage to be found.
		T _img = _go.AddComponent<T>();
		_img.attachTex = pTex;
        _img.scale = fScale;
        return _img;
	}
}
