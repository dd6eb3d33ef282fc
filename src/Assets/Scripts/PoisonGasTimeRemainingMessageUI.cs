/*
 * Shows a seconds countdown label that ticks down each frame and hides itself at zero, with a CN
 * or EN suffix.
 */
using UnityEngine;
public class PoisonGasTimeRemainingMessageUI:MonoBehaviour {
    [SerializeField]
    private UILabel time_UILabel;
    [SerializeField]
    private bool isCN;
    private float nowTime;
    public void Initialized(float _InitTime) {
        // A call while the panel is already showing is ignored, so a running countdown is not
        // restarted.
        if (!gameObject.activeSelf) {
            nowTime = _InitTime;
            if (isCN) {
                time_UILabel.text = GameCommonlyMethod.Format_Time_ss_ms(nowTime) + "秒";
            } else {
                time_UILabel.text = GameCommonlyMethod.Format_Time_ss_ms(nowTime) + "s";
            }
            gameObject.SetActive(true);
        }
    }

    void Update() {
        nowTime -= Time.deltaTime;
        nowTime = (nowTime < 0) ? 0 : nowTime;
        if (isCN) {
            time_UILabel.text = GameCommonlyMethod.Format_Time_ss_ms(nowTime) + "秒";
        } else {
            time_UILabel.text = GameCommonlyMethod.Format_Time_ss_ms(nowTime) + "s";
        }
        // The clamp makes nowTime exactly 0, so this test ends the countdown.
        if (nowTime == 0) {
            gameObject.SetActive(false);
        }
    }
}
