/// <summary>
/// CoinHistoryButtonScript.cs
/// コイン購入履歴の日付ボタン (押されたらその日の明細を出す)
/// </summary>
using UnityEngine;

public class CoinHistoryButtonScript : MonoBehaviour
{
	public string Date = string.Empty;
}
