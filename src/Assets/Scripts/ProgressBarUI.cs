/*
 * Drives a bar by scaling slider1's x between 0 and 1, in three modes: a fixed value, a timed fill
 * that closes the bar when full, or a smooth approach toward a target.
 */
using UnityEngine;

public class ProgressBarUI : MonoBehaviour
{

    [SerializeField]
    private Transform slider1;
    private bool isAuto;
    private float speed;
    private bool isTarget;
    private float targetSliderValue;
    [SerializeField]
    private float targetSpeed = 1f;
    [SerializeField]
    private float nowSliderValue1 = 1f;
    /*
     * Code for changing the slider value:
     */
    public void SetPercent(float percent) {
        gameObject.SetActive(true);
        isAuto = false;
        isTarget = false;
        nowSliderValue1 = percent;
        slider1.localScale = new Vector3(nowSliderValue1, 1, 1);
    }
    public void SetPercent_Auto(float time) {
        gameObject.SetActive(true);
        isAuto = true;
        isTarget = false;
        nowSliderValue1 = 0;
        // Fill rate per second; e.g. time 2 gives 0.5, so the bar is full and closed after two
        // seconds.
        speed = 1f / time;
        slider1.localScale = new Vector3(nowSliderValue1, 1, 1);
    }

    //从这个值开始，之后慢慢走向 SetTargetSliderValue 给的值（加载进度）
    public void Initialized(float percent) {
        // Setting the target to the starting value leaves the bar still until SetTargetSliderValue
        // moves it.
        SetPercent(percent);
        isTarget = true;
        targetSliderValue = percent;
    }
    /// <summary>
    /// Does not activate the object, so it only takes effect if the bar is already shown.
    /// </summary>
    public void SetTargetSliderValue(float percent) {
        isAuto = false;
        isTarget = true;
        targetSliderValue = percent;
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    void Update() {
        if (isAuto) {
            nowSliderValue1 += Time.deltaTime * speed;
            if (nowSliderValue1 >= 1) {
                nowSliderValue1 = 1;
                Close();
            }
            slider1.localScale = new Vector3(nowSliderValue1, 1, 1);
        } else if (isTarget && nowSliderValue1 != targetSliderValue) {
            // Moves at most targetSpeed per second; e.g. from 0.2 to 0.8 at speed 1 takes 0.6
            // seconds.
            nowSliderValue1 = Mathf.MoveTowards(nowSliderValue1, targetSliderValue, Time.deltaTime * targetSpeed);
            slider1.localScale = new Vector3(nowSliderValue1, 1, 1);
        }
    }
}
