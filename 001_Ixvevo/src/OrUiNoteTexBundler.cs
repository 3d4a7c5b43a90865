/*
 * Holds a public list of note sprites that can be assigned in the Inspector or by other code; its
 * only behavior is Start calling _ErrorCheck.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class OrUiNoteTexBundler : MonoBehaviour
{
    //----------------
    // 公開.
    //----------------

    public List<Sprite> pNoteTexList = null;



    //
    // 基本処理.
    //

    /* Awake.
     */
    public void Awake()
    {
    }
    
    /* OnDestroy.
     */
    public void OnDestroy()
    {
    }

    /* Start.
     */
    private void Start()
    {
        _ErrorCheck();
    }

    /* エラーチェック.
     */
    private void _ErrorCheck()
    {
    }
}
