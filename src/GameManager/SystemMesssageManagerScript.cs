/*
 * Maps system message codes and error codes to Japanese body text and titles for display.
 * OnInitialize fills four dictionaries, kept as two parallel pairs: one pair for system messages
 * and one for error codes. Each pair gets the same keys, so for every code added here, both the
 * body lookup and the title lookup succeed. The getters index the dictionaries directly, so they
 * only work after OnInitialize has run. Any code that was never added throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameManager
{
	public class SystemMesssageManagerScript : SingletonMonoBehaviourScript<SystemMesssageManagerScript>
	{
		/// <summary>
		/// Holds the body text for system messages. dicSystemMessageTitle is keyed identically, so
		/// a new SystemMessageCode must be added to both.
		/// </summary>
		private Dictionary<SystemMessageCode, string> dicSystemMessage 	   = new Dictionary<SystemMessageCode, string>();
		private Dictionary<SystemMessageCode, string> dicSystemMessageTitle = new Dictionary<SystemMessageCode, string>();
		/// <summary>
		/// Holds the body text for error codes. dicErrorCodeTitle uses the same keys.
		/// </summary>
		private Dictionary<ErrorCode, string> dicErrorCodeMessage = new Dictionary<ErrorCode, string>();
		private Dictionary<ErrorCode, string> dicErrorCodeTitle   = new Dictionary<ErrorCode, string>();

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key. Running this method a second
		/// time on the same instance would therefore throw at the first Add, so it must run once
		/// per instance.
		/// </summary>
		public override void OnInitialize() {
			{
				// SA_ システムメッセージ はタイトルが無い。
				dicSystemMessage.Add(SystemMessageCode.SA_010,"ダウンロードが完了しました。");
				// The title is stored as an empty string rather than left out, so
				// GetdicSystemMessageTitle returns "" for SA codes instead of throwing.
				dicSystemMessageTitle.Add(SystemMessageCode.SA_010,string.Empty);
				dicSystemMessage.Add(SystemMessageCode.SA_011,"データは最新です。");
				dicSystemMessageTitle.Add(SystemMessageCode.SA_011,string.Empty);
			}

			{
				// エラーメッセージ
				dicErrorCodeMessage.Add(ErrorCode.OK,string.Empty);
				// OK gets an empty body but still has a title. For example,
				// GetErrorCodeMessageText(ErrorCode.OK) returns "" while
				// GetErrorCodeTitle(ErrorCode.OK) returns the network-error title.
				dicErrorCodeTitle  .Add(ErrorCode.OK,"ネットワークエラー");

				// EN エラーメッセージ
				dicErrorCodeMessage.Add(ErrorCode.EN_001,"APIが指定されてない");
				// Most EN codes share the network-error title. EN_013 to EN_017 and EN_101 to
				// EN_106 carry category-specific titles instead.
				dicErrorCodeTitle  .Add(ErrorCode.EN_001,"ネットワークエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_002,"指定されたAPIが存在しません");
				dicErrorCodeTitle  .Add(ErrorCode.EN_002,"ネットワークエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_003,"パラメータに不備があります");
				dicErrorCodeTitle  .Add(ErrorCode.EN_003,"ネットワークエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_004,"データが不正です");
				dicErrorCodeTitle  .Add(ErrorCode.EN_004,"ネットワークエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_010,"システムエラー");
				dicErrorCodeTitle  .Add(ErrorCode.EN_010,"ネットワークエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_011,"ユーザーが存在しません");
				dicErrorCodeTitle  .Add(ErrorCode.EN_011,"ネットワークエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_012,"プレイヤーネーム未設定");
				dicErrorCodeTitle  .Add(ErrorCode.EN_012,"ネットワークエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_013,"レシートが不正");
				dicErrorCodeTitle  .Add(ErrorCode.EN_013,"課金不正エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_014,"処理の失敗");
				dicErrorCodeTitle  .Add(ErrorCode.EN_014,"課金エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_015,"招待コードが一致しません。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_015,"招待コードエラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_016,"すでに登録済みの招待コードです。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_016,"招待コード多重登録エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_017,"体力が不足しています。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_017,"体力不足");
				dicErrorCodeMessage.Add(ErrorCode.EN_101,"指定されたキーワードが多すぎます。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_101,"ユーザー入力エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_102,"使用できない文字があります。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_102,"ユーザー入力エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_103,"NGワードが含まれています。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_103,"ユーザー入力エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_104,"URLが含まれています。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_104,"ユーザー入力エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_105,"文字が長過ぎます。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_105,"ユーザー入力エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_106,"内容が入力されていません。");
				dicErrorCodeTitle  .Add(ErrorCode.EN_106,"ユーザー入力エラー");
				dicErrorCodeMessage.Add(ErrorCode.EN_999,"予期しないエラー");
				dicErrorCodeTitle  .Add(ErrorCode.EN_999,"ネットワークエラー");

				// EA エラーメッセージ
				dicErrorCodeMessage.Add(ErrorCode.EA_001,"アプリが更新されています。\nアプリの最新版をダウンロードして下さい。");
				dicErrorCodeTitle.Add  (ErrorCode.EA_001,"メンテナンス中");
				dicErrorCodeMessage.Add(ErrorCode.EA_002,"ダウンロードデータが更新されています。\n最新のデータが必要な為、\nアプリを終了致します。\n再起動し、引き続きゲームをお楽しみ下さい。");
				dicErrorCodeTitle.Add(ErrorCode.EA_002,"データ更新のお知らせ");
				dicErrorCodeMessage.Add(ErrorCode.EA_010,"ダウンロードでエラーが発生しました。");
				dicErrorCodeTitle.Add(ErrorCode.EA_010,"ダウンロードエラー");
				dicErrorCodeMessage.Add(ErrorCode.EA_011,"ダウンロードをキャンセルしました。");
				dicErrorCodeTitle.Add(ErrorCode.EA_011,"ダウンロードキャンセル");
				dicErrorCodeMessage.Add(ErrorCode.EA_012,"WIFIに繋がっていないため\nダウンロード出来ませんでした。");
				dicErrorCodeTitle.Add(ErrorCode.EA_012,"ダウンロードキャンセル");

				// 課金エラー
				dicErrorCodeMessage.Add(ErrorCode.EA_020,"課金出来ません。\nアカウントとネットワークの設定をご確認ください。");
				dicErrorCodeTitle.Add(ErrorCode.EA_020,"アプリケーションエラー");
				dicErrorCodeMessage.Add(ErrorCode.EA_021,"ストアからの情報が取得できません。\nアカウントとネットワークの設定をご確認ください。");
				dicErrorCodeTitle.Add(ErrorCode.EA_021,"アプリケーションエラー");
				// The two literals are joined into one message string before the \n-separated
				// tail.
				dicErrorCodeMessage.Add(ErrorCode.EA_022,"アカウントが削除されたか、ログアウトもしくはネットワークに繋がっていないため" +
				                                         "コイン購入が出来ません。\nアカウントとネットワークの設定をご確認ください。");
				dicErrorCodeTitle.Add(ErrorCode.EA_022,"アプリケーションエラー");
			}
		}

		/// <summary>
		/// Uses the indexer, not TryGetValue, so a code added in neither block throws
		/// KeyNotFoundException instead of returning null.
		/// </summary>
		public string GetSystemMessageText(SystemMessageCode systemMessageCode){
			return dicSystemMessage[systemMessageCode];
		}
		/// <summary>
		/// Returns string.Empty for both SA codes, because OnInitialize stores empty titles for
		/// them.
		/// </summary>
		public string GetdicSystemMessageTitle(SystemMessageCode systemMessageCode){
			return dicSystemMessageTitle[systemMessageCode];
		}

		/// <summary>
		/// Throws KeyNotFoundException for any ErrorCode not added in OnInitialize. OK is present
		/// and returns an empty string.
		/// </summary>
		public string GetErrorCodeMessageText(ErrorCode errorCode){
			return dicErrorCodeMessage[errorCode];
		}
		/// <summary>
		/// Returns a non-empty title for every error code added in OnInitialize, including OK.
		/// </summary>
		public string GetErrorCodeTitle(ErrorCode errorCode){
			return dicErrorCodeTitle[errorCode];
		}

		/// <summary>
		/// The body is empty, so calling it leaves all four dictionaries unchanged.
		/// </summary>
		public void LoadSystemMessage () {
		}

		/// <summary>
		/// Writes a fixed string to the Unity console and reads none of the message data.
		/// </summary>
		public void checkShow () {
			Debug.Log ("TestCall");
		}


	}
}
