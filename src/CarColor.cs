//车的颜色（存进 PlayerPrefs "UsingCarColor" 的是它的数值）
public enum CarColor
{
	Default,
	Red,
	Yellow,
	Green,
	Blue,
	Black,
	White
}
