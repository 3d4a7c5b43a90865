/*
 * Scrolls a UI item along x inside this RectTransform as an endless ticker, or leaves it still.
 * The first Update only runs Init, which resolves Auto mode and, for Moving, fills
 * mbrTargetRectTransforms with the target plus clones spaced behind it. Later Updates shift every
 * item and move any item that has passed the end position to just behind the rearmost one.
 * SetTickerMode clears mbrIsInit, so the next Update rebuilds everything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class HpTicker : MonoBehaviour {
    /// <summary>
    /// Init resolves Auto once into Moving or Still and overwrites tickerMode, so Auto never
    /// survives initialization.
    /// </summary>
    public enum eTickerMode { Moving, Still, Auto }
    public enum eDirection { LeftToRight = 1, RightToLeft = -1 }

    [SerializeField]
    float moveSpeed = 10.0f;
    [SerializeField]
    float itemSpace = 50;
    [SerializeField]
    eDirection direction = eDirection.LeftToRight;

    [SerializeField]
    bool isResetPosition = false;
    [SerializeField]
    RectTransform targetObject = null;
    [SerializeField]
    eTickerMode tickerMode = eTickerMode.Moving;

    /// <summary>
    /// False until Init runs; MoveTicker checks it every frame and SetTickerMode clears it to force
    /// a rebuild.
    /// </summary>
    bool mbrIsInit = false;
    bool mbrInitPosCenter = false;
    RectTransform mbrRectTransform;
    float mbrStartPosition;
    float mbrEndPosition;
    /// <summary>
    /// Index 0 is the target itself and later indices are clones placed further behind it, so index
    /// i+1 trails index i until recycling reorders them.
    /// </summary>
    List<RectTransform> mbrTargetRectTransforms = new List<RectTransform>();

    public float ActualWidth { get { return GetActualWidth(mbrRectTransform); } }
    public float HalfWidth { get { return ActualWidth * 0.5f; } }
    public int DirectionValue { get { return direction == eDirection.LeftToRight ? 1 : -1; } }

    void Update() {
        MoveTicker();
    }

    protected virtual void Init() {
        // Must come before the Auto check and CloneObjects, which read ActualWidth through this
        // field.
        mbrRectTransform = GetComponent<RectTransform>();
        // Removes clones from an earlier Init so that a rebuild does not pile up copies; the
        // target itself is kept.
        DestroyAllCloneObjects();

        // Automatic mode setting
        if (tickerMode == eTickerMode.Auto) {
            // For example, a 900-wide target in a 600-wide ticker becomes Moving, and an equal or
            // narrower one becomes Still.
            tickerMode = (GetActualWidth(targetObject) > ActualWidth) ? eTickerMode.Moving : eTickerMode.Still;
        }

        switch (tickerMode) {
            case eTickerMode.Moving:
                mbrTargetRectTransforms.Add(targetObject);
                CloneObjects();
                break;
            case eTickerMode.Still:
                if (mbrInitPosCenter) {
                    MoveCenter(targetObject);
                }
                break;
        }
        mbrIsInit = true;
    }

    void CloneObjects() {
        float targetItemWidth = GetActualWidth(targetObject);
        // Enough copies to span the ticker plus two spares: a 600-wide ticker with 250-wide items
        // gives 2 + 2 = 4 clones, five items in all.
        int cloneCount = (int)(ActualWidth / targetItemWidth) + 2;
        mbrStartPosition = GetStartPosition();
        mbrEndPosition = GetEndPosition();

        for (int i = 0; i < cloneCount; i++) {
            GameObject cloneObject = GameObject.Instantiate(targetObject.gameObject) as GameObject;
            Transform cloneTransform = cloneObject.transform;
            cloneTransform.SetParent(targetObject.parent, false);
            Vector3 tmpPosition = targetObject.localPosition;
            // Clones are placed against the travel direction: with width 250 and itemSpace 50,
            // LeftToRight clones sit at -300, -600, -900 and -1200 from the target.
            tmpPosition.x += (targetItemWidth + itemSpace) * (i + 1) * -DirectionValue;
            cloneTransform.localPosition = tmpPosition;

            mbrTargetRectTransforms.Add(cloneObject.GetComponent<RectTransform>());
        }
    }

    void MoveTicker() {
        if (!mbrIsInit) {
            // Initialization uses up this frame, so items start moving on the next Update.
            Init();
            return;
        }

        switch (tickerMode) {
            case eTickerMode.Moving: break;
            case eTickerMode.Still: return;
            case eTickerMode.Auto: default: return;
        }

        int count = mbrTargetRectTransforms.Count;
        for (int i = 0; i < count; i++) {
            int nextIndex = (i + 1) % count;
            RectTransform nextTransform = mbrTargetRectTransforms[nextIndex];
            RectTransform currentTransform = mbrTargetRectTransforms[i];
            Vector3 tmpPosition = currentTransform.localPosition;
            // Speed is moveSpeed hundreds of units per second; for example, moveSpeed 10 at 60 fps
            // moves about 16.7 units a frame.
            tmpPosition.x += Time.deltaTime * 100f * moveSpeed * DirectionValue;

            switch (direction) {
                case eDirection.LeftToRight:
                    // The item is recycled once the item trailing it has crossed the end. The
                    // second test skips an item that already sits behind its follower, such as one
                    // recycled earlier.
                    if (nextTransform.localPosition.x > mbrEndPosition || isResetPosition) {
                        if (currentTransform.localPosition.x > nextTransform.localPosition.x) {
                            // Uses positions already moved earlier in this loop, so the recycled
                            // item lands one width plus itemSpace behind the current rearmost
                            // item.
                            tmpPosition.x = mbrTargetRectTransforms.Min(item => item.localPosition.x) - GetActualWidth(currentTransform) - itemSpace;
                            isResetPosition = false;
                        }
                    }
                    break;
                case eDirection.RightToLeft:
                    if (nextTransform.localPosition.x < mbrEndPosition || isResetPosition) {
                        if (currentTransform.localPosition.x < nextTransform.localPosition.x) {
                            tmpPosition.x = mbrTargetRectTransforms.Max(item => item.localPosition.x) + GetActualWidth(currentTransform) + itemSpace;
                            isResetPosition = false;
                        }
                    }
                    break;
            }

            currentTransform.localPosition = tmpPosition;
        }
    }

    float CalcStartPosition(RectTransform tr) {
        return (GetActualWidth(tr) + itemSpace) * tr.pivot.x;
    }

    float CalcEndPosition(RectTransform tr) {
        return (GetActualWidth(tr) + itemSpace) * (1 - tr.pivot.x);
    }

    float GetEndPosition() {
        // For LeftToRight this is half the ticker width plus the item's span past its pivot: width
        // 600, item 250, space 50 and pivot 0.5 give 300 + 150 = 450. RightToLeft mirrors it to
        // the negative side.
        return (direction == eDirection.LeftToRight) ? (HalfWidth + CalcStartPosition(targetObject)) : -(HalfWidth + CalcEndPosition(targetObject));
    }

    float GetStartPosition() {
        return (direction == eDirection.LeftToRight) ? (HalfWidth + CalcEndPosition(targetObject)) * -DirectionValue : (HalfWidth + CalcStartPosition(targetObject)) * -DirectionValue;
    }

    float GetActualWidth(RectTransform tr) {
        return tr.sizeDelta.x * tr.localScale.x;
    }

    void MoveCenter(RectTransform tr) {
        Vector3 tmpPosition = tr.localPosition;

        // Offsets by the pivot so that the rect's centre lands on the parent origin: pivot 0 and
        // width 200 give x = -100, and y and z are kept.
        tr.localPosition = new Vector3((tr.sizeDelta.x * tr.localScale.x) * (tr.pivot.x - 0.5f), tmpPosition.y, tmpPosition.z);
    }

    /// <summary>
    /// The target is removed from the list before the loop so that only clones are destroyed;
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    void DestroyAllCloneObjects() {
        mbrTargetRectTransforms.Remove(targetObject);
        foreach (RectTransform tr in mbrTargetRectTransforms) {
            Destroy(tr.gameObject);
        }
        mbrTargetRectTransforms.Clear();
    }

    public void SetTickerMode(eTickerMode eMode, bool bInitPosCenter = true) {
        tickerMode = eMode;
        // bInitPosCenter only has an effect when the mode resolves to Still.
        mbrIsInit = false;
        mbrInitPosCenter = bInitPosCenter;
    }
}
