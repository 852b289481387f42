// NGUI の置き換え (replacement): NGUITools (子の追加、有効・無効)
using UnityEngine;

public static class NGUITools
{
	// prefab の複製を parent の子にする (位置・回転・大きさを戻し、レイヤーを親に合わせる)
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		if (go != null && parent != null) Reset(go, parent);
		return go;
	}

	// 空の子を作る
	public static GameObject AddChild(GameObject parent) {
		var go = new GameObject();
		if (parent != null) {
			go.transform.SetParent(parent.transform, false);
			Reset(go, parent);
		}
		return go;
	}

	static void Reset(GameObject go, GameObject parent) {
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	// 2D の当たり判定 (BoxCollider2D) をウィジェットの大きさと基準点 (pivot) に合わせる
	public static void UpdateWidgetCollider(GameObject go) {
		UIWidget w = go.GetComponent<UIWidget>();
		// Only a BoxCollider2D is resized; NGUI's UpdateWidgetCollider also resizes a 3D
		// BoxCollider, which this stub leaves alone.
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (w == null || box == null) return;
		int p = (int)w.pivot;
		box.size = new Vector2(w.width, w.height);
		box.offset = new Vector2((1 - p % 3) * w.width * 0.5f, (p / 3 - 1) * w.height * 0.5f);
	}
}
