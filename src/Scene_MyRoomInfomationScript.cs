using GameManager;
using System.Collections;
using UnityEngine;

/// <summary>
/// マイルームのインフォメーションウィンドウ.
/// </summary>
public class Scene_MyRoomInfomationScript : MonoBehaviour
{
    /// <summary>
    /// ウィンドウ全体.
    /// </summary>
    [SerializeField]
    private GameObject windowInfomation;


    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 1F後にウィンドウを開く.
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoWaitOpenWindowInfomation()
    {
        // 1F待つ　処理を軽くする対策
        yield return 0;

        // 認証情報を取得
        string Userid = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId;
        // Both ids are read after the one-frame wait, so the web view gets the values held when
        // the window actually opens, not those held when it was requested.
        string UniqueId = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UniqueId;

        // ウィンドウ下の自作モーダルウィンドウを開く
        windowInfomation.SetActive(true);

        // WebViewでの通信開始
        SingletonMonoBehaviourScript<WebViewManagerScript>.instance.OpenWebView(defineManagerScript.InformationURLPath, 0, -55,
                                950, 450, Userid, UniqueId, "0");

        // 効果音再生：インフォメーションウィンドウタップ
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// インフォメーションウィンドウを開ける.
    /// </summary>
    public void OpenWindowInfomation()
    {
        // The window opens one frame after this call, not at once. Each call starts its own
        // coroutine, and Unity stops it if this object is disabled before that frame.
        StartCoroutine(CoWaitOpenWindowInfomation());
    }

    /// <summary>
    /// クローズボタンをタップ時.
    /// </summary>
    public void OnClickButtonCloseWindow()
    {
        // WebView通信終了
        SingletonMonoBehaviourScript<WebViewManagerScript>.instance.CloseWebView();
        
        // ウィンドウ下の自作モーダルウィンドウを閉じる
        windowInfomation.SetActive(false);

        // 効果音再生：キャンセル
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);

        // マイページ・ユーザー情報取得時コールバック関数・処理を呼び出す
        gameObject.SendMessage("UpdateUserMyRoomData");

        // geteway関数を呼び出す
        GetComponent<Scene_MyRoomScript>().ClosedWindow();
    }
}
