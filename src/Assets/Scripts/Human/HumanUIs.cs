/*
 * Wraps a pooled health-bar UI for a character. InstantiateHpUI takes one from the HpUIManager
 * found by tag and binds it to this transform at hpUIHeight. The other methods forward to that bar
 * and do nothing while none is held. RecycleHpUI returns the bar and clears the reference, so
 * later calls do nothing until InstantiateHpUI runs again.
 */
using UnityEngine;

public class HumanUIs : MonoBehaviour
{
    private HpUIManager hpUIManager;
    [HideInInspector]
    public HpUI hpUI;
    [SerializeField]
    private float hpUIHeight = 5;

    public void InstantiateHpUI(float hpPercent)
    {
        // InstantiateHpUI needs an object tagged "HpUIManager" that has an HpUIManager component.
        hpUIManager = GameObject.FindWithTag("HpUIManager").GetComponent<HpUIManager>();
        hpUI = hpUIManager.InstantiateHpUI();
        hpUI.Initialize(hpPercent, transform, hpUIHeight);
    }

    public void SetName(string playerName)
    {
        // The Unity object check also treats a destroyed HpUI as absent.
        if (hpUI)
        {
            hpUI.SetName(playerName);
        }
    }

    public void ShowName()
    {
        if (hpUI)
        {
            hpUI.ShowName();
        }
    }

    public void HideName()
    {
        if (hpUI)
        {
            hpUI.HideName();
        }
    }

    public void SetHpPercent(float hpPercent)
    {
        if (hpUI)
        {
            hpUI.SetHpPercent(hpPercent);
        }
    }

    public void SetMessage(string message)
    {
        if (hpUI)
        {
            hpUI.SetMessage(message);
        }
    }

    public void RecycleHpUI()
    {
        if (hpUI)
        {
            hpUIManager.RecycleHpUI(hpUI);
            // Clearing the reference stops a second call from handing the same instance back to
            // the pool twice.
            hpUI = null;
        }
    }

    public void Show()
    {
        if (hpUI)
        {
            hpUI.ShowHpAndName();
        }
    }

    public void Hide()
    {
        if (hpUI)
        {
            hpUI.HideHpAndName();
        }
    }
}
