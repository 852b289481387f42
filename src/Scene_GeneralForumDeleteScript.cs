// /////////////////////////////////////////////////////
// 掲示板 投稿記事 削除 スクリプト.
// /////////////////////////////////////////////////////
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;

/// <summary>
/// Drives deletion of one forum post: OpenWindowDelete fills and shows the confirm window, the
/// delete button sends the request, a successful reply opens the result window, and its OK button
/// closes both and sends OpenWindowAllBbsThreadDetailKeep to this object.
/// </summary>
public class Scene_GeneralForumDeleteScript : MonoBehaviour 
{
    // 削除した情報表示フォーマット.
    const string FORMAT_DELETE_SUBMISSION_INFO = "{0}\n{1}";
    private enum TweenPosWindowKind
    {
        // ウィンドウタスクを開く.
        Open,
        // ウインドウタスクを閉じる.
        Close,
    };

    // 削除コメント用窓.
    [SerializeField]
    private GameObject windowDelete;
    // 削除コメント結果窓.
    [SerializeField]
    private GameObject windowResultDelete;
    // 削除表示テキスト.
    [SerializeField]
    private UILabel labelDeleteSubmission;
    // 削除情報表示テキスト.
    [SerializeField]
    private UILabel labelDeleteInfo;

    /// <summary>
    /// Post chosen in OpenWindowDelete; APIRequestReport reads its Id, so the window must be opened
    /// before the delete button is used.
    /// </summary>
    private SubmissionDetailInfoScript taskSubmissionDetailInfo;
    // 削除したかどうか.
    private bool isResultDelete;

    /// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start () 
    {
        
	}
	
	void Update () 
    {
	}

    public void StartWindowScrollTask()
    {
    }

    /// <summary>
    /// 削除確認ウィンドウを閉じました.
    /// </summary>
    public void EndWindowScrollTask()
    {
        // isResultDelete is true only after the result OK button, so cancelling sends nothing.
        // SendMessage reaches only components on this same GameObject.
        if (isResultDelete)
        {
            gameObject.SendMessage("OpenWindowAllBbsThreadDetailKeep");
        }
    }

    /// <summary>
    /// 削除用ウィンドウを開く.
    /// </summary>
    /// <param name="submissionDetailInfo"></param>
    public void OpenWindowDelete(SubmissionDetailInfoScript submissionDetailInfo)
    {
        // Reset each time the window opens so an earlier successful delete does not carry over.
        isResultDelete = false;
        windowDelete.SetActive(true);
        // 対象の要素データを指定.
        this.taskSubmissionDetailInfo = submissionDetailInfo;
        labelDeleteSubmission.text = taskSubmissionDetailInfo.Comments;
        // 時間。
        string strDate = taskSubmissionDetailInfo.Date;
        // "-"をわざわざ挿入してから置換開始
        int index = strDate.IndexOf("-");
        strDate = strDate.Insert(index, "-");
        strDate = strDate.Replace("--", "年");
        strDate = strDate.Replace("-", "月");
        strDate = strDate.Replace(" ", "日 ");

        // 削除情報表示に表示形式を合わせる
        string str = string.Format( FORMAT_DELETE_SUBMISSION_INFO, taskSubmissionDetailInfo.PlayerName, strDate );
        labelDeleteInfo.text = str;

        // 削除ウィンドウ開く
        windowDelete.SetActive(true);

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.Window_Open], 1.0f);
    }

    // 削除決定.
    public void OnClickButtonDelete()
    {
        // The request runs as a coroutine; the result window appears only if the reply reports
        // success.
        StartCoroutine(APIRequestReport());
        
    }


    /// <summary>
    /// 削除処理をキャンセルしてウィンドウを閉じる.
    /// </summary>
    public void OnClickButtonCancel()
    {
        windowDelete.SetActive(true);
        windowDelete.SetActive(false);

        // isResultDelete is still false on this path, so this sends no message.
        EndWindowScrollTask();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.Window_Close], 1.0f);
    }

    /// <summary>
    /// 削除成功確認ボタン.
    /// </summary>
    public void OnClickButtonDeleteResultOk()
    {
        windowResultDelete.SetActive(false);
        // Set before EndWindowScrollTask so that call sends the message.
        isResultDelete = true;
        windowDelete.SetActive(false);
        EndWindowScrollTask();

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.Window_Close], 1.0f);
    }

    /// <summary>
    /// 削除されたか結果を確認します.
    /// </summary>
    private void CheckResultDeleteState( JSONObject json )
    {
        string apiState = json.GetField("API_STATE" ).str;

        // Only an API_STATE equal to the name of ErrorCode.OK opens the result window; any other
        // state leaves both windows as they are.
        if( apiState == ErrorCode.OK.ToString() )
        {
            windowResultDelete.SetActive(true);

            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.SEKind.Window_Open], 1.0f);
        }
    }

    /// <summary>
    /// Api request report.
    /// </summary>
    private IEnumerator APIRequestReport()
    {
        string url = "bbs/process_delete_res.php";
        Hashtable param = new Hashtable();
        param.Add( "res_id" , taskSubmissionDetailInfo.Id );
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart( url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT );
        // Polls once per frame until the shared HTTP manager reports the access finished.
        while( SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false )
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        // A null reply, or one without API_STATE, counts as an error and is dropped here.
        bool isError = true;
        if( json != null )
        {
            if( json.GetField( "API_STATE" ) != null )
            {
                isError = false;
            }
        }

        if( isError == false )
        {
            CheckResultDeleteState(json);
        }
    }
}
