using UnityEngine;

public class ProgressBarUI : MonoBehaviour
{

    [SerializeField]
    private Transform slider1;
    private bool isAuto;
    private float speed;
    [SerializeField]
    private float nowSliderValue1 = 1f;
    /*
     * Code for changing the slider value:
     */
    public void SetPercent(float percent) {
        gameObject.SetActive(true);
        isAuto = false;
        nowSliderValue1 = percent;
        slider1.localScale = new Vector3(nowSliderValue1, 1, 1);
    }
    public void SetPercent_Auto(float time) {
        gameObject.SetActive(true);
        isAuto = true;
        nowSliderValue1 = 0;
        speed = 1f / time;
        slider1.localScale = new Vector3(nowSliderValue1, 1, 1);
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
        }
    }
}
