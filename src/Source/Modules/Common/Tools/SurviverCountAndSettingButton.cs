using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SurviverCountAndSettingButton : MonoBehaviour
{
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
