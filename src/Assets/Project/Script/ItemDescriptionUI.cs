/*
 * Shows a text label and can keep it a fixed height above a target transform.
 */
using UnityEngine;

public class ItemDescriptionUI : MonoBehaviour 
{
    [SerializeField]
    private UILabel uiLabel;
    private Transform target;
    private float height;
    private bool isFollow;

    public void SetText(string str)
    {
        uiLabel.text = str;
    }


    /// <summary>
    /// 设置信息大小
    /// </summary>
    public void SetSize(float size)
    {
        uiLabel.transform.localScale = Vector3.one * size;
    }

    public void FollowTarget(Transform _target, float _height)
    {
        isFollow = true;
        target = _target;
        height = _height;
    }

    /// <summary>
    /// After FollowTarget, the label is moved above the target every frame; nothing here turns
    /// following off again.
    /// </summary>
    void Update()
    {
        if(isFollow)
        {
            transform.position = target.position + Vector3.up * height;
        }
    }







}
