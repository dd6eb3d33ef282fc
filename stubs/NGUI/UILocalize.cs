// Stand-in for NGUI's UILocalize (NGUI not available here): sets its UILabel's text to Localization's text for key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    [System.NonSerialized] private bool mStarted;

    // As in NGUI: a changed key shows only when enabled again (or the language changes)
    private void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    private void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    // Broadcast when Localization.language changes
    private void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
