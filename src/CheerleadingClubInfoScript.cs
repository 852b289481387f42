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
}
