/*
 * Shows a confirmation window for reporting one forum post and sends the report to the server.
 * OpenWindowReport stores the target post, fills the body label and a name-plus-date label, then
 * shows the window. OnClickButtonReport runs APIRequestReport, which posts the post's Id, polls
 * the shared HTTP manager each frame, and passes any response carrying API_STATE to
 * CheckResultReportState. Only an API_STATE equal to the name of ErrorCode.OK opens the result
 * window. That window's OK button sets isResultReport before calling EndWindowScrollTask, which
 * then asks another component on this GameObject, through SendMessage, to reopen the thread detail
 * view.
 */
using System;
using System.Collections;
using UnityEngine;
using GameManager;

/// <summary>
/// 全スレッド(詳細)画面の報告画面スクリプト
/// </summary>
public class Scene_GeneralForumReportScript : MonoBehaviour
{
	/// <summary>
	/// Puts the poster name on the first line of labelReportInfo and the converted date on the
	/// second.
	/// </summary>
	private const string FORMAT_REPORT_SUBMISSION_INFO = "{0}\n{1}";

	/// <summary>
	/// 報告画面
	/// </summary>
	[SerializeField] GameObject windowReport;
	
	/// <summary>
	/// 報告結果画面
	/// </summary>
	[SerializeField] GameObject windowResultReport;
	
	/// <summary>
	/// 報告するレス
	/// </summary>
	[SerializeField] UILabel labelReportSubmission;

	/// <summary>
	/// 報告するレス情報
	/// </summary>
	[SerializeField] UILabel labelReportInfo;

	/// <summary>
	/// 対象投稿情報
	/// </summary>
	SubmissionDetailInfoScript taskSubmissionDetailInfo;

	/// <summary>
	/// 報告結果を表示中か
	/// </summary>
	bool isResultReport;

    /// <summary>
    /// 画面表示タイプ
    /// </summary>
    private enum TweenPosWindowKind
    {
        Open, // 表示
        Close  // 非表示
    };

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
	/// ウィンドウ表示開始
	/// </summary>
	public void StartWindowScrollTask()
	{

	}

	/// <summary>
	/// ウィンドウ表示終了
	/// </summary>
	public void EndWindowScrollTask()
	{
		//報告結果が表示されていた場合、一覧画面に戻る
		if (isResultReport)
		{
			// SendMessage reaches every component on this GameObject that has a method with this
			// name, so one of them must implement it.
			base.gameObject.SendMessage("OpenWindowAllBbsThreadDetailKeep");
		}
	}

	/// <summary>
	/// 報告画面表示
	/// </summary>
	/// <param name="submissionDetailInfo">対象投稿情報</param>
	public void OpenWindowReport(SubmissionDetailInfoScript submissionDetailInfo)
	{
		// 報告結果フラグ下げ
		isResultReport = false;

		windowReport.SetActive(true);

		//対象内容を保持
		taskSubmissionDetailInfo = submissionDetailInfo;

		// 報告するレス
		labelReportSubmission.text = taskSubmissionDetailInfo.Comments;

		// 投稿日時を年月日表記に変換
		string dateText = taskSubmissionDetailInfo.Date;
		// Turns a value shaped like yyyy-mm-dd hh:mm into yyyy年mm月dd日 hh:mm. Doubling the first
		// '-' gives yyyy--mm-dd, then '--' becomes 年, the remaining '-' becomes 月, and each space
		// becomes 日 followed by a space. If Date has no '-', IndexOf returns -1 and Insert throws.
		int index = dateText.IndexOf("-");
		dateText = dateText.Insert(index, "-");
		dateText = dateText.Replace("--", "年");
		dateText = dateText.Replace("-", "月");
		dateText = dateText.Replace(" ", "日 ");

		// 報告するレス情報
		string reportInfo = string.Format(FORMAT_REPORT_SUBMISSION_INFO, taskSubmissionDetailInfo.PlayerName, dateText);
		labelReportInfo.text = reportInfo;

		windowReport.SetActive(true);

		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}

    /// <summary>
    /// 報告ボタンタップ
    /// </summary>
	public void OnClickButtonReport()
	{
		StartCoroutine(APIRequestReport());
	}

    /// <summary>
    /// 報告ボタンキャンセルタップ
    /// </summary>
    public void OnClickButtonCancel()
	{
		// なぜか二回呼ばないと、１フレーム黒い矩形が残ような感じで消える
		windowReport.SetActive(true);
		windowReport.SetActive(false);

		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}

	/// <summary>
	/// 報告ボタン結果OKボタンタップ
	/// </summary>
	public void OnClickReportResultOk()
	{
		windowResultReport.SetActive(false);
		
		// 報告結果を表示中とセット
		isResultReport = true;
		
		windowReport.SetActive(false);

		// isResultReport is set first because EndWindowScrollTask only navigates when it is true;
		// OpenWindowReport clears it again for the next report.
		EndWindowScrollTask();
		
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}

	/// <summary>
	/// 報告結果確認
	/// </summary>
	void CheckResultReportState(JSONObject json)
	{
		// The caller has already checked that API_STATE exists, so GetField does not return null
		// here; the result window opens only when its string equals the enum member's name.
		string apiState = json.GetField("API_STATE").str;
		string stateNameOK = GameManager.ErrorCode.OK.ToString();
		if (apiState == stateNameOK)
		{
			// 報告結果画面表示
			windowResultReport.SetActive(true);

			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
		}
	}

    /// <summary>
    /// 報告送信
    /// </summary>
    IEnumerator APIRequestReport()
	{
		string url = "bbs/process_alert_res.php";
		
		Hashtable param = new Hashtable();
		// Only the post Id is sent, so taskSubmissionDetailInfo must have been set by
		// OpenWindowReport before the report button is tapped.
		param.Add("res_id", taskSubmissionDetailInfo.Id);
		
		// API通信を開始する
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// Yields one frame at a time until the HTTP manager reports that the request has finished.
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
		{
			yield return 0;
		}
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
		
		// JSON解析　エラーチェック
		// APIへの接続に失敗したか 
		bool isError = true;
		
		// レスポンスは正常か 
		if (json != null && json.GetField("API_STATE") != null)
		{
			isError = false;
		}
		
		// サーバーにデータが保存できたかチェック
		if (!isError)
		{
			CheckResultReportState(json);
		}
	}
}
