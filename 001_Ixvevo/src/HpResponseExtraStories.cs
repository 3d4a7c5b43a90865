/*
 * Models extra stories as a list of stories, each holding dramas and item-drama event data, with
 * Copy methods that rebuild the object tree. A story copy makes new drama objects, so edits to a
 * copy do not reach the source. HpExtraDrama stores only an id and a time window. Its priority,
 * event id, event type and post-end release rule are read from the drama master on every call,
 * while start and end checks compare its stored times with the client clock.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// エクストラストーリー情報
/// </summary>
[System.Serializable]
public class HpResponseExtraStories {
    public List<HpResponseExtraStory> extraStories = new List<HpResponseExtraStory>();

    /// <summary>
    /// コピーを作成する
    /// </summary>
    /// <returns>コピー</returns>
    public HpResponseExtraStories Copy() {
        // Each story is copied through its own Copy, so the result shares no story or drama
        // objects with this instance.
        HpResponseExtraStories extra = new HpResponseExtraStories();

        for (int i = 0; i < this.extraStories.Count; i++) {
            extra.extraStories.Add(this.extraStories[i].Copy());
        }

        return extra;
    }
}

/// <summary>
/// エクストラストーリー情報
/// </summary>
[System.Serializable]
public class HpResponseExtraStory {
    public int id;
    public string title = string.Empty;
    public string imagePath = string.Empty;
    public int displayType;
    public List<HpExtraDrama> dramas = new List<HpExtraDrama>();

    /// <summary>
    /// エクストラストーリーのドラマを取得する
    /// </summary>
    /// <param name="index">インデックス</param>
    public HpExtraDrama GetExtraDrama(int index) {
        // The checks cover a null list and a null entry, not the index. An index outside 0 to
        // Count-1 still throws ArgumentOutOfRangeException.
        if (this.dramas != null && this.dramas[index] != null) {
            return this.dramas[index];
        }

        return null;
    }

    /// <summary>
    /// コピーを作成する
    /// </summary>
    /// <returns>コピー</returns>
    public HpResponseExtraStory Copy() {
        // displayType is copied along with the other stored fields.
        HpResponseExtraStory extra = new HpResponseExtraStory();

        extra.id = this.id;
        extra.displayType = this.displayType;
        extra.title = this.title;
        extra.imagePath = this.imagePath;
        // Each drama goes through HpExtraDrama.Copy, which carries only id, startAt and endAt;
        // everything else is read from master data on demand.
        for (int i = 0; i < this.dramas.Count; i++) {
            extra.dramas.Add(this.dramas[i].Copy());
        }

        return extra;
    }
}

/// <summary>
/// アイテムドラマ用の情報
/// </summary>
[System.Serializable]
public class HpExtraItemDramaEvent {
    public int id;
    public string type = string.Empty; // アイテムドラマかを判定する
    public int itemId; // アイテムの種類のID
    public int requiringItemCount; // 必要なアイテムの所持数
    public string releaseDialogMessageFormat = string.Empty; // 解放ダイアログのメッセージフォーマット

    /// <summary>
    /// アイテムドラマか
    /// </summary>
    /// <returns>アイテムドラマか</returns>
    public bool IsItemDrama() {
        // String == compares ordinally and case-sensitively, so only an exact match with the
        // ITEM_EVENT string counts as an item drama.
        return this.type == HpDef.ConvertCharagekiEventTypeToString(HpDef.eCHARAGEKI_EVENT.ITEM_EVENT);
    }

    /// <summary>
    /// コピーを作成する
    /// </summary>
    /// <returns>コピー</returns>
    public HpExtraItemDramaEvent Copy() {
        // Every field is a value type or an immutable string, so a field-by-field copy gives an
        // independent object.
        HpExtraItemDramaEvent itemExtra = new HpExtraItemDramaEvent();
        itemExtra.id = this.id;
        itemExtra.type = this.type;
        itemExtra.itemId = this.itemId;
        itemExtra.requiringItemCount = this.requiringItemCount;
        itemExtra.releaseDialogMessageFormat = this.releaseDialogMessageFormat;

        return itemExtra;
    }
}

/// <summary>
/// エクストラドラマ情報
/// </summary>
[System.Serializable]
public class HpExtraDrama {
    public int id;
    /// <summary>
    /// IsStart and IsEnd compare these with HpDef.GetCurrentClientTime(), so they must use the same
    /// time unit as that value.
    /// </summary>
    public long startAt;
    public long endAt;

    /// <summary>
    /// 優先度を取得する
    /// </summary>
    /// <returns>優先度</returns>
    public int GetPriority() {
        // Each master-backed getter calls GetMasterDrama afresh rather than caching the entry.
        HpMasterDrama drama = this.GetMasterDrama();

        return drama.priority;
    }

    /// <summary>
    /// イベントIDを取得する
    /// </summary>
    /// <returns>イベントID</returns>
    public int GetEventId() {
        HpMasterDrama drama = this.GetMasterDrama();

        return drama.eventId;
    }

    /// <summary>
    /// イベントタイプを判定する
    /// </summary>
    /// <param name="eEvent">参照するイベント</param>
    /// <returns>判定結果</returns>
    public bool IsEventType(HpDef.eCHARAGEKI_EVENT eEvent) {
        HpMasterDrama drama = this.GetMasterDrama();

        bool wBool = drama.eventType == HpDef.ConvertCharagekiEventTypeToString(eEvent);

        return wBool;
    }


    /// <summary>
    /// イベントタイプが未指定かを判定する
    /// </summary>
    /// <returns>イベントタイプが未指定か</returns>
    public bool IsNotSpecifiedEventType() {
        HpMasterDrama drama = this.GetMasterDrama();

        bool wBool = string.IsNullOrEmpty(drama.eventType);

        return wBool;
    }

    /// <summary>
    /// 開始期間かを判定する
    /// </summary>
    /// <returns>開始期間か</returns>
    public bool IsStart() {
        //開始時間よりも現在時刻が上か
        return this.startAt <= HpDef.GetCurrentClientTime();
    }

    /// <summary>
    /// 終了期間かを判定する
    /// </summary>
    /// <returns>終了期間か</returns>
    public bool IsEnd() {
        //終了時間よりも現在時刻が下か
        return this.endAt < HpDef.GetCurrentClientTime();
    }

    /// <summary>
    /// 終了後に解放できるドラマか
    /// </summary>
    /// <returns>終了後に解放できるドラマか</returns>
    public bool CanReleaseAfterEnd() {
        HpMasterDrama drama = this.GetMasterDrama();

        // A master requiringItemCount of -1 marks a drama that cannot be released after its end.
        // Any other value, including 0, allows release.
        bool wBool = drama.requiringItemCount != -1;

        return wBool;
    }

    /// <summary>
    /// 今解放できるドラマか
    /// </summary>
    /// <returns>解放できるドラマか</returns>
    public bool CanReleaseAtNow() {
        // Example: with endAt in the past, requiringItemCount 3 gives true and -1 gives false.
        // IsStart is not consulted, so a drama that has not started yet also returns true.
        return this.IsEnd() == false || this.CanReleaseAfterEnd();
    }

    /// <summary>
    /// コピーを作成する
    /// </summary>
    /// <returns>コピー</returns>
    public HpExtraDrama Copy() {
        HpExtraDrama drama = new HpExtraDrama();
        drama.id = this.id;
        drama.startAt = this.startAt;
        drama.endAt = this.endAt;

        return drama;
    }

    /// <summary>
    /// マスタードラマの内容を取得する
    /// </summary>
    /// <returns>マスタードラマ</returns>
    private HpMasterDrama GetMasterDrama() {
        Dictionary<int, HpMasterDrama> drama = HpMasterManager.GetMasterDramas();
        // The indexer on Dictionary throws KeyNotFoundException for an id missing from master
        // data, and every master-backed method above passes that on.
        HpMasterDrama _drama = drama[this.id];

        return _drama;
    }
}
