using UnityEngine;

public class SurviverCountAndSettingButton : MonoBehaviour
{
    /// <summary>
    /// Both callbacks are empty, so this component does nothing at runtime.
    /// </summary>
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
