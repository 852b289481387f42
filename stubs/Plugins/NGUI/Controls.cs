// NGUI の置き換え (replacement): 操作部品 UIButton / UIButtonMessage / UIButtonScale / UIEventTrigger / UIToggle / UIInput / UIProgressBar / UISlider / UIScrollBar / UIPopupList
// タップは Unity のメッセージ (OnClick, OnPress) で届く (player の send PATH OnClick)
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//-------------------------------------------------
// ボタン: OnClick で onClick を呼ぶ
//-------------------------------------------------
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;
	[SerializeField] Color mDefaultColor = Color.white;

	// false のときは押せない (コンポーネントは有効のまま)
	public bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; } }

	// 同じオブジェクトのスプライトに反映する
	public string normalSprite {
		get { UISprite s = Sprite(); return mNormalSprite ?? s?.spriteName; }
		set { mNormalSprite = value; UISprite s = Sprite(); if (s != null) s.spriteName = value; }
	}
	public Color defaultColor {
		get { return mDefaultColor; }
		set { mDefaultColor = value; UIWidget w = GetComponents<UIWidget>().FirstOrDefault(); if (w != null) w.color = value; }
	}

	UISprite Sprite() { return GetComponents<UISprite>().FirstOrDefault(); }

	void Awake() { onClick = EventDelegate.Own(onClick); }

	void OnClick() {
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

// 押されたら target に functionName のメッセージを送る (引数は押されたオブジェクト)
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public bool includeChildren;

	void OnClick() {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		if (includeChildren) t.BroadcastMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		else t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// 押したときの拡大 (見た目だけなので値を持つだけ)
public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
}

// メッセージごとの通知先のリスト
public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void Awake() {
		onPress = EventDelegate.Own(onPress);
		onRelease = EventDelegate.Own(onRelease);
		onClick = EventDelegate.Own(onClick);
	}
	void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }
	void OnClick() { Fire(onClick); }
	void Fire(List<EventDelegate> list) {
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}

//-------------------------------------------------
// トグル: OnClick で切り替わり、変わったら onChange
//-------------------------------------------------
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;
	// 0 以外: 同じ group のうちオンは1つ (タブ)。オンのものは押しても消えず、ほかが点くと消える
	public int group;

	/// <summary>
	/// Toggling only stores the flag and runs onChange. Unlike NGUI, no checkmark widget is shown
	/// or hidden.
	/// </summary>
	public bool value {
		get { return mValue; }
		set {
			if (mValue == value || !value && group != 0) return;
			if (value && group != 0)
				foreach (UIToggle other in FindObjectsOfType<UIToggle>())
					if (other != this && other.group == group && other.mValue) other.Set(false);
			Set(value);
		}
	}

	void Set(bool state) {
		mValue = state;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}

	void Awake() { onChange = EventDelegate.Own(onChange); }
	void OnClick() { if (enabled) value = !value; }
}

// 文字入力 (player の type PATH TEXT が value を設定する)
public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";
	public string defaultText = "";
	// 入力した文字を見せるラベル
	public UILabel label;

	// 文字が変わると呼ぶもの
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value {
		get { return mValue; }
		set {
			string before = mValue;
			mValue = value ?? "";
			if (label != null) label.text = mValue;
			if (before != mValue) EventDelegate.Execute(onChange);
		}
	}
}

//-------------------------------------------------
// ゲージ・スライダー・スクロールバー: 0..1 の値。値が変わると onChange (その中で変えた値では呼ばない)
//-------------------------------------------------
public class UIProgressBar : MonoBehaviour
{
	static UIProgressBar current;	// onChange を呼んでいるもの

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected float mAlpha = 1f;

	/// <summary>
	/// The value is only stored. Unlike NGUI's progress bar, no foreground widget or thumb is
	/// resized or moved.
	/// </summary>
	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

//-------------------------------------------------
// ポップアップリスト: OnClick で開閉、値を選ぶと閉じて onChange
//-------------------------------------------------
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;
	bool mOpen;

	public bool isOpen { get { return mOpen; } }
	public string value {
		get { return mSelectedItem; }
		set {
			mOpen = false;
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	void Awake() {
		items = items == null ? new List<string>() : new List<string>(items);
		onChange = EventDelegate.Own(onChange);
	}
	/// <summary>
	/// Opening only flips a flag. Unlike NGUI, no list of item labels is built on screen, so a
	/// choice arrives only by setting value.
	/// </summary>
	void OnClick() { if (enabled) mOpen = !mOpen; }
}
