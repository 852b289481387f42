/// <summary>
/// GameState.cs
/// ミニゲームの進行状況
/// </summary>
namespace MinigameManager
{
	public enum GameState {
		Pause,		//一時停止 (開始前・ポーズ中)
		Start,		//スタート表示中
		Play,		//プレイ中
		Clear,		//ゴール
		GameOver,	//ゲームオーバー
	}

	//ミニゲームのキャラクターのモーション
	public enum CharacterMotion {
		Idle,
		Happy,
	}
}
