/*
 * Keyboard shortcuts that change playback and presentation: P toggles pause, 1-9 set slow motion
 * from 0.1 to 0.9, H toggles the UI camera, and A, S, D, F switch the ambient preset.
 */
using UnityEngine;

public class RECTools : MonoBehaviour
{
    //是否暂停
    private bool isPause;
    public Camera uiCamera;
    //是否隐藏UI
    private bool isHide;
    public AmbientSystem ambientSystem;
    void Update() {
        //1.暂停
        if (Input.GetKeyDown(KeyCode.P)) {
            //暂停游戏
            Pause();
        }
        //2.慢动作
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            // Any slow-motion key also clears the paused state.
            SetTimeScale(0.1f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            SetTimeScale(0.2f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3)) {
            SetTimeScale(0.3f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4)) {
            SetTimeScale(0.4f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5)) {
            SetTimeScale(0.5f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6)) {
            SetTimeScale(0.6f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7)) {
            SetTimeScale(0.7f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8)) {
            SetTimeScale(0.8f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha9)) {
            SetTimeScale(0.9f);
        }
        /*
        3.隐藏ui
        如果按下键盘上的h键，如果还没有隐藏UI，则隐藏UI
        如果已经隐藏了，那么还原
        */
        if (Input.GetKeyDown(KeyCode.H)) {
            Hide();
        }

        if (Input.GetKeyDown(KeyCode.A)) {
            ambientSystem.Morning();
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            ambientSystem.Noon();
        }
        if (Input.GetKeyDown(KeyCode.D)) {
            ambientSystem.Sunset();
        }
        if (Input.GetKeyDown(KeyCode.F)) {
            ambientSystem.Night();
        }
    }

    //暂停开关
    void Pause() {
        if (!isPause) {
           

            // Unpausing always returns to normal speed, not to a slow-motion speed set before the
            // pause.
            SetTimeScale(0);
        } else {
           

            SetTimeScale(1);
        }
    }

    /// <summary>
    /// 设置游戏的速度，慢动作与暂停
    /// </summary>
    void SetTimeScale(float timeScale) {
        if (timeScale == 0) {
            isPause = true;
        } else {
            isPause = false;
        }
        Time.timeScale = timeScale;
        // Scaling the fixed step with timeScale keeps physics at 50 steps per real second; e.g.
        // 0.1 gives a step of 0.002.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }

    //隐藏UI
    void Hide() {
        // UI is hidden by disabling uiCamera, so the UI objects themselves stay as they are.
        if (!isHide) {
            isHide = true;
            uiCamera.enabled = false;
        } else {
            isHide = false;
            uiCamera.enabled = true;
        }
    }

}
