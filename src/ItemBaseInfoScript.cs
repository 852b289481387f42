/// <summary>
/// ItemBaseInfoScript.cs
/// 所持アイテム画面のアイテム1つの情報 (アイテムのプレハブに付く)
/// </summary>
using UnityEngine;

public class ItemBaseInfoScript : MonoBehaviour
{
	//アイテムの画像
	[SerializeField]
	private UITexture textureItem;
	//アイテムの画像を押したときの拡大
	[SerializeField]
	private UIButtonScale textureItemButtonScale;

	public UITexture TextureItem { get { return textureItem; } }
	public UIButtonScale TextureItemButtonScale { get { return textureItemButtonScale; } }

	//使用ウィンドウ用の画像
	public Texture2D Texture2dItem { get; set; }

	//アイテムキー
	public string ItemKey { get; set; }
	//カテゴリ (サーバーの category の文字列)
	public string Category { get; set; }
	//アイテム名
	public string Name { get; set; }
	//説明
	public string Remarks { get; set; }
	//所持数
	public int StockCount { get; set; }

	//回復量 (体力回復)
	public int LifeRecoveryValue { get; set; }
	//対象のヒロイン (cha_hal ...。お守り・プレゼント)
	public string AmuletName { get; set; }
	//遭遇率 (お守り)
	public int EncountPoint { get; set; }
	//好感度 (プレゼント)
	public int LovePoint { get; set; }
}
