/// <summary>
/// RollListForNGUIScript.cs
/// 回るリスト (着せ替えの背景・衣装・表情・ポーズを選ぶ)。中央に来た項目が選ばれたもの
/// </summary>
using GameManager;
using UnityEngine;

public class RollListForNGUIScript : MonoBehaviour
{
	//項目を並べるもの
	public UIWrapContent RollList;

	//中央に寄せるもの (並べるものと同じオブジェクト)
	public UICenterOnChild RollListCenterOnChild {
		// Fetched by GetComponent on each access, so it must sit on RollList's object.
		get { return RollList.GetComponent<UICenterOnChild>(); }
	}

	//中央が変わったら音を鳴らすか (並べ終わってから有効にする)
	public bool OnSound;

	void Awake() {
		RollListCenterOnChild.onCenter = OnCenter;
	}

	void OnCenter(GameObject centeredObject) {
		if (OnSound) {
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);
		}
	}

	//項目をすべて消す
	public void ResetListItem() {
		// Muted while rebuilding; callers turn OnSound back on after adding items.
		OnSound = false;
		// Back to front, each child detached first because Destroy waits until frame end and
		// childCount would still include it.
		for (int i = RollList.transform.childCount - 1; i >= 0; i--) {
			Transform child = RollList.transform.GetChild(i);
			child.parent = null;
			Destroy(child.gameObject);
		}
	}

	public void AddListItem(GameObject item) {
		item.transform.parent = RollList.transform;
		// Reset so the wrap content places the item from a neutral start.
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
	}

	//中央の項目
	public GameObject GetCenterGameObject() {
		return RollListCenterOnChild.centeredObject;
	}
}
