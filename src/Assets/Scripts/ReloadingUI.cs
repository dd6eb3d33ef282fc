/*
 * A radial reload indicator whose fill drains from 1 to 0 over a given time, then hides itself.
 */
using UnityEngine;

public class ReloadingUI : MonoBehaviour
{

    [SerializeField]
    private UISprite uiSprite;
    private bool isAuto;
    private float speed;
    [SerializeField]
    private float value = 1f;
    private float startTime;
    private float time;
    /*
     * Code for changing the slider value:
     */
    public void SetPercent_Auto(float _time) {
        startTime = Time.time;
        time = _time;
        gameObject.SetActive(true);
        isAuto = true;
        value = 1f;
        speed = 1f / time;
        uiSprite.fillAmount = value;
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    void Update() {
        if (isAuto) {
            // Computed from Time.time since the start, not accumulated; e.g. time 2 and 0.5 s
            // elapsed give (2 - 0.5) * 0.5 = 0.75.
            value = (time - (Time.time - startTime)) * speed;
            if (value < 0 ) {
                value = 0;
                Close();
            }
            uiSprite.fillAmount = value;
        }
    }
}
