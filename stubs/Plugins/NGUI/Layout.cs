// NGUI の置き換え (replacement): 並べる・スクロールする部品 UIGrid / UIScrollView / UICenterOnChild / UIWrapContent
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//-------------------------------------------------
// グリッド: 有効な子を cellWidth x cellHeight の升目に並べる (maxPerLine ごとに折り返す)
//-------------------------------------------------
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;
	public Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	// 並べる順の子 (hideInactive なら有効なものだけ)
	public List<Transform> GetChildList() {
		List<Transform> list = transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeSelf).ToList();
		Comparison<Transform> cmp = null;
		switch (sorting) {
			case Sorting.Alphabetic: cmp = (a, b) => string.Compare(a.name, b.name); break;
			case Sorting.Horizontal: cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
			case Sorting.Vertical: cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
			// With Sorting.None, a set onCustomSort still sorts the list here. NGUI sorts only for
			// the other modes and leaves None in sibling order.
			default: cmp = onCustomSort; break;
		}
		// 安定した並べ替え
		if (cmp != null) list = list.OrderBy(t => t, Comparer<Transform>.Create(cmp)).ToList();
		return list;
	}
	public Transform GetChild(int index) {
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}
	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

	public void Reposition() {
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		var cells = new List<Vector2>();
		foreach (Transform t in list) {
			// 横並び: x が列、縦並び: x が行
			cells.Add(arrangement == Arrangement.Horizontal ? new Vector2(x, y) : new Vector2(y, x));
			maxX = Math.Max(maxX, x);
			maxY = Math.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
		float cols = arrangement == Arrangement.Horizontal ? maxX : maxY;
		float rows = arrangement == Arrangement.Horizontal ? maxY : maxX;
		// pivot による寄せ (TopLeft なら左上が原点)
		int p = (int)pivot;
		float px = (p % 3) * 0.5f, py = 1f - (p / 3) * 0.5f;
		float offX = cols * cellWidth * px, offY = -rows * cellHeight * (1f - py);
		for (int i = 0; i < list.Count; i++) {
			Vector3 pos = list[i].localPosition;
			list[i].localPosition = new Vector3(cells[i].x * cellWidth - offX, -cells[i].y * cellHeight - offY, pos.z);
		}
	}
}

//-------------------------------------------------
// スクロールビュー: 位置の状態を持つ (ドラッグ量 0..1)
//-------------------------------------------------
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	// シーンのデータが無いので、縦長の画面でよく使う縦スクロールを既定にする (NGUI の既定は Horizontal)
	public Movement movement = Movement.Vertical;
	public Vector3 currentMomentum = Vector3.zero;
	// 子の UICenterOnChild が有効になると自分を入れる
	[HideInInspector] public UICenterOnChild centerOnChild;

	Vector2 mDragAmount;

	public void ResetPosition() { SetDragAmount(0f, 0f, false); currentMomentum = Vector3.zero; }
	/// <summary>
	/// This only clamps and stores the two amounts. Unlike NGUI, it moves no panel or child, and
	/// updateScrollbars is ignored.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars) { mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y)); }

	// 中身が見える範囲 (パネルの切り抜き、無ければ画面) より高いか
	public bool shouldMoveVertically {
		get {
			if (movement == Movement.Horizontal) return false;
			UIPanel panel = GetComponents<UIPanel>().FirstOrDefault();
			float view = panel != null && panel.baseClipRegion.w > 0f ? panel.baseClipRegion.w : Screen.height;
			float min = float.MaxValue, max = float.MinValue;
			foreach (Transform t in Descendants(transform)) {
				float cy = transform.InverseTransformPoint(t.position).y;
				UIWidget w = t.GetComponents<UIWidget>().FirstOrDefault();
				float h = w != null ? w.height * 0.5f : 0f;
				min = Math.Min(min, cy - h);
				max = Math.Max(max, cy + h);
			}
			return max > min && max - min > view + 0.1f;
		}
	}

	static IEnumerable<Transform> Descendants(Transform t) {
		foreach (Transform c in t)
			if (c.gameObject.activeSelf) {
				yield return c;
				foreach (Transform d in Descendants(c)) yield return d;
			}
	}
}

//-------------------------------------------------
// 子のひとつを中央に寄せる。Index / NextCenterOn / BeforeCenterOn はこのゲームで足された分
//-------------------------------------------------
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }
	// 中央の子の番号 (有効な子の中で)
	public int Index { get; set; }

	void OnEnable() {
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv != null) sv.centerOnChild = this;
		Recenter();
	}

	List<Transform> Children() { return transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).ToList(); }

	// 今の中央の子 (無ければ最初の子) に寄せ直す
	public void Recenter() {
		List<Transform> list = Children();
		if (list.Count == 0) return;
		Transform t = mCenteredObject != null && list.Contains(mCenteredObject.transform) ? mCenteredObject.transform : list[0];
		CenterOn(t);
	}

	/// <summary>
	/// This records the target and calls onCenter at once. Unlike NGUI, no spring moves the scroll
	/// view's panel to bring the child to the middle.
	/// </summary>
	public void CenterOn(Transform target) {
		if (target == null) return;
		mCenteredObject = target.gameObject;
		int i = Children().IndexOf(target);
		if (i >= 0) Index = i;
		onCenter?.Invoke(mCenteredObject);
	}

	/// <summary>
	/// animation is unused here and in BeforeCenterOn, so the change is immediate either way.
	/// </summary>
	public void NextCenterOn(bool animation) {
		List<Transform> list = Children();
		if (Index + 1 < list.Count) CenterOn(list[Index + 1]);
	}
	public void BeforeCenterOn(bool animation) {
		List<Transform> list = Children();
		if (Index - 1 >= 0 && Index - 1 < list.Count) CenterOn(list[Index - 1]);
	}
}

//-------------------------------------------------
// 回るリストの並べ方: 子を itemSize ごとに縦に並べる (見えない端の子を反対側へ回す切り抜きは無い)
//-------------------------------------------------
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	// 名前順に並べ替えて並べ直す
	public void SortAlphabetically() {
		List<Transform> list = transform.Cast<Transform>().OrderBy(t => t.name, StringComparer.Ordinal).ToList();
		for (int i = 0; i < list.Count; i++) list[i].SetSiblingIndex(i);
		WrapContent();
	}

	// 子を今の並びで並べる
	public void WrapContent() {
		int i = 0;
		foreach (Transform t in transform) t.localPosition = new Vector3(0f, -itemSize * i++, 0f);
	}
}
