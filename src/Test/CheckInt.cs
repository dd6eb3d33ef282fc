/*
 * Setting test to true logs once whether GameCommonlyMethod.IsNum accepts str, then clears test.
 */
using UnityEngine;

public class CheckInt : MonoBehaviour
{
    private void Update()
    {
        if (test)
        {
            test = false;
            Debug.Log("是否纯数字：" + GameCommonlyMethod.IsNum(str));
        }
    }

    public string str;
    public bool test;
}
