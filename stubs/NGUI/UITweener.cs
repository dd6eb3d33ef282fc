// Stand-in for NGUI's UITweener (NGUI not available here): moves a value from -> to over simulated time while enabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;

    [System.NonSerialized] private float mFactor;
    [System.NonSerialized] private bool mForward = true;
    [System.NonSerialized] private bool mStarted;
    [System.NonSerialized] private float mStartTime;

    private float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * (mForward ? 1f : -1f); }
    }

    // Plays once when enabled (as NGUI does), then switches itself off
    protected virtual void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;

        mFactor += amountPerDelta * Time.deltaTime;

        if (mFactor > 1f || mFactor < 0f)
        {
            mFactor = System.Math.Clamp(mFactor, 0f, 1f);
            OnUpdate(mFactor);
            enabled = false;
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    private void OnDisable()
    {
        mStarted = false;
    }

    public void Play()
    {
        Play(true);
    }

    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Back to the start (to, when playing in reverse)
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}
