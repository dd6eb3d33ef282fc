/*
 * Plays every ParticleSystem under this object as one effect, then returns it to a GamePool pool,
 * or destroys it when poolIndex is negative. Active starts a timer that ends in Recycle.
 * Active(target) puts the effect under the target with no timer, so the target must later call
 * DelayRecycle, which stops emission and recycles after delayRecycleTime.
 */
using UnityEngine;

/// <summary>
/// 池里的粒子特效：播放，到时间回收到 GamePool 的池里
/// </summary>
public class ParticleControl : MonoBehaviour
{
    [SerializeField]
    private float duration = 2f;            //播放多久后回收
    [SerializeField]
    private float delayRecycleTime = 1f;    //停止发射后，等粒子消失再回收
    [SerializeField]
    private int poolIndex = -1;             //所在的池在 GamePool.gameObjectPools 里的下标，-1 为不回收直接销毁

    private ParticleSystem[] particleSystems;

    private void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    /// <summary>
    /// 播放，到时间自动回收
    /// </summary>
    public void Active()
    {
        Play();
        // Cancelling first gives an effect that is reused before its timer fires a fresh full
        // duration, instead of having it recycled early by the old timer.
        CancelInvoke("Recycle");
        Invoke("Recycle", duration);
    }

    /// <summary>
    /// 跟着目标播放（子弹、火箭的尾烟），由目标调用 DelayRecycle 回收
    /// </summary>
    public void Active(Transform target)
    {
        transform.parent = target;
        Play();
        CancelInvoke("Recycle");
    }

    /// <summary>
    /// 停止发射，等粒子消失后回收
    /// </summary>
    public void DelayRecycle()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }
        CancelInvoke("Recycle");
        Invoke("Recycle", delayRecycleTime);
    }

    private void Play()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }

    private void Recycle()
    {
        // Detaching first keeps a pooled effect from staying under the object it followed, and
        // from being destroyed along with it.
        transform.parent = null;
        if (poolIndex >= 0)
        {
            FindObjectOfType<GamePool>().gameObjectPools[poolIndex].Recycle(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
