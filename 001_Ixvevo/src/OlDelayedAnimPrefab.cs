/*
 * Plays an Animation after a delay. Init or Create moves the animation under this object and puts
 * a texture into a named RawImage inside it. Init then calls Stop, which deactivates the animation
 * so it stays hidden. Play sets the DELAY state. MainUpdate then adds up frame time until
 * showDelay is reached, activates and plays the animation, and returns to IDLE once it stops
 * playing. When useMainUpdateInsteadOfUpdate is set, Update does nothing and the owner must call
 * MainUpdate each frame.
 */
using UnityEngine;

public class OlDelayedAnimPrefab : MonoBehaviour
{
	public enum eFLOW
	{
		IDLE,
		DELAY,
		PLAY,
	}
	/// <summary>
	/// The flow goes IDLE, then DELAY on Play, then PLAY once the delay has passed, then IDLE when
	/// the animation ends; Stop forces IDLE at any point.
	/// </summary>
	private eFLOW		m_eFlow	= eFLOW.IDLE;
	private float		m_fDelayCount = 0.0f;

    public bool useMainUpdateInsteadOfUpdate = false;

	public Animation	animatedObj = null;
	public float		showDelay = 0.0f;
	public string		serifObjName = string.Empty;
	
	private void _SetTextureIntoAnimObj(Texture pTex, string pObjName)
    {
		// The name is stored even when no lookup happens, for example when animatedObj is still
		// null.
		serifObjName = pObjName;

		if (animatedObj != null && serifObjName != string.Empty)
        {
			GameObject _target = OlDef.GameObjectFind(animatedObj.gameObject, pObjName);
			if (_target != null)
            {
				_target.GetComponent<UnityEngine.UI.RawImage>().texture = pTex;
			}
		}
	}

	public void Update()
    {
        if (useMainUpdateInsteadOfUpdate) return;
		MainUpdate();
	}
	
	public void MainUpdate()
    {
		if (animatedObj == null) return;
		
		// WAIT STATE
		if (m_eFlow == eFLOW.IDLE)
        {
			return;
		}
        else if (m_eFlow == eFLOW.DELAY)
        {
			m_fDelayCount += Time.deltaTime;
			// The check uses >=, so a showDelay of 0 passes on the first DELAY tick; with
			// showDelay 0.5 at about 0.016 s per frame it passes on roughly the 32nd tick.
			if (m_fDelayCount >= showDelay)
            {
				m_eFlow = eFLOW.PLAY;
				m_fDelayCount = 0.0f;
				animatedObj.gameObject.SetActive(true);
				animatedObj.Play();
			}
		}
        else if (m_eFlow == eFLOW.PLAY)
        {
			// Returning to IDLE leaves the animation object active; only Stop hides it again.
			if(!animatedObj.isPlaying) m_eFlow = eFLOW.IDLE;
		}
	}
	
	#region User API
	public void Init(Animation pAnimObj, Texture pSerifTxt, string pTexObjName, float fDelay)
    {
		animatedObj = pAnimObj;
		showDelay = fDelay;
		_SetTextureIntoAnimObj(pSerifTxt, pTexObjName);
		// Passing false keeps the animation's local position, rotation and scale relative to this
		// object.
		if (pAnimObj != null) pAnimObj.transform.SetParent(this.transform, false);
		Stop();
	}
	
	public static OlDelayedAnimPrefab
                            Create( Animation pAnimObj, Texture pSerifTxt,
                                    string pTexObjName, float fDelay, string pName = "[OlDelayedAnimPrefabs]")
    {
		GameObject _go = new GameObject(pName);
		OlDelayedAnimPrefab _cen = _go.AddComponent<OlDelayedAnimPrefab>();
		_cen.Init(pAnimObj, pSerifTxt, pTexObjName, fDelay);
		return _cen;
	}
	
	public void SetVisibiility(bool bON)
    {
		gameObject.SetActive(bON);
	}
	
	public void Play()
    {
		m_eFlow = eFLOW.DELAY;
		m_fDelayCount = 0.0f;

        // With no delay, MainUpdate runs at once, so the animation starts in this call and not on
        // the next frame.
        if (showDelay <= 0.0f)
        {
            MainUpdate();
        }
	}
	
	public void Stop()
    {
		m_eFlow = eFLOW.IDLE;
		m_fDelayCount = 0.0f;
		// Stop can run before any animation is assigned; then it only resets the state.
		if (animatedObj != null )
        {
			animatedObj.Stop();
			animatedObj.gameObject.SetActive(false);
		}
	}
	#endregion


}
