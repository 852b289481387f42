/*
 * Fetches the player's invite code from the server and lets it be shared. A successful response
 * opens the invite window and stores the code; the mail button puts that code into a templated
 * body, and the SNS buttons hand it to SNSManagerScript. Until a request succeeds, the code is
 * null and the window stays closed.
 */
using UnityEngine;
using System.Collections;
using GameManager;
using Utage;

public class Scene_MyRoomInviteFriendScript : MonoBehaviour
{
	#region constant
	
	/// <summary>
	/// {0} is the invite code and {1} is gameUrl; lines break with CR LF.
	/// </summary>
	private const string MAIL_BODY_TEMPLATE = "【初恋の歌】\r\n５人の少女たちが奏でる、初恋の歌\r\nあなたにとどけ！\r\n\r\n招待コード：{0}\r\nURL：{1}\r\n\r\n※招待ＩＤをコピーして、URLにアクセスしよう！\r\n";
	
	#endregion constant
	
	
	
	#region serialize
	
	[SerializeField]
	private GameObject windowInviteCode;
	[SerializeField]
	private UILabel inviteCode;
	[SerializeField]
	private string gameUrl;
	[SerializeField]
	private string mailAdress;
	[SerializeField]
	private string mailSubject;
	
	#endregion serialize
	
	
	
	#region privates
	
	/// <summary>
	/// Set only by SetInviteCode on an OK response. Every share button passes it on, so it is null
	/// before the first success.
	/// </summary>
	private string sendInviteCode;
	
	#endregion privates
	
	public void SendInviteFriendButton ()
	{
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER], 1);
		
		SendMail ();
	}
	
	
	private void SendMail ()
	{
		string subject = mailSubject;
		string body = string.Format (MAIL_BODY_TEMPLATE, sendInviteCode, gameUrl);
		
		SingletonMonoBehaviourScript<SNSManagerScript>.instance.PostMail (mailAdress, subject, body);
	}
	
	
	public void TwitterButton ()
	{
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
		
		SingletonMonoBehaviourScript<SNSManagerScript>.instance.OpenTweeter (sendInviteCode);
	}
	
	
	public void FacebookButton ()
	{
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
	
		SingletonMonoBehaviourScript<SNSManagerScript>.instance.OpenFaceBook (sendInviteCode);
	}
	
	public void MixiButton ()
	{
		//SE
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
		SingletonMonoBehaviourScript<SNSManagerScript>.instance.OpenLine (sendInviteCode);
	}
	
	public void ReturnButton ()
	{
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.CANCEL], 1);
		
		windowInviteCode.SetActive (false);
		
		// With default options, SendMessage logs an error if no component on this GameObject has
		// EnableOtherMenuWindow.
		gameObject.SendMessage("EnableOtherMenuWindow");
	}
	
	
	public void OpenWindowInviteFriend()
	{
		// The window is not opened here; SetInviteCode activates it once the server returns an OK
		// state.
		StartCoroutine("APIRequestInviteCode");
	}
	
	
	/// <summary>
	/// Assumes API_STATE exists, which APIRequestInviteCode checks first. Any state other than OK
	/// leaves the window closed and shows no message.
	/// </summary>
	private void SetInviteCode (JSONObject json)
	{
		if (json.GetField ("API_STATE").str == ErrorCode.OK.ToString()) {
			
			
			windowInviteCode.SetActive (true);
			
			JSONObject tmp = json.GetField("invite_code");
			
			sendInviteCode = tmp.str;
			inviteCode.text = tmp.str;

			//SE
			SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.defineManagerScript.GameSEKind.ENTER_NAVI], 1);
		}
		
	}
		
	/// <summary>
	/// Sends an empty parameter table and polls AccessCheck each frame until the request ends. The
	/// response is forwarded only when it parses and carries API_STATE.
	/// </summary>
	private IEnumerator APIRequestInviteCode()
	{
		string url = null;
		Hashtable param = null;
		
		url = "regist/start_friend.php";
		param = new Hashtable ();

		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart (url, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);		
		
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck ()) {
			yield return 0;
		}
		
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson ();
		
		bool isError = true;
		if (json != null) {
			if (json.GetField ("API_STATE") != null) {
				isError = false;
			}
		}
		
		if (!isError) {
			SetInviteCode(json);
		}
	}
}
