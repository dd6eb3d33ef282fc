using UnityEngine;

//分享：把战绩截图交给分享服务（这里没有微信分享 SDK，只记下并打印要分享的内容）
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
		if (!System.IO.File.Exists (screenshotPath)) {
			Debug.Log ("截屏出错，无法分享：" + screenshotPath);
			return;
		}

		lastSharedImage = screenshotPath;
		Debug.Log ("分享到微信朋友圈：" + screenshotPath);
	}
}
