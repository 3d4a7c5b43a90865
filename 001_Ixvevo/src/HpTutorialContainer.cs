/*
 * Exposes the live container through the static I, which is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// チュートリアルで必要とする共通キャッシュ情報等を保持するコンテナ.
/// </summary>
public class HpTutorialContainer : MonoBehaviour
{
    /// <summary>
    /// インスタンス.
    /// </summary>
    public static HpTutorialContainer I = null;

    void Awake()
    {
        I = this;
    }

    void OnDestroy()
    {
        I = null;
    }
}
