/*
 * Applies GameOptions.FrameRate as the target frame rate at Start and whenever UpdateFrameRate is
 * called.
 */
using UnityEngine;

public class GameFrameSetting : MonoBehaviour
{
    void Start()
    {
        Application.targetFrameRate = GameOptions.FrameRate;
    }

    public void UpdateFrameRate()
    {
        Application.targetFrameRate = GameOptions.FrameRate;
    }
}
