/// <summary>
/// SNSManagerScript.cs
/// SNSとの連携を行う
/// </summary>
using UnityEngine;
using System.Runtime;

namespace GameManager
{
	/// <summary>
	/// Both OnInitialize and OnFinalize clear the iOS icon badge, so it is reset at start and again
	/// at teardown.
	/// </summary>
	public class SNSManagerScript : SingletonMonoBehaviourScript<SNSManagerScript>
	{
        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            //IOS通知アイコンの消去
            IOSIconBadgeCleaner.Clean();
		}

        public override void OnFinalize() {
            IOSIconBadgeCleaner.Clean();
        }

		// Use this for initialization
		void Start ()
		{

		}

		// Update is called once per frame
		void Update ()
		{

		}

        /// <summary>
        /// Twitterを開く
        /// </summary>
        /// <param name="text">Text.</param>
        public void OpenTweeter(string text)
        {
			Application.OpenURL (
				"http://twitter.com/intent/tweet?text=" +
				WWW.EscapeURL(text)
			);
		}
        /// <summary>
        /// Lineを開く
        /// </summary>
        /// <param name="text">Text.</param>
        public void OpenLine(string text)
        {
			Application.OpenURL (
				"http://line.me/R/msg/text/?" +
				WWW.EscapeURL(text)
			);
		}
        /// <summary>
        /// Facebookを開く
        /// </summary>
        /// <param name="text">Text.</param>
        public void OpenFaceBook(string text)
        {
            SocialConnector.PostMessage(SocialConnector.ServiceType.Facebook, text);
        }
        /// <summary>
        /// PostMail the specified mailAdress, subject and body.
        /// </summary>
        /// <param name="mailAdress">Mail adress.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="body">Body.</param>
        public void PostMail(string mailAdress,string subject,string body)
        {
            // Subject and body are percent-encoded, but the address is inserted as given, so it
            // must already be URL-safe.
            body = System.Uri.EscapeDataString(body);
            subject = System.Uri.EscapeDataString(subject);
            Application.OpenURL("mailto:"+mailAdress+"?subject="+subject+"&body="+body);
        }
        /// <summary>
        /// ストアを開く
        /// </summary>
        public void OpenStore()
        {
            string url = string.Empty;
            // The market scheme opens the Android store app directly.
            url = "market://details?id=YOUR_APP_ID";
            Application.OpenURL(url);
        }

	}
}
