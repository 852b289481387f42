/// <summary>
/// CostumeInfoScript.cs
/// 応援部設定の着せ替えボタンの情報
/// </summary>
using UnityEngine;

public class CostumeInfoScript : MonoBehaviour
{
	//着せ替えの種類
	public enum CostumeButtonKind {
		私服,
		制服,
		水着,
		メイド服,
		パジャマ,
		チャイナ,
		ウェイトレス,
		アイドル,
		ウェディングドレス,
	}

	public CostumeButtonKind CostumeKind;
	//衣装のアイテムキー
	public string CostumeItemKey;
	//入手した日付
	public string GetDate;
}
