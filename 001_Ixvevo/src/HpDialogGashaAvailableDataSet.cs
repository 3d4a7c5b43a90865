/*
 * Builds view data for a gacha availability dialog from a server response. The top-level set holds
 * one step per response step, and each step holds one table per item table. Each table sorts its
 * cards into buckets keyed by rarity and a changed flag, and composes a localized notice text. The
 * top set tracks a selected step and table; SetStepIndex resets the table to 0 so a stale table
 * index from another step is not reused. Indices are not range-checked here, so out-of-range
 * values throw from List or array indexing.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

public class HpDialogGashaAvailableDataSet
{
    private List<HpDialogGashaStepDataSet> mbrSteps;
    private int mbrStepIndex;
    private int mbrTableIndex;

    public HpDialogGashaAvailableDataSet( HpResponseGashaItems resp )
    {
        // mbrStepIndex stays 0 when no step is flagged isCurrent, and the last flagged step wins
        // if several are; mbrTableIndex starts at 0.
        mbrSteps = new List<HpDialogGashaStepDataSet>();
        for( int i = 0; i < resp.gashaSteps.Length; i++ )
        {
            var step = new HpDialogGashaStepDataSet( resp.gashaSteps[i] );
            mbrSteps.Add( step );
            if( resp.gashaSteps[i].isCurrent )
            {
                mbrStepIndex = i;
            }
        }
    }

    public bool IsStep()
    {
        // True only when there are two or more steps.
        return 1 < mbrSteps.Count;
    }

    public HpDialogGashaStepDataSet GetCurrentGashaStepDataSet()
    {
        return mbrSteps[mbrStepIndex];
    }

    public HpDialogGashaStepDataSet GetGashaStepDataSet( int index )
    {
        return mbrSteps[index];
    }

    public HpDialogGashaAvailableIdolDataSet GetCurrentAvailableIdolDataSet()
    {
        // Valid only while mbrTableIndex is below the current step's GetTableNum.
        return mbrSteps[mbrStepIndex].GetIdolDataSet( mbrTableIndex );
    }

    public int GetStepNum()
    {
        return mbrSteps.Count;
    }

    public int GetStepIndex()
    {
        return mbrStepIndex;
    }

    public void SetStepIndex( int index )
    {
        mbrStepIndex = index;
        SetTableIndex( 0 );
    }

    public int GetTableIndex()
    {
        return mbrTableIndex;
    }

    public void SetTableIndex( int index )
    {
        mbrTableIndex = index;
    }
}

public class HpDialogGashaStepDataSet
{
    private string mbrTabText;
    private List<HpDialogGashaAvailableIdolDataSet> mbrIdolDataSets;

    public HpDialogGashaStepDataSet( HpResponseGashaItemStep stepData )
    {
        mbrTabText = stepData.tabText;
        mbrIdolDataSets = new List<HpDialogGashaAvailableIdolDataSet>();
        for( int i = 0; i < stepData.itemTables.Length; i++ )
        {
            var idolDataSet = new HpDialogGashaAvailableIdolDataSet( stepData.itemTables[i] );
            mbrIdolDataSets.Add( idolDataSet );
        }
    }

    public HpDialogGashaAvailableIdolDataSet GetIdolDataSet( int idolDataIndex )
    {
        return mbrIdolDataSets[idolDataIndex];
    }

    public string GetTabText()
    {
        return mbrTabText;
    }

    public int GetTableNum()
    {
        return mbrIdolDataSets.Count;
    }
}

public class HpDialogGashaAvailableIdolDataSet
{
    private string mbrTabText;
    private HpResponseGashaItemsRarity[] mbrAvailableProbabilities;
    private List<HpResponseGashaItemsCard>[] mbrAvailableCards;
    private string mbrInformation;

    public HpDialogGashaAvailableIdolDataSet( HpResponseGashaItem itemData )
    {
        mbrTabText = itemData.tabText;

        // Rarities with zero or negative probability are dropped, so GetRarityProbabilitiesLength
        // counts only positive shares.
        mbrAvailableProbabilities = itemData.probabilities.Where( ( rarity ) => 0 < rarity.probPercent ).ToArray();

        // Two buckets per eRARITY name: even slots for normal cards, odd slots for change-only
        // cards, the layout CalcRarityIndex addresses.
        mbrAvailableCards = new List<HpResponseGashaItemsCard>[Enum.GetNames( typeof( HpDef.eRARITY ) ).Length * 2];
        for( int i = 0; i < mbrAvailableCards.Length; i++ )
        {
            mbrAvailableCards[i] = new List<HpResponseGashaItemsCard>();
        }

        for( int i = 0; i < itemData.items.Length; i++ )
        {
            var card = itemData.items[i];
            // A card's rarity and change-only flag come from the card master looked up by cardId,
            // not from the response entry.
            var cardMasters = HpMasterManager.GetMasterDataCard();
            var cardMaster = cardMasters[card.cardId];
            int index = CalcRarityIndex( cardMaster.rarity, cardMaster.IsChangeOnly() );
            mbrAvailableCards[index].Add( card );
        }

        BuildInformationText( itemData.cautionText );
    }

    /// <summary>
    /// Arrays are taken as given with no filtering, so rarityProbabilities may contain zero entries
    /// and cards must already be laid out in CalcRarityIndex order.
    /// </summary>
    public HpDialogGashaAvailableIdolDataSet( string tabText, HpResponseGashaItemsRarity[] rarityProbabilities, List<HpResponseGashaItemsCard>[] cards, string information )
    {
        mbrTabText = tabText;
        mbrAvailableProbabilities = rarityProbabilities;
        mbrAvailableCards = cards;
        BuildInformationText( information );
    }

    public string GetTabText()
    {
        return mbrTabText;
    }

    public string GetInformation()
    {
        return mbrInformation;
    }

    public int GetRarityProbabilitiesLength()
    {
        return mbrAvailableProbabilities.Length;
    }

    public HpResponseGashaItemsRarity GetRarity( int index )
    {
        return mbrAvailableProbabilities[index];
    }

    public int GetCardNumSpecifiedRarity( int rarity, bool isChanged )
    {
        int index = CalcRarityIndex( rarity, isChanged );
        return mbrAvailableCards[index].Count;
    }

    public HpResponseGashaItemsCard GetGashaCard( int rarity, bool isChanged, int index )
    {
        int i = CalcRarityIndex( rarity, isChanged );
        return mbrAvailableCards[i][index];
    }

    public static int CalcRarityIndex( int rarity, bool isChanged )
    {
        // Interleaves the flag into the index: rarity 2 gives 4 when normal and 5 when changed.
        // The rarity must be below the eRARITY name count to fit the bucket array.
        return isChanged ? rarity * 2 + 1 : rarity * 2;
    }

    private void BuildInformationText( string information )
    {
        var text = new StringBuilder();

        // The text is built in a fixed order: probability header, per-rarity changed notices, the
        // caution text if any, then the overlap notice.
        text.AppendLine( HpLocalizeManager.GetMessage( "gasha/available_idol_notice_probability" ).message );

        // Four slots per flag, so a probability entry with a rarity of 4 or more throws
        // IndexOutOfRangeException.
        bool[] isEnabledNormal = new bool[4];
        bool[] isEnabledChanged = new bool[4];
        for( int i = 0; i < isEnabledNormal.Length; i++ )
        {
            isEnabledNormal[i] = false;
            isEnabledChanged[i] = false;
        }
        for( int i = mbrAvailableProbabilities.Length - 1; 0 <= i; i-- )
        {
            // This check matters for the second constructor, which does not drop zero
            // probabilities.
            if( 0 < mbrAvailableProbabilities[i].probPercent )
            {
                int rarity = mbrAvailableProbabilities[i].rarity;
                if( mbrAvailableProbabilities[i].isChanged )
                {
                    isEnabledChanged[rarity] = true;
                }
                else
                {
                    isEnabledNormal[rarity] = true;
                }
            }
        }
        // Rarities are walked from the highest index down, so notices appear in that order. Only
        // rarities with a changed probability produce a line: changed plus normal uses the changed
        // notice, changed alone uses changed_only, and normal-only rarities add nothing because jp
        // stays null.
        for( int i = isEnabledNormal.Length - 1; 0 <= i; i-- )
        {
            string rarity = ( (HpDef.eRARITY) i ).ToString();
            string jp = null;
            if( isEnabledChanged[i] )
            {
                if( isEnabledNormal[i] )
                {
                    jp = HpLocalizeManager.GetMessage( "gasha/available_idol_notice_changed" ).message;
                }
                else
                {
                    jp = HpLocalizeManager.GetMessage( "gasha/available_idol_notice_changed_only" ).message;
                }
            }
            if( !string.IsNullOrEmpty( jp ) )
            {
                // Placeholder 0 receives the eRARITY name, and placeholder 1 the same name with
                // "+" appended.
                text.AppendLine( string.Format( jp, rarity, rarity + "+" ) );
            }
        }

        if( !string.IsNullOrEmpty( information ) )
        {
            // Only the exact spellings <br> and <BR> become line breaks; mixed case such as <Br>
            // is kept as typed.
            string buf = information.Replace( "<br>", Environment.NewLine ).Replace( "<BR>", Environment.NewLine );
            text.AppendLine( buf );
        }

        // Appended whether or not any caution text was present, so it is always the last line.
        text.AppendLine( HpLocalizeManager.GetMessage( "gasha/available_idol_notice_idol_overlap" ).message );

        mbrInformation = text.ToString();
    }
}
