/// <summary>
/// RollListForNGUIScript.cs
/// 回して選ぶリスト (NGUI の UIWrapContent と、同じオブジェクトの UICenterOnChild)
/// </summary>
using UnityEngine;

public class RollListForNGUIScript : MonoBehaviour
{
	//並べるリスト
	public UIWrapContent RollList;
	//選ぶときにSEを鳴らすか
	public bool OnSound;

	//中央に寄せる部品 (リストと同じオブジェクト)
	public UICenterOnChild RollListCenterOnChild {
		get { return RollList.GetComponent<UICenterOnChild>(); }
	}

	/// <summary>
	/// 項目をすべて消す
	/// </summary>
	public void ResetListItem() {
		OnSound = false;
		foreach (Transform child in RollList.transform) {
			Destroy(child.gameObject);
		}
		RollList.transform.DetachChildren();
	}

	/// <summary>
	/// 項目を足す
	/// </summary>
	public void AddListItem(GameObject item) {
		item.transform.parent = RollList.transform;
		item.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 中央の項目
	/// </summary>
	public GameObject GetCenterGameObject() {
		return RollListCenterOnChild.centeredObject;
	}
}
