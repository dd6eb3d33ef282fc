//分享服务的简单替身（stand-in）：这里没有分享服务（微信分享 SDK），只检查截图文件是否存在，记下并打印要分享的内容
using UnityEngine;

public class ShareSystem : MonoBehaviour
{
	//GameOverMenu 截屏保存的文件
	[SerializeField]
	private string screenshotPath = "Screenshot.png";

	//最近一次分享出去的图片，没有分享过为空
	public string lastSharedImage = string.Empty;

	//分享我的战绩截图到微信朋友圈
	public void Share_WeChatMoments_MyBattleResult ()
	{
		// The path is relative, so File.Exists resolves it against the process's current
		// directory.
		if (!System.IO.File.Exists (screenshotPath)) {
			Debug.Log ("截屏出错，无法分享：" + screenshotPath);
			return;
		}

		// lastSharedImage changes only after the file check passes.
		lastSharedImage = screenshotPath;
		Debug.Log ("分享到微信朋友圈：" + screenshotPath);
	}
}
