/// <summary>
/// EventRankingCharacterInfo.cs
/// ランキングのヒロインのタブ (押されたタブのヒロイン)
/// </summary>
using GameManager;
using UnityEngine;

public class EventRankingCharacterInfo : MonoBehaviour
{
	public CharacterType TabCharacterSelectKind;
}
