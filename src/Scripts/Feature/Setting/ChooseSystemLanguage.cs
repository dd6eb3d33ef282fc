/*
 * Awake always sets the language to Simplified Chinese. SetLanguage chooses from the device
 * instead, Chinese systems to Simplified Chinese and all others to English, but only while the
 * "SetLanguageOnce" pref is 0, and then sets that pref to 1.
 */
using UnityEngine;

public class ChooseSystemLanguage : MonoBehaviour
{
    private void Awake()
    {
        Localization.language = "简体中文";
    }

    private void SetLanguage()
    {
        if (PlayerPrefs.GetInt("SetLanguageOnce", 0) == 0)
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                    Localization.language = "简体中文";
                    PlayerPrefs.SetInt("SetLanguageOnce", 1);
                    break;
                default:
                    Localization.language = "English";
                    PlayerPrefs.SetInt("SetLanguageOnce", 1);
                    break;
            }
        }
    }
}
