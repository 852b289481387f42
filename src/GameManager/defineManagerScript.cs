/// <summary>
/// defineManagerScript.cs
/// ゲーム全体の定義 (接続先・リソースのパス)
/// </summary>
using System.IO;
using UnityEngine;

namespace GameManager
{
	public static partial class defineManagerScript
	{
		//===============================================
		//	接続先
		//===============================================

		//設定ファイル (プレイヤーに同梱)
		public const string SettingsFileName = "settings.json";

		/// <summary>
		/// Null means the settings file has not been read yet. After the first read it holds the
		/// header or an empty string.
		/// </summary>
		private static string httpAPIHeader;

		/// <summary>
		/// APIの接続先 (設定ファイルの "api_header" から読む)
		/// </summary>
		public static string HttpAPIHeader {
			get {
				// The file is read only once. A missing file or a missing "api_header" field
				// caches an empty string, which is not null, so later reads return it without
				// retrying, and the page paths below then start with "/webview/".
				if (httpAPIHeader == null) {
					httpAPIHeader = string.Empty;
					// The file is looked up under the StreamingAssets folder, so it has to be
					// shipped there with the player.
					string path = Path.Combine(Application.streamingAssetsPath, SettingsFileName);
					if (File.Exists(path)) {
						JSONObject header = new JSONObject(File.ReadAllText(path)).GetField("api_header");
						if (header != null) {
							httpAPIHeader = header.str;
						}
					} else {
						Debug.LogError("設定ファイルがありません: " + path);
					}
				}
				return httpAPIHeader;
			}
			set {
				// Setting a value skips the file entirely. Setting null makes the next get read
				// the file again.
				httpAPIHeader = value;
			}
		}

		/// <summary>
		/// 接続先の切り替え (審査用など)
		/// </summary>
		public static string HttpHeader {
			// Both directions go through HttpAPIHeader, so switching the destination here also
			// changes every page path below.
			get { return HttpAPIHeader; }
			set { HttpAPIHeader = value; }
		}

		//お知らせのページ (WebView で開く)
		public static string InformationURLPath {
			// This is plain concatenation: a header of "X" gives "X/webview/information.php", so a
			// header ending in a slash yields a double slash.
			get { return HttpAPIHeader + "/webview/information.php"; }
		}

		//ヘルプとお問い合わせのページ (WebView で開く)
		public static string HelpURLPath {
			get { return HttpAPIHeader + "/webview/help.php"; }
		}
		public static string InquiryPath {
			get { return HttpAPIHeader + "/webview/inquiry.php"; }
		}

		//バージョン表記の色
		public static Color VerCoror = Color.white;

		//お問い合わせ
		public const int INPUIRY_MODE_MAIL = 0;
		public const int INPUIRY_MODE_FORM = 1;

		//===============================================
		//	リソースのパス
		//===============================================

		//OPムービー
		public const string OPMovieResourcePath = "Movie/op.mp4";
		//誕生日のタイトル背景の一覧 (StreamingAssets)
		public const string BirthDayTitleBackGroundResourcePath = "Title/birthday_list.json";

		//チュートリアルの一覧 (StreamingAssets)
		public const string TutorialJsonResourcePath = "Tutorial/tutorial_list.json";

		//アイテムのアイコン (StreamingAssets、アイテムキー + .png)
		public const string ItemIconResourcePath = "/Resources/texture/";

		//ヒロインのキー (CharacterType の並び)
		public static readonly string[] CharacterKey = { "cha_hal", "cha_miy", "cha_sak", "cha_hib", "cha_kyo" };

		//BGM (1〜5: ヒロインごとのミニゲームの曲、CharacterType の並び)
		public static readonly string[] BGMResourcePath = {
			"Sound/BGM/bgm_title",
			//1..5: ヒロインの BGM (タッチモード・ミニゲーム。CharacterType の並び)
			"Sound/BGM/bgm_hal", "Sound/BGM/bgm_miy", "Sound/BGM/bgm_sak", "Sound/BGM/bgm_hib", "Sound/BGM/bgm_kyo",
		};

		//SE (番号で引く)
		public static readonly string[] SEResourcePath = CreateSEResourcePath(64);

		/// <summary>
		/// Builds count paths with the index zero-padded to three digits. For example, 7 gives
		/// "Sound/SE/se_007", and with 64 the last path is "Sound/SE/se_063".
		/// </summary>
		private static string[] CreateSEResourcePath(int count) {
			string[] paths = new string[count];
			for (int i = 0; i < count; i++) {
				paths[i] = string.Format("Sound/SE/se_{0:D3}", i);
			}
			return paths;
		}

		//SEの種類 (SEResourcePath の添字)
		public enum GameSEKind {
			/// <summary>
			/// These values are indexes into SEResourcePath, so each has to stay below its 64
			/// entries.
			/// </summary>
			ENTER = 0,
			ENTER_NAVI = 11,
			CANCEL = 12,
		}

		//SEの番号
		public enum SEResource {
			/// <summary>
			/// Several names share a value (0 and 12). Enum.ToString on such a value returns one of
			/// the names sharing it, not necessarily the one written in code.
			/// </summary>
			Touch = 0,
			XXX決定音 = 0,
			XXX汎用エラー音 = 1,
			XXXキャンセル音 = 12,
			XXX汎用キャンセル音 = 12,
			WindowClose = 12,
		}

		//===============================================
		//	記憶の回廊 (ギャラリー)
		//===============================================

		//ラベルでヒロインを探す文字列 (CharacterType の並び)
		public static readonly string[] CharaSerchStr = { "hal", "miy", "sak", "hib", "kyo" };
		//ラベルで本編を探す文字列 (StoryType.Main: w_hal001 ...)
		public static readonly string[] StorySerchStr = { "w_" };
		//ヒロインのスプライト (CharacterType の並び)
		public static readonly string[] CharacterSpriteName = { "chara_hal", "chara_miy", "chara_sak", "chara_hib", "chara_kyo" };
		//ギャラリーの名前の頭 (5: 本編の話数)
		public static readonly string[] GalleryNameHeader = { "", "", "", "", "", "第{0}話 " };
		//サウンドの回想にいつも出す BGM のラベル
		public static readonly string[] BGMLabelKey = {
			"bgm_01", "bgm_02", "bgm_03", "bgm_04", "bgm_05", "bgm_06",
			"bgm_07", "bgm_08", "bgm_09", "bgm_10", "bgm_11", "bgm_12",
		};

		//===============================================
		//	タッチモード
		//===============================================

		//場所のキー (LocationType の並び。タッチモードの place_key、会話の記録の場所)
		public static readonly string[] LocationKey = {
			"map_1", "map_2", "map_3", "map_4", "map_5", "map_6", "map_7", "map_8", "map_9", "map_10", "map_11",
		};
	}
}
