/*
 * Plays a one-shot idol scout effect for a card and destroys itself once it is done. Load stores
 * the card id and the completion callback in static fields, then instantiates the prefab under the
 * given parent and centers its anchors. Start reads those statics on the next frame, so Load must
 * not run again before that instance has started. InitLoading shows a dialog loader and finds the
 * card, a "Work" voice line for its character and its costume of type 1. It then chains voice
 * loading into sprite loading before playing the effect. Update polls the effect and fires the
 * callback once it has finished.
 */
using System.Linq;

using UnityEngine;

public class HpRewardIdolScout : MonoBehaviour
{
    private const string c_PREFAB_PATH = "Prefab/RewardIdolScout";

    /// <summary>
    /// Shared by every instance. Load writes these fields; InitLoading, Update and
    /// FinishWithoutScene read them.
    /// </summary>
    private static int s_CardId = 0;
    private static System.Action s_OnCompleted;

    public HpIdolScout idolScoutEffect = null;

    /// <summary>
    /// Keeps the completion callback to a single call, whether it comes from Update or from
    /// FinishWithoutScene.
    /// </summary>
    private bool mbrIsCompleted = false;

    private HpMasterWords mbrScoutWord = null;
    private HpMasterCard mbrMstCard = null;

    private void OnDestroy()
    {
        // A missing match in InitLoading leaves the word null.
        if (mbrScoutWord != null)
        {
            // Releases the voice that InitLoading requested under the same file name.
            HpUIAudioPlayer.UnloadVoice(mbrScoutWord.fileName);
        }
    }

    private void Start()
    {
        ErrorCheckObject();

        Init();

        InitLoading();
    }

    private void Update()
    {
        // Advances the effect every frame; the finished check comes right after it.
        idolScoutEffect.MainUpdate();
		
        if (this != null && idolScoutEffect.GetIsFinished() && !mbrIsCompleted)
        {
            mbrIsCompleted = true;
            if (s_OnCompleted != null)
            {
                s_OnCompleted();
            }
            // Destroying the object runs OnDestroy, which unloads the voice.
            Destroy(gameObject);
        }
    }

    public static HpRewardIdolScout Load(
        Transform pParent,
        int sCardId,
        System.Action cbOnCompleted
    )
    {
        s_CardId = sCardId;
        s_OnCompleted = cbOnCompleted;

        GameObject pResource = Resources.Load<GameObject>(c_PREFAB_PATH);
        GameObject pObject = Instantiate<GameObject>(pResource);
        pObject.transform.SetParent(pParent, false);
        RectTransform pRectTransform = pObject.GetComponent<RectTransform>();
        // Center anchors place the effect relative to its parent's center.
        pRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        pRectTransform.anchorMax = new Vector2(0.5f, 0.5f);

        return pObject.GetComponent<HpRewardIdolScout>();
    }

    private void ErrorCheckObject()
    {

    }

    private void Init()
    {
        // Stays hidden until the costume sprite reaches CbOnLoadCostumeSprite.
        idolScoutEffect.gameObject.SetActive(false);
        idolScoutEffect.SetUp();
    }

    private void InitLoading()
    {
        // Either FinishWithoutScene or CbOnLoadCostumeSprite hides this loader again.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        var masters = HpMasterManager.GetMasterData<HpMasterCard>();
        mbrMstCard = masters[s_CardId];
        mbrScoutWord = HpMasterManager.GetMasterData<HpMasterWords>().Values
            .FirstOrDefault(pMstWord =>
                   pMstWord.targetId == mbrMstCard.characterId
                && pMstWord.scene == "Work"
                && pMstWord.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER)
            );
        // Takes the first costume of this card whose costume type id is 1.
        var costume = HpMasterManager.GetMasterData<HpMasterCardCostume>().Values.FirstOrDefault( pCostume =>
            pCostume.cardId == (int)mbrMstCard.keyId &&
            pCostume.GetCostumeTypeId () == 1);
        // With no voice line or no costume the effect is skipped, but the caller's callback still
        // runs.
        if (mbrScoutWord == null || costume == null)
        {
            FinishWithoutScene();
            return;
        }

        // The voice loads first and the sprite is requested only in its callback, so the effect
        // starts with both ready.
        HpUIAudioPlayer.RequestVoice(
            mbrScoutWord.fileName,
            () => {
                costume.GetSpriteStanding(CbOnLoadCostumeSprite);
            },
            gameObject.name
        );
    }

    private void FinishWithoutScene()
    {
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        // Set before Destroy, which Unity defers to the end of the frame, so an Update in between
        // cannot fire the callback a second time.
        mbrIsCompleted = true;
        if (s_OnCompleted != null)
        {
            s_OnCompleted();
        }
        Destroy(gameObject);
    }

    private void CbOnLoadCostumeSprite(Sprite pSprite)
    {
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        idolScoutEffect.SetIdol(
            mbrMstCard,
            mbrScoutWord,
            pSprite
        );

        idolScoutEffect.gameObject.SetActive(true);
        idolScoutEffect.Play();
    }
}
