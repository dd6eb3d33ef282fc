/*
 * Empties the linked UIInput's text when ClearInput is called.
 */
using UnityEngine;

public class ClearUIInput : MonoBehaviour
{
    [SerializeField]
    private UIInput uiInput;

    public void ClearInput()
    {
        uiInput.value = string.Empty;
    }
}
