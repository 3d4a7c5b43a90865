/*
 * Lists a quest's missions by title, one per slot, swapping in a completed sprite for finished
 * ones, or shows an error object when there are no missions. The quest comes from SetInputParam.
 * If none was given and a produce part is running, the current produce quest is used. The three
 * inspector lists are indexed together by slot number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpDialogQuestMissionDetail : MonoBehaviour
{
    [SerializeField]
    private HpDialog    thisDialog  = null;

    [SerializeField]
    private HpButton buttonClose = default;

    [SerializeField]
    private Sprite  spriteCompleted = null;

    //Parent Object
    [SerializeField]
    private GameObject  mainObject  = null;

    [SerializeField]
    private GameObject  errorMessageObject  = null;

    [Header("mission image objects")]
    [SerializeField]
    private List<Image> questMissionImageList   = new List<Image>();

    [Header("mission description objects")]
    [SerializeField]
    private List<Text>  questMissionDescTextList    = new List<Text>();

    [Header("Actual text parent object")]
    [SerializeField]
    private List<GameObject>    questMissionDescObject  = new List<GameObject>();

    private static HpResponseAreasQuest s_quest = null;

    public static void SetInputParam(HpResponseAreasQuest quest)
    {
        s_quest = quest;
    }

    public void OnDestroy()
    {
        s_quest = null;
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // initialize buttons
        buttonClose.OnClickUp(this.CbClose);

        // if quest isn't defined, quest will set with current produce part
        if (s_quest == null && HpProducePartManager.IsProducing())
        {
            s_quest = HpProducePartManager.GetQuestData();
        }

        // if quest mission doesn't exist, will show error message
        if (s_quest != null  && s_quest.missions.Count > 0)
        {
            ToggleDialog(true);
            // The slot count limits what is shown. For example, with 3 slots and 2 missions, slots
            // 0 and 1 are filled and slot 2 is hidden and emptied; missions beyond the slot count
            // are not shown.
            for (int i = 0; i < questMissionDescTextList.Count; i++)
            {
                if (s_quest.missions.Count > i)
                {
                    //Clear Keyword
                    questMissionDescObject[i].gameObject.SetActive(true);

                    questMissionDescTextList[i].text = s_quest.missions[i].title;

                    if (s_quest.missions[i].isCompleted)
                    {
                        // Incomplete missions keep whatever sprite the image already has.
                        questMissionImageList[i].sprite = spriteCompleted;
                    }
                }
                else
                {
                    //Clear Keyword
                    questMissionDescObject[i].gameObject.SetActive(false);

                    questMissionDescTextList[i].text = string.Empty;
                }
            }
        }
        else
        {
            ToggleDialog(false);
        }
    }


    /// <summary>
    /// Close
    /// CBs
    /// </summary>
    public void CbClose()
    {
        thisDialog.CloseDialog();
    }

    private void ToggleDialog(bool isQuestMissionExist)
    {
        // Exactly one of the main content and the error message is active.
        if (isQuestMissionExist)
        {
            mainObject.SetActive(true);
            errorMessageObject.SetActive(false);
        }
        else
        {
            mainObject.SetActive(false);
            errorMessageObject.SetActive(true);
        }
    }
};
