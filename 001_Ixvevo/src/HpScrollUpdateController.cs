using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives CustomUpdate on every registered item from this component's single Update.
/// </summary>
public class HpScrollUpdateController : MonoBehaviour
{
    public List<HpInfiniteScrollListItemWithDownload> Items = new List<HpInfiniteScrollListItemWithDownload>();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Count is read on each pass, so the list must not be changed from inside CustomUpdate.
        for (int i = 0; i < Items.Count; i++)
        {
            Items[i].CustomUpdate();
        }
    }
}
