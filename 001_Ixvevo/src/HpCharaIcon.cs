/*
 * Creates round character icons and fills their thumbnail. LoadAsync loads the prefab
 * asynchronously, sets the character and calls back once the thumbnail has loaded. LoadCharaIcon
 * instantiates synchronously with no character, so SetCharaData must follow before the icon shows
 * anything. Both paths end in LoadSprite, which drops results for a character that is no longer
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvevo;

// 新アイドル図鑑で使われているキャラ丸形アイコンのクラス
public class HpCharaIcon : MonoBehaviour
{
    private const string c_PREFAB_PATH = "Prefab/CharaIcon";    // Prefabまでのパス


    // 初期化時に呼ぶメソッド
    // pParent : 作成時に呼ぶオブジェクトのParent
    // pMstChara : 対象キャラクターのマスタ情報
    // pCallback : 終了時に呼ぶメソッド
    public static void LoadAsync(Transform pParent, HpMasterCharacter pMstChara, System.Action<HpCharaIcon> pCallback = null)
    {
        LoadPrefab((GameObject pPrefab) =>
        {
            var pObj = GameObject.Instantiate(pPrefab) as GameObject;
            pObj.transform.SetParent(pParent, false);

            var pCharaIcon = pObj.GetComponent<HpCharaIcon>();
            pCharaIcon.mbrMstChara = pMstChara;
            pCharaIcon.LoadSprite(() =>
            {
                if (pCallback != null) pCallback(pCharaIcon);
            });
        });
    }

    // 図鑑画面読み込み時のみ使われるメソッド
	public static HpCharaIcon LoadCharaIcon(Transform pParent)
    {
		// Uses a synchronous Resources.Load, unlike LoadAsync, which goes through
		// HpResourceManager.
		GameObject pPrefab = (GameObject)(Resources.Load(c_PREFAB_PATH));
		GameObject pObj = GameObject.Instantiate(pPrefab) as GameObject;
        pObj.transform.SetParent(pParent, false);

        var pCharaIcon = pObj.GetComponent<HpCharaIcon>();
        return pCharaIcon;
    }

	// キャラのデータをセット
    public void SetCharaData(HpMasterCharacter pMstChara, System.Action pCallback = null)
    {
        // Replacing the character while an earlier load is pending causes LoadSprite to discard
        // that load's result.
        mbrMstChara = pMstChara;

        LoadSprite(() =>
        {
            if (pCallback != null) pCallback();
        });
    }

    // Chara特有情報
    [SerializeField]
    private Image imgThubnail;      // キャラのサムネイル


    // 読み込んだときのみ使われるメソッド
    private static void LoadPrefab(System.Action<GameObject> pCallback)
    {
		HpResourceManager.LoadResourceAsync<GameObject>(c_PREFAB_PATH, pCallback);
    }

    // 表示中のキャラのサムネイルを読み込む
    private void LoadSprite(System.Action pCallback)
    {
        // Remembers which character this load is for, so a late callback arriving after
        // SetCharaData switched characters does not overwrite the newer thumbnail.
        var lLoadingCharaId = mbrMstChara.keyId;
        imgThubnail.color = Color.clear; // 読み込む前に表示中のキャラのサムネイルの色を透明にする

        mbrMstChara.GetSpriteThumbnailNormal((Sprite pSprite) =>
        {
            // オブジェクトが生きていて、かつ読み込み中のキャラと現在表示中のキャラが同じなら
            if (imgThubnail && lLoadingCharaId == mbrMstChara.keyId)
            {
                imgThubnail.color = Color.white;    // 表示中のキャラのサムネイルの色を戻す
                imgThubnail.sprite = pSprite;       // スプライトを置き換え
            }

            // The callback runs even when the sprite was discarded, so callers are always
            // notified.
            if (pCallback != null) pCallback();
        }); 
    }



    private HpMasterCharacter mbrMstChara;  // 情報を保持しておく内部用の変数
}
