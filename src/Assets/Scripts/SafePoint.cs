using UnityEngine;

//安全区中心点，由 PoisonGas 移动到毒圈圆心
public class SafePoint : MonoBehaviour
{
}
