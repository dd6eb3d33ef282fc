using UnityEngine;

//Human 加在自己的玩家物体上（没有被调用的成员）
public class HCC : MonoBehaviour
{
}
