using UnityEngine;

/// <summary>
/// プッシュ送信設定
/// </summary>
public class PushSendSettingScript : MonoBehaviour
{
	#region Start

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{

	}

	#endregion

	#region Update

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{

	}

	#endregion

}
