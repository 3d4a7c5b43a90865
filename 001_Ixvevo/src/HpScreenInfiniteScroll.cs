using UnityEngine;

public class HpScreenInfiniteScroll : MonoBehaviour
{
    [SerializeField]
    HpScrollInfinity infinityListWithDownload;

    [SerializeField]
    HpScrollInfinity infinityList;

    /// <summary>
    /// There are 40 image addresses here; the download SetItem cycles through them by index modulo
    /// the array length.
    /// </summary>
    string[] pURLs =
    {
        "https://assets.example/dl/0.png",
        "https://assets.example/dl/1.png",
        "https://assets.example/dl/2.png",
        "https://assets.example/dl/3.png",
        "https://assets.example/dl/4.png",
        "https://assets.example/dl/5.png",
        "https://assets.example/dl/6.png",
        "https://assets.example/dl/7.png",
        "https://assets.example/dl/8.png",
        "https://assets.example/dl/9.png",
        "https://assets.example/dl/10.png",
        "https://assets.example/dl/11.png",
        "https://assets.example/dl/12.png",
        "https://assets.example/dl/13.png",
        "https://assets.example/dl/14.png",
        "https://assets.example/dl/15.png",
        "https://assets.example/dl/16.png",
        "https://assets.example/dl/17.png",
        "https://assets.example/dl/18.png",
        "https://assets.example/dl/19.png",
        "https://assets.example/dl/20.png",
        "https://assets.example/dl/21.png",
        "https://assets.example/dl/22.png",
        "https://assets.example/dl/23.png",
        "https://assets.example/dl/24.png",
        "https://assets.example/dl/25.png",
        "https://assets.example/dl/26.png",
        "https://assets.example/dl/27.png",
        "https://assets.example/dl/28.png",
        "https://assets.example/dl/29.png",
        "https://assets.example/dl/30.png",
        "https://assets.example/dl/31.png",
        "https://assets.example/dl/32.png",
        "https://assets.example/dl/33.png",
        "https://assets.example/dl/34.png",
        "https://assets.example/dl/35.png",
        "https://assets.example/dl/36.png",
        "https://assets.example/dl/37.png",
        "https://assets.example/dl/38.png",
        "https://assets.example/dl/39.png",
    };



    //STATIC-----------------------

    /// <summary>
    /// インスタンス.
    /// </summary>
    public static HpScreenInfiniteScroll I = null;

    #region UNITY_MONO_FUNC

    //================================
    // ◆UNITY_MONO_FUNC.
    //================================
    public void Awake()
    {
        //インスタンス登録.
        I = this;
    }

    public void OnDestroy()
    {
        //インスタンス登録解除.
        I = null;
    }

    // Use this for initialization
    void Start()
    {
        InitInfinityScrollWithDownload();
        InitInfinityScroll();
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion

    #region 関数

    //================================
    // ◆関数.
    //================================
    void InitInfinityScrollWithDownload()
    {
        //リストの初期生成
        infinityListWithDownload.Create(0);

        //リストの最後に到達した時に呼ばれる.
        infinityListWithDownload.AddOnItemPositionEnd(() => AddGroupWithDownload());
    }

    void AddGroupWithDownload()
    {
        // The downloaded bytes are not used; the download only delays appending the next group
        // until its callback runs.
        HpAPIManager.Download("https://www.google.co.jp/", (bytes) =>
        {
            infinityListWithDownload.AddGroup(-1, -1);
        });
    }

    public void SetItem(int sIndex, HpInfiniteScrollListItemWithDownload pItem)
    {
        //下記設定が反映されていない場合は終了
        if (sIndex < 0)
        {
            return;
        }

        // Index 45, for example, maps to entry 45 % 40 = 5. Negative indexes are turned away above
        // because a negative remainder would point outside the array.
        HpAPIManager.Download(pURLs[sIndex%pURLs.Length], (bytes) =>
        {
            // A 0 by 0 texture is enough because LoadImage resizes it to the decoded image.
            // Apply(true, true) rebuilds the mipmaps and frees the CPU-side copy, so scripts can
            // no longer read or change the pixels.
            Texture2D pTex= new Texture2D(0, 0);
            pTex.LoadImage(bytes);
            pTex.Apply(true, true);
            
            pItem.SetTexture(pTex);
        });
    }

    void InitInfinityScroll()
    {
        //リストの初期生成
        infinityList.Create(0);

        //リストの最後に到達した時に呼ばれる.
        infinityList.AddOnItemPositionEnd(() => AddGroup());
    }

    void AddGroup()
    {
        infinityList.AddGroup(-1, -1);
    }

    public void SetItem(int sIndex, HpInfiniteScrollListItem pItem)
    {
        pItem.SetText(sIndex.ToString());
    }






    #endregion
}
