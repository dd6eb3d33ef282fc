// Stand-in for NGUI's UITweener (NGUI not available here): moves a value from -> to over simulated time while enabled.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [System.NonSerialized] private float mFactor;
    [System.NonSerialized] private bool mForward = true;
    [System.NonSerialized] private bool mStarted;
    [System.NonSerialized] private float mStartTime;

    private float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * (mForward ? 1f : -1f); }
    }

    // 启用即播放（同 NGUI）；Once 播完后自己关掉并执行 onFinished
    protected virtual void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;

        mFactor += amountPerDelta * Time.deltaTime;

        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= (float)System.Math.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
                mForward = false;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= (float)System.Math.Floor(mFactor);
                mForward = true;
            }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = System.Math.Clamp(mFactor, 0f, 1f);
            OnUpdate(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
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

    // 回到起点（反向播放时起点是 to）
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}
