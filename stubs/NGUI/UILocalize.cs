// Stand-in for NGUI's UILocalize (NGUI not available here): sets its UILabel's text to Localization's text for key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    [System.NonSerialized] private bool mStarted;

    // 同 NGUI：改 key 不会立刻刷新，要等重新启用（或语言切换）
    private void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    private void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    // Localization.language 改变时广播
    private void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
