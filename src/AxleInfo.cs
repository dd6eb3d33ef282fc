//一根车轴的左右轮，是否驱动、是否转向
[System.Serializable]
public class AxleInfo
{
	public Wheel leftWheel;
	public Wheel rightWheel;
	/// <summary>
	/// The two flags are independent: an axle may drive, steer, both or neither.
	/// </summary>
	public bool motor;
	public bool steering;
}
