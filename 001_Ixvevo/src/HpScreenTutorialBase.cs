/*
 * Base class for tutorial screens. Subclasses fill tutorialActionQueue with steps and call
 * PlayTutorial, which runs them one at a time. Each step receives a continuation, and the next
 * step starts only when that continuation is called, so a step can wait on a timer, a click or a
 * network reply. After the last step, the callback given to PlayTutorial runs. The other helpers
 * forward to HpTutorialManager.I, and the static ShowDescription builds an image-description
 * dialog from master data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class HpScreenTutorialBase : MonoBehaviour
{
    private const string c_TUTORIAL_DESCRIPTION_TYPE = "Tutorial";


    /// <summary>
    /// A step that never calls its continuation halts the chain. PlayTutorial does not clear this
    /// queue, so the shown subclass clears it before enqueuing a new sequence.
    /// </summary>
    protected Queue<Action<Action>> tutorialActionQueue = new Queue<Action<Action>>();
    protected Action onTutorialPlayFinish = null;






    public static void ShowDescription(int eventId, Action onFinish = null)
    {
        List<HpMasterDescriptions> descriptions
            = HpMasterManager.GetMasterData<HpMasterDescriptions>().Values
                .Where(desc => desc.eventType == c_TUTORIAL_DESCRIPTION_TYPE && desc.eventId == eventId)
                .ToList();
        
        // Sorting by keyId fixes the page order. The sprite paths come from this sorted list, so
        // index i means the same row in the paths, sprites and descriptions.
        descriptions = descriptions.OrderBy(desc => desc.keyId).ToList();

        List<HpDescriptionSet> descriptionSets = new List<HpDescriptionSet>();

        List<string> spritePaths = descriptions.Select(desc => desc.imagePath).ToList();

        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        HpSpriteManager.RequestSprites(spritePaths, (sprites) =>
        {
            for (int i = 0; i < spritePaths.Count; i++)
            {
                // This relies on the callback's sprite list holding at least as many entries as
                // were requested, in request order.
                descriptionSets.Add(new HpDescriptionSet(sprites[i], descriptions[i].description));
            }

            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
            HpDialogImageDescription.I.SetImageDescriptionData(descriptionSets);
            // The sprites are released only once the dialog has closed, and only then does
            // onFinish run.
            HpDialogImageDescription.I.dialogComponent.SetOnPopDownEnd(() =>
            {
                // スプライト参照をリリース
                for (int i = 0; i < descriptionSets.Count; i++)
                {
                    descriptionSets[i].DestroySprite();
                }
                
                if (onFinish != null)
                {
                    onFinish();
                }
            });
        });
    }


    protected void ShowTutorialExplanation(int setId, Action onFinishExplanation)
    {
        HpTutorialManager.I.ShowTutorialExplanation(setId, onFinishExplanation);
    }

    protected void ShowFocusingPointer(GameObject target, Vector3 pointerDirection)
    {
        HpTutorialManager.I.ShowFocusingPointer(target, pointerDirection);
    }

    protected void ShowFocusingPointer(Vector3 targetPos, Vector3 pointerDirection)
    {
        HpTutorialManager.I.ShowFocusingPointer(targetPos, pointerDirection);
    }

    protected void HideFingerPointer()
    {
        HpTutorialManager.I.HidePointer();
    }

    protected void PlayTutorial(Action onFinish = null)
    {
        onTutorialPlayFinish = onFinish;

        CheckNextTutorialAction();
    }

    protected void ShowDragDropAnimation(Vector3 positionFrom, Vector3 positionTo)
    {
        HpTutorialManager.I.ShowDragDropAnimation(positionFrom, positionTo);
    }
    

    private void CheckNextTutorialAction()
    {
        if (tutorialActionQueue.Count > 0)
        {
            var action = tutorialActionQueue.Dequeue();

            // When a step calls its continuation at once, this recursion goes one call deeper for
            // each step.
            action(CheckNextTutorialAction);
        }
        else if (onTutorialPlayFinish != null)
        {
            onTutorialPlayFinish();
        }
    }
}
