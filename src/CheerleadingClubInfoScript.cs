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

	//ミニゲームのエリア (エリア番号 - 1)
	public enum StageKind {
		学校,
		商店街,
		遊園地,
	}

	public CharacterName CharaName;		//このボタンのヒロイン
	public StageKind StageKindName;		//このボタンのエリア
	public int FanclubJoinFlag;			//応援部に入っているか (1: 入部)
}
