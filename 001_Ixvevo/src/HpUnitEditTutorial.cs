/*
 * Holds the current unit-edit tutorial step in a static instance I, set in Awake and cleared in
 * OnDestroy, so the deck and idol list tutorials can read and advance it.
 */
using UnityEngine;

public class HpUnitEditTutorial : MonoBehaviour
{
    public enum eUNIT_EDIT_TUTORIAL
    {
        SELECT_DECK_TYPE = 0,
        SELECT_CENTER_IDOL_POSITION,
        SELECT_IDOL,
        AUTO_EDIT,
    }

    public static HpUnitEditTutorial I = null;

    public eUNIT_EDIT_TUTORIAL currentState;

    void Awake() 
    {
        HpUnitEditTutorial.I = this;
    }

    void OnDestroy() 
    {
        HpUnitEditTutorial.I = null;
    }

    public void SetCurrentState( eUNIT_EDIT_TUTORIAL state )
    {
        this.currentState = state;
    }
}
