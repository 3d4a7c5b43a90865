/*
 * Drives a scroll-list cell that shows a spinning loading mark until a texture arrives. On Start
 * it registers under its HpScrollItem's index with the HpScreenInfiniteScroll singleton and adds
 * itself to the controller's Items list. SetTexture swaps in a sprite, marks the cell initialized
 * and hides the loading mark, which also stops the per-frame rotation in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpInfiniteScrollListItemWithDownload : MonoBehaviour
{
    [SerializeField] Transform itemGroup = null;
	[SerializeField] HpScrollItem item = null;
	[SerializeField] Image ListImage = null;
    [SerializeField] Transform LoadingImage = null;

    [SerializeField] HpScrollUpdateController controller = null;

    bool mbrIsInitialized = false;
	
	void Start()
	{
		HpScreenInfiniteScroll.I.SetItem(item.itemIndex, this);
        controller.Items.Add(this);
        
		HpScrollGroupInfinity infinityGroupScript = itemGroup.parent.GetComponent<HpScrollGroupInfinity>();

        if (infinityGroupScript == null)
        {
            return;
        }
	}

    public void CustomUpdate()
    {
        UpdateReleaseImage();
    }

    public void Update()
    {
        UpdateLoadingAnimation();
    }

	public void SetTexture(Texture2D pTex)
	{
        if (ListImage == null)
        {
            return;
        }

        // The sprite covers the whole texture, pivots at its centre and uses 128 pixels per unit.
        ListImage.sprite = Sprite.Create(pTex, new Rect(0, 0, pTex.width, pTex.height), new Vector2(0.5f, 0.5f), 128);

        mbrIsInitialized = true;

        LoadingImage.gameObject.SetActive(false);
	}

    void UpdateReleaseImage()
    {
       
    }

    void UpdateLoadingAnimation()
    {
        if (mbrIsInitialized)
        {
            return;
        }

        // Sin(Time.time) clamped to 0.5..1 gives a turn of -20 to -40 degrees about z on each
        // frame; at Time.time 0 the sine is 0, clamps to 0.5, and the mark turns -20 degrees.
        var rot = new Vector3(0, 0, Mathf.Clamp(Mathf.Sin(Time.time), 0.5f, 1.0f) * -40);

        LoadingImage.Rotate(rot);
    }
}
