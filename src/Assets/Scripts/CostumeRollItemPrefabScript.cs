/*
 * A costume list entry. SetItemsParameter stores the item parameters, which are read back when the
 * entry is chosen, and shows the item's name on the label.
 */
using UnityEngine;

public class CostumeRollItemPrefabScript : MonoBehaviour 
{
    public UILabel CostumeNameLabel;

    public GameManager.stItemsParameters itemsParameters;

	public void SetItemsParameter(GameManager.stItemsParameters param)
    {
        this.itemsParameters = param;
        this.CostumeNameLabel.text = param.ItemName;
    }

	// 初期化処理
	void Start () 
	{}

	// 毎フレーム処理
	void Update () 
	{}
}
