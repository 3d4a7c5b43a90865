/*
 * Base for work-group screen tutorials that picks a per-week handler from the quest model's week
 * number. Initialize must run before TutorialCheck or IsWeekNumber, because both read the quest
 * model it fetches; weeks other than 1 to 4 run no handler. ProcessEnd by default just calls its
 * callback, and subclasses may queue steps before it.
 */
using UnityEngine;

public abstract class HpScreenTutorialWorkGroupBase : HpScreenTutorialBase
{
    private HpWorkPartQuestModel    mbrQuestModel   = null;

    public virtual void ProcessEnd( System.Action pCallback )
    {
        if( pCallback != null ){ pCallback(); }
    }

    public void Initialize()
    {
        this.mbrQuestModel  = HpScreenWorkGroup.I.GetQuestModel();
    }

    public void TutorialCheck()
    {
        if(HpTutorialManager.IsInTutorial() == false)
        {
            return;
        }

        if( this.IsWeekNumber( 1 ) )
        {
            this.Process1stWeek();
        }
        else if( this.IsWeekNumber( 2 ) )
        {
            this.Process2ndWeek();
        }
        else if( this.IsWeekNumber( 3 ) )
        {
            this.Process3rdWeek();
        }
        else if( this.IsWeekNumber( 4 ) )
        {
            this.Process4thWeek();
        }
    }

    protected virtual void Process1stWeek(){}
    protected virtual void Process2ndWeek(){}
    protected virtual void Process3rdWeek(){}
    protected virtual void Process4thWeek(){}

    protected bool IsWeekNumber( int sWeekNum )
    {
        // Recomputes the week on each call, so TutorialCheck may query the model up to four times.
        int weekNum = this.mbrQuestModel.CalcWeekNumber();
        return ( weekNum == sWeekNum )? true : false;
    }
}
