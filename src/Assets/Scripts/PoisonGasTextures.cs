/*
 * Swaps a stack of four sprites (512, then 256, 128, 64) when its owner reports stage 2, 4 or 5,
 * either at once or with a one-second cross-fade run by Update.
 */
using UnityEngine;
public class PoisonGasTextures: MonoBehaviour {
    [SerializeField]
    private SpriteRenderer sprite_512;
    [SerializeField]
    private SpriteRenderer sprite_256;
    [SerializeField]
    private SpriteRenderer sprite_128;
    [SerializeField]
    private SpriteRenderer sprite_64;
    [SerializeField]
    private bool fadeEffect_ON;
    private int step;
    private float alpha;

    /// <summary>
    /// Other stage numbers only store the step and reset alpha. With the fade on, the component
    /// enables itself and activates the incoming sprite; the outgoing one is hidden by Update when
    /// the fade ends.
    /// </summary>
    public void SetStep(int _step) {
        step = _step;
        alpha = 0;
        if (fadeEffect_ON) {
            switch (step) {
                case 2:
                    enabled = true;
                    sprite_256.gameObject.SetActive(true);
                    break;
                case 4:
                    enabled = true;
                    sprite_128.gameObject.SetActive(true);
                    break;
                case 5:
                    enabled = true;
                    sprite_64.gameObject.SetActive(true);
                    break;
            }
        } else { 
            switch (step) {
                case 2:
                    sprite_512.gameObject.SetActive(false);
                    sprite_256.gameObject.SetActive(true);
                    break;
                case 4:
                    sprite_256.gameObject.SetActive(false);
                    sprite_128.gameObject.SetActive(true);
                    break;
                case 5:
                    sprite_128.gameObject.SetActive(false);
                    sprite_64.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// The outgoing sprite's alpha is 1 - alpha and the incoming one's is alpha, so at alpha 0.25
    /// they read 0.75 and 0.25.
    /// </summary>
    void FadeInOut() {
        switch (step) {
            case 2:
                sprite_512.color = new Color(1, 1, 1, 1-alpha);
                sprite_256.color = new Color(1, 1, 1, alpha);
                break;
            case 4:
                sprite_256.color = new Color(1, 1, 1, 1 - alpha);
                sprite_128.color = new Color(1, 1, 1, alpha);
                break;
            case 5:
                sprite_128.color = new Color(1, 1, 1, 1 - alpha);
                sprite_64.color = new Color(1, 1, 1, alpha);
                break;
        }
    }

    /// <summary>
    /// Runs only while enabled: alpha rises by deltaTime, so the fade takes about one second, after
    /// which the component disables itself and deactivates the outgoing sprite.
    /// </summary>
    void Update() {
            alpha += Time.deltaTime;
            alpha = (alpha > 1) ? 1 : alpha;
            FadeInOut();
            if (alpha == 1) {
                enabled = false;
                switch (step) {
                    case 2:
                        sprite_512.gameObject.SetActive(false);
                        break;
                    case 4:
                        sprite_256.gameObject.SetActive(false);
                        break;
                    case 5:
                        sprite_128.gameObject.SetActive(false);
                        break;
                }
            }
    }
}
