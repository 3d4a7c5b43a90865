/*
 * Builds one button per exchange category by cloning a template, ordered by priority from highest
 * to lowest. It keeps the buttons by category ID so it can switch the selected toggle and refresh
 * the new icons. Initialize must run first, because it creates the dictionary the other methods
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenExchangeCategoryView : MonoBehaviour {

    [SerializeField]
    private GameObject buttonBaseObject;

    Dictionary<long, HpScreenExchangeCategoryButtonView> mbrButtonDict;

    public void Initialize( HpExchangeData pData, Action<long> pOnSelectCategory ) {

        ErrorCheck();

        InitializeCategoryButtons( pData.categories, pOnSelectCategory );
    }

    public void SelectCategory( long sCategoryId ) {

        // Every button is toggled, on only when its key matches, so an unknown ID leaves all
        // buttons off.
        for( int i = 0; i < mbrButtonDict.Count; i ++ ) {
            var keyValuePair = mbrButtonDict.ElementAt( i );
            keyValuePair.Value.SwitchToggle( keyValuePair.Key == sCategoryId );
        }
    }

    public void UpdateCategoryBrowsedState( HpExchangeData pData ) {
        for( int i = 0; i < pData.categories.Count; i ++ ) {
            HpExchangeCategoryData data = pData.categories[i];
            // Looks up by category ID, so a category that had no button at Initialize makes the
            // indexer throw.
            mbrButtonDict[data.master.keyId].SetNewIconActive( data.HasUpdatedList() );
        }
    }

    void InitializeCategoryButtons( List<HpExchangeCategoryData> pCategories, Action<long> pOnSelectCategory ) {

        // The sort builds a new list, so the caller's list keeps its order; priorities 1, 5, 3
        // become 5, 3, 1.
        pCategories = pCategories.OrderByDescending( pCategory => pCategory.master.priority ).ToList();

        mbrButtonDict = new Dictionary<long, HpScreenExchangeCategoryButtonView>();

        for( int i = 0; i < pCategories.Count; i ++ ) {
            HpExchangeCategoryData data = pCategories[i];
            long lCategoryId = data.master.keyId;
            var button = CreateNewButton();
            // lCategoryId is declared inside the loop, so each button passes its own category ID.
            button.SetButtonCallback( () => { pOnSelectCategory( lCategoryId ); } );
            button.SetButtonText( data.master.title );

            button.SetNewIconActive( data.HasUpdatedList() );

            // A duplicate category ID makes Add throw.
            mbrButtonDict.Add( lCategoryId, button );
        }

        // The template is hidden only after cloning, so the clones keep their active state.
        buttonBaseObject.SetActive( false );
    }

    HpScreenExchangeCategoryButtonView CreateNewButton() {

        // Each clone goes under the template's parent with unit scale at the local origin.
        var newButtonObject = GameObject.Instantiate( buttonBaseObject );
        newButtonObject.transform.SetParent( buttonBaseObject.transform.parent );
        newButtonObject.transform.localScale = Vector3.one;
        newButtonObject.transform.localPosition = Vector3.zero;

        return newButtonObject.GetComponent<HpScreenExchangeCategoryButtonView>();
    }

    void ErrorCheck() {
        
    }
}
