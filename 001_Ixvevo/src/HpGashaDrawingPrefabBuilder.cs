/*
 * Loads the gasha effect prefabs from Resources without blocking. As each one finishes, it is
 * instantiated under effectContainer and its controller component is passed to
 * HpScreenGashaDrawing.I. Build uses its two flags to choose the effect types and starts one
 * LoadAsync per type, keeping each request in mbrLoadRequests. UpdateState must then be called
 * repeatedly to turn finished requests into objects, and IsDone turns true once that dictionary is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Gashaで使われる Prefab をロードし、作成する責務をもつクラス。
/// </summary>
public class HpGashaDrawingPrefabBuilder : MonoBehaviour
{
    /// <summary>
    /// Gashaで使われる Prefab の種別を表す Enum 。
    /// </summary>
    private enum eEFFECT_TYPE
    {
        NORMAL_TITLE,
        PLATINUM_TITLE,
        ZOOM_IN,
        OPEN_CARD,
        CONTENTS,
        END,
    }

    /// <summary>
    /// Prefab の種別に対する Prefab のパスを定義した、定数辞書。
    /// </summary>
    private readonly Dictionary<eEFFECT_TYPE, string> mbrPrefabPath = new Dictionary<eEFFECT_TYPE, string>()
    {
        { eEFFECT_TYPE.NORMAL_TITLE, "Gasha/NormalTitleEffect" },
        { eEFFECT_TYPE.PLATINUM_TITLE, "Gasha/PlatinumTitleEffect" },
        { eEFFECT_TYPE.ZOOM_IN, "Gasha/ZoomInEffect" },
        { eEFFECT_TYPE.OPEN_CARD, "Gasha/OpenCardEffect" },
        { eEFFECT_TYPE.CONTENTS, "Gasha/Contents" },
        { eEFFECT_TYPE.END, "Gasha/EndEffect" },
    };

    /// <summary>
    /// Prefab 読み込みのインスタンス。ロード完了と同時に値が削除される。
    /// </summary>
    private Dictionary<eEFFECT_TYPE, ResourceRequest> mbrLoadRequests = new Dictionary<eEFFECT_TYPE, ResourceRequest>();

    /// <summary>
    /// ガシャをプレイするのに必要な Prefab を Resource からロードする。
    /// </summary>
    public void Build(bool isStoneGasha, bool isSingleGasha)
    {
        // A stone gasha gets the platinum title, plus the contents effect for multi draws only.
        // Every other gasha gets the normal title. ZOOM_IN, OPEN_CARD and END are added in all
        // cases, so a stone multi draw queues five loads and a normal draw four.
        var loadList = new List<eEFFECT_TYPE>();

        if (isStoneGasha)
        {
            loadList.Add(eEFFECT_TYPE.PLATINUM_TITLE);
            if (!isSingleGasha)
            {
                loadList.Add(eEFFECT_TYPE.CONTENTS);
            }
        }
        else
        {
            loadList.Add(eEFFECT_TYPE.NORMAL_TITLE);
        }
        loadList.Add(eEFFECT_TYPE.ZOOM_IN);
        loadList.Add(eEFFECT_TYPE.OPEN_CARD);
        loadList.Add(eEFFECT_TYPE.END);

        foreach (var eType in loadList)
        {
            // Dictionary.Add throws on a duplicate key, so Build must not run again while a
            // request for the same type is still pending.
            this.mbrLoadRequests.Add(eType, Resources.LoadAsync(this.mbrPrefabPath[eType]));
        }
    }

    /// <summary>
    /// ロード状態を更新する。ロード完了した Prefab があれば、ロード対象からは外す。
    /// Prefab は Instantiate して親オブジェクトの子として登録する。
    /// 親オブジェクトは別途 Scene に登録しておくこと。
    /// </summary>
    public void UpdateState()
    {
        // The keys are copied to an array first because entries are removed inside the loop, which
        // is not allowed while enumerating the dictionary itself.
        var eTypes = this.mbrLoadRequests.Keys.ToArray();

        foreach (var eType in eTypes)
        {
            var request = this.mbrLoadRequests[eType];
            if (request.isDone)
            {
                this.CreateObject(eType, request);
                this.mbrLoadRequests.Remove(eType);
            }
        }
    }

    /// <summary>
    /// ロードが完了しているかを返す。
    /// </summary>
    public bool IsDone()
    {
        return !this.mbrLoadRequests.Any();
    }

    /// <summary>
    /// 指定した Prefab の種別に基づき、Prefab を Instantiate し、親に登録する。
    /// </summary>
    /// <param name="effectType">Prefabの種別</param>
    /// <param name="request">LoadAsync()でロードされた Prefab</param>
    private void CreateObject(eEFFECT_TYPE effectType, ResourceRequest request)
    {
        var obj = Instantiate((GameObject)request.asset);
        // SetParent keeps the world transform by default, so scale and local position are reset
        // afterwards to place the effect at the container's origin.
        obj.transform.SetParent(this.effectContainer);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        switch (effectType)
        {
            case eEFFECT_TYPE.NORMAL_TITLE:
            case eEFFECT_TYPE.PLATINUM_TITLE:
                HpScreenGashaDrawing.I.SetTitleEffectController(obj.GetComponent<HpScreenGashaTitleEffect>());
                break;
            case eEFFECT_TYPE.ZOOM_IN:
                HpScreenGashaDrawing.I.SetZoomInEffectController(obj.GetComponent<HpScreenGashaZoomInIdleEffect>());
                break;
            case eEFFECT_TYPE.CONTENTS:
                HpScreenGashaDrawing.I.SetContentsEffectController(obj.GetComponent<HpScreenGashaShowContentsEffect>());
                break;
            case eEFFECT_TYPE.OPEN_CARD:
                HpScreenGashaDrawing.I.SetOpenCardEffectController(obj.GetComponent<HpScreenGashaOpenCardEffect>());
                break;
            case eEFFECT_TYPE.END:
                // Unlike the other types, which take the component on the root object, the END
                // controller is searched for in children, including inactive ones.
                HpScreenGashaDrawing.I.SetEndEffectController(obj.GetComponentInChildren<HpUnityAnimation>(true));
                break;
        }
    }

    /// <summary>
    /// Gasha 関連の Prefab の親として機能する GameObject.
    /// </summary>
    public Transform effectContainer;
}
