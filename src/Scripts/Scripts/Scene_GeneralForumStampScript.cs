using System.Collections;
using GameManager;
using UnityEngine;

/// <summary>
/// Opens the stamp window only after the stamp request returns a response containing API_STATE.
/// </summary>
public class Scene_GeneralForumStampScript : MonoBehaviour
{
    /// <summary>
    /// 表示ウィンドウ
    /// </summary>
    [SerializeField] GameObject windowStamp;
	
	/// <summary>
	/// 通常タブ
	/// </summary>
	[SerializeField] UIToggle toggleTabCommon;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
    {

    }
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
    {

    }

	/// <summary>
	/// スタンプウィンドウを閉じる
	/// </summary>
    public void OnClickCloseWindowStamp()
    {
        windowStamp.SetActive(false);

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

	/// <summary>
	/// スタンプウィンドウを表示
	/// </summary>
	public void OpenWindowStamp()
	{
		// API通信を開始し通常スタンプを取得する
		StartCoroutine("APIRequestStamp");
	}
	
	/// <summary>
	/// スタンプ取得結果
	/// </summary>
	/// <returns>The request stamp.</returns>
	IEnumerator APIRequestStamp()
	{
		string url = null;
		Hashtable param = null;
		
		// Sent with an empty parameter table.
		url = "default.php";
		
		param = new Hashtable();
		
		// API通信を開始する
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		
        // Polls once per frame until the request finishes.
        while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) {
			yield return 0;
		}
		
		// JSONデータで受け取る
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		// JSON解析　エラーチェック
		// APIへの接続に失敗したか 
		bool isError = true;
		
		// レスポンスは正常か 
		if(json != null && json.GetField("API_STATE") != null) {
			isError = false;
		}

		// Any API_STATE value opens the window. The value itself is not compared with OK here.
		if(!isError)
		{
			// スタンプリストウィンドウを表示
			windowStamp.SetActive(true);
			//通常のスタンプを表示
			toggleTabCommon.value = true;
			
			// スタンプリストウィンドウを開くSE再生
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
		}
		
		yield return 0;
	}
}
