/*
 * Owns the shared background objects. Awake registers the instance in I, instantiates the common
 * background prefab and a blank image object under the container, and starts with the common
 * background hidden. HpCommonBackground turns that background on and off through I, and
 * ShowImageBackground and HideImageBackground set or clear a single sprite background.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpCommonBgManager : MonoBehaviour
{
    private const string c_ImageObjectbName = "CommonImageBackground";
    public GameObject commonBgPrefab;
    public GameObject commonBgContainer;
    
    private GameObject mbrCommonBg;
    private Image mbrBgImage;

    public static HpCommonBgManager I = null;

    void Awake()
    {
        I = this;  
        CreateCommonBgObject();
        CreateImageBgObject();
        SetCommonBgActive(false);
    }

    void OnDestroy()
    {
        I = null;
    }

    public void SetCommonBgActive(bool isActive)
    {
        mbrCommonBg.SetActive(isActive);
    }

    public void DestroyCommonBgObject()
    {
        Destroy(mbrCommonBg);
    }

    public void ShowImageBackground(Sprite backgroundSprite)
    {
        mbrBgImage.sprite = backgroundSprite;
        mbrBgImage.SetNativeSize();
        mbrBgImage.gameObject.SetActive(true);
    }

    public void HideImageBackground()
    {
        mbrBgImage.sprite = null;
        mbrBgImage.gameObject.SetActive(false);
    }

    //背景生成
    private void CreateCommonBgObject()
    {
        mbrCommonBg = Instantiate(commonBgPrefab);
        InitBackgroundTransform(mbrCommonBg.transform);
    }

    private void CreateImageBgObject()
    {
        mbrBgImage = new GameObject(c_ImageObjectbName).AddComponent<Image>();
        InitBackgroundTransform(mbrBgImage.transform);
        mbrBgImage.gameObject.SetActive(false);
    }

    private void InitBackgroundTransform(Transform trans)
    {
        // SetParent keeps world position by default, so local position and scale are reset right
        // after.
        trans.SetParent(commonBgContainer.transform);
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
    }
}
