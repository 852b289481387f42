/// <summary>
/// TrackingSystemManagerScript.cs
/// 計測 (広告・分析) サービスへの通知。サービスは無いのでログに出すだけ
/// </summary>
using UnityEngine;

public class TrackingSystemManagerScript
{
	//プレイヤーIDを知らせる
	public static void SendUserID() {
		// Reads UserId at call time and only writes it to the log.
		Debug.Log("Tracking: user id " + GameManager.GameParameterManegerScript.instance.UserId);
	}
}
