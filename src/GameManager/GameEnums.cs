/// <summary>
/// GameEnums.cs
/// ゲーム全体で使う種類 (通信・ウィンドウ・チュートリアル)
/// </summary>
namespace GameManager
{
	//APIの結果コード (サーバーの API_STATE)。OK は EN_000 の別名
	//結果コードの文字列と照らし合わせるので 0 から Max まで連番
	public enum ErrorCode {
		EN_000,
		OK = EN_000,
		EN_001, EN_002, EN_003, EN_004,
		EN_010, EN_011, EN_012, EN_013, EN_014, EN_015, EN_016, EN_017, EN_018,
		EN_101, EN_102, EN_103, EN_104, EN_105, EN_106,
		EN_999,
		EA_001, EA_002,
		EA_010, EA_011, EA_012,
		EA_020, EA_021, EA_022,
		Max,
	}

	//ヒロイン (大文字の名前は同じヒロインの別名)
	public enum CharacterType {
		Haruka,
		Miyu,
		Sakumi,
		Hibiki,
		Kyouko,
		Other,
		HALKA = Haruka,
		MIYABI = Miyu,
		SAKURA = Sakumi,
		HIBIKI = Hibiki,
		KYOKA = Kyouko,
	}

	//ウィンドウで押されたボタン
	public enum ButtonID {
		Empty,
		OK,
		Cancel,
	}

	//ウィンドウに出すボタン
	public enum SetButtonID {
		OK_BUTTON,
		YESNO_BUTTON,
	}

	//端末に保存するチュートリアルのフラグ
	public enum TutorialFlgType {
		FirstDownLoad,
		TutorialScenario,
		Invitation,
		tut_003, tut_004, tut_005, tut_006, tut_007, tut_008, tut_009, tut_010, tut_011,
		Max,
	}

	//サーバーに保存するチュートリアルの進み具合 (0 はすべて終わり。段階は100ごと: 場所移動が set_tutorial で "900" などを送る)
	public enum TutorialProgressState {
		AllFinished = 0,
		NotStart = 1,
		BootStart = 100,
		ConsentAgreement = 200,
		FirstDownLoadStart = 300,
		OpScenarioDownLoadStart = 400,
		FirstPlayScenario = 500,
		FirstPlayScenarioEnd = 600,
		FirstContinueLogin = 700,
		FirstMyRoom = 800,
		FirstLocationMove = 900,
		FirstLocationMoveUseAmulet = 1000,
		TouchModeStart = 1100,
		TouchModeEnd = 1200,
		ShopIntroductionStart = 1300,
		FirstCheerleadingClub = 1400,
		Complete = 1500,
		final = 1600,
	}

	//学校の場所 (NON はどこにもいない)。場所移動の場所名・ボタンの並び
	public enum LocationType {
		CLASSROOM,
		CORRIDOR,
		SCHOOLYARD,
		ROOFTOP,
		STAIRS,
		COURTYARD,
		LIBRARYROOM,
		MUSICROOM,
		GYMNASIUM,
		AIDROOM,
		OUTOFSCHOOL,
		NON,
	}

	//BGM (再生するときは名前で引く)
	public enum BGM_No {
		MyRoom,
		Memory,
		HeroTheme,
		MinigameTitleAndAreaSelect,
	}

	//SE の番号の別名 (SEResourcePath の添字)
	public static class DefineManager {
		public enum SE_RESOURCE_PATH_INDEX {
			VOICE_SELECT_01 = 0,
			VOICE_OPEN_01 = 11,
			VOICE_CLOSE_01 = 12,
		}
	}

	//応援部の画面へ来たシーン
	public enum CheerleadingClubTransitionSourceSceneKind {
		MyRoom,
		EventTop,
	}
}

//キャンペーンの種類 (サーバーの type)
public enum CampaignEventKind {
	TouchMode = 0,
	Touch = TouchMode,
	NormalGame = 1,
	MiniGame = 2,
}

//システムメッセージ
public enum SystemMessageCode {
	SA_010,
	SA_011,
}

//アプリの公開状態 (check_app_state の state)
public enum JsonAppState {
	OK,
	OLD,
	UnPublished,
}

//端末のOS
public enum OSType {
	IOS = 1,
	ANDROID = 2,
}

//同意する規約の種類
public enum AgreementType {
	TERMS_OF_USE = 1,
	Other = 2,
}

//タイトル・ギャラリーのSE (番号は SEResourcePath の添字)
public enum SEType {
	BUTTON = 0,
	CANCEL = 1,
	SE_SYS_CANCEL = 12,
	SE_SYS_OUT = 16,
	wc035 = 35,
	wc036 = 36,
	wc050 = 50,
	wc060 = 60,
}

//WebView で開くページの種類 (WebViewManagerScript の mode)
public static class Define {
	public enum CV {
		HELP = 0,
	}
}

//SEを鳴らすときの音量 (呼び出し元の種類)
public static class MESSAGE_CALLER {
	public const float SOUND = 1f;
}

namespace SoundState
{
	//ダウンロード画面のSE
	public enum SEState {
		Decide,
		Open = 11,
		Close = 12,
		Jump = 20,
		CoinGet = 21,
	}
}

//ゲームのデータ (using されている名前空間)
namespace Data
{
}

//マップの状態 (using されている名前空間)
namespace MapState
{
}
