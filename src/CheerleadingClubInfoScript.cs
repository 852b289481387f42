/// <summary>
/// CheerleadingClubInfoScript.cs
/// 応援部 (ファンクラブ) のヒロインの情報
/// </summary>
using UnityEngine;

public class CheerleadingClubInfoScript : MonoBehaviour
{
	//ヒロイン (CharacterType と同じ並び)
	public enum CharacterName {
		遙香,
		美夢,
		咲美,
		響,
		恭子,
		CharacterNumMax,
	}

	//===============================================
	//	応援部の情報 (aid/start_aid.php)
	//===============================================

	//部のヒロイン (シーンで設定)
	public CharacterName CharaName;
	//入部状態 (0 入部可能, 1 入部中, 2 退部処理中)
	public int FanclubJoinFlag;
	//ヒロインの親密度
	public int ImpressionLevel;
	//部員数
	public int CheeringSquadCount;
	//部員の親愛度の合計
	public long AllLovePointCount;
	//ミニゲームのエリア (エリア番号 - 1)
	public enum StageKind {
		学校,
		商店街,
		遊園地,
	}

	//このボタンのエリア (ミニゲーム)
	public StageKind StageKindName;
}
