/*
 * On Start, loads the scene named in loadSceneName additively on top of the current one.
 */
using UnityEngine;

public class LoadNextScene : MonoBehaviour
{
    [SerializeField]
    private string loadSceneName;

    private void Start()
    {
        Application.LoadLevelAdditive(loadSceneName);
    }
}
