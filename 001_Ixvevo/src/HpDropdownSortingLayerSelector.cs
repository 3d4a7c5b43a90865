/*
 * Each frame, looks for the uGUI Dropdown's "Dropdown List" child, which exists only while the
 * list is open, and moves its Canvas to the chosen sorting layer so the list draws on that layer.
 */
using UnityEngine;

public class HpDropdownSortingLayerSelector : MonoBehaviour
{
    [SerializeField]
    private string sortingLayerName = "Default";

    private const string c_CHILD_COMPONENT_NAME = "Dropdown List";

    void Update()
    {
        Transform dropDownList = transform.FindChild(c_CHILD_COMPONENT_NAME);
        if (dropDownList != null)
        {
            Canvas canvas = dropDownList.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.sortingLayerName = sortingLayerName;
            }
        }
    }
}
