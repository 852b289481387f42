/// <summary>
/// MinigameEnums.cs
/// ミニゲームで使う種類と報酬のデータ
/// </summary>
using System;

namespace GameManager
{
	//ミニゲームの遊び方 (Normal: ミニゲームタイトルから, Campaign: キャンペーンのキャラ選択から)
	//CampSelect は Normal と同じ (選んだヒロインの好感度で遊ぶ: MinigameParameterManager が読み、ステージ進行が Normal で見る)
	public enum MiniGameModeKind {
		Normal,
		CampSelect = Normal,
		Campaign,
	}

	//ミニゲームのヒロイン (CheerleadingClubInfoScript.CharacterName と同じ並び)
	public enum Character {
		Haruka,
		Miyu,
		Sakumi,
		Hibiki,
		Kyoko,
	}

	//ミニゲーム・ミニゲーム選択画面のSE (SEResourcePath の添字)
	public enum SE_No {
		Decide = 0,
		Cancel = 1,
		Open_Menu = 11,
		MenuOpen = 11,
		Confirmation = 11,
		Close_Menu = 12,
		MenuClose = 12,
		Pause = 13,
		Speed = 14,
		character_gameover = 15,
	}

	//ミニゲームの報酬 (end_run の reward_data)
	[Serializable]
	public class MinigameRewardData
	{
		public string name;		//景品名
		public int num;			//個数
		public int rank;		//景品ランク
	}
}

//ミニゲームのキャラクター操作で使う名前空間 (using されている)
namespace GameManager.definemanma
{
}

//ミニゲームのメッセージ (using されている名前空間)
namespace Message
{
}

//ミニゲームが using する JSON ライブラリの名前空間 (中の型は使わず、JSON は JSONObject で読む)
namespace SimpleJSON
{
}
namespace MiniJSON
{
}

//ミニゲームのデバッグが using する名前空間
namespace GameManager.Define
{
}
