/*
 * Plain serializable data; nothing here instantiates anything.
 */
using UnityEngine;

//地图块里要实例化的一个物体：预制体、父物体和本地坐标、角度、缩放
[System.Serializable]
public class PrefabInstantiaInfo
{
    public GameObject prefab;
    public GameObject parent;
    public Vector3 localPosition;
    public Vector3 localEulerAngle;
    public Vector3 localSize;
}
