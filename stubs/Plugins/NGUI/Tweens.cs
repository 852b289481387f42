// NGUI の置き換え (replacement): トゥイーン UITweener / TweenAlpha / TweenColor / TweenPosition / TweenScale / UIPlayTween / UISpriteAnimation
// 有効な間、Update で Time.deltaTime ずつ進む。Once は終わると自分を無効にして onFinished を呼ぶ
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;		// 1: 前へ / -1: 逆へ
	bool mStarted;
	float mStartTime;

	// 0 (from) .. 1 (to)
	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); Sample(mFactor, false); } }

	protected virtual void Awake() { onFinished = EventDelegate.Own(onFinished); }

	protected virtual void Update() {
		// Time advances only by scaled Time.deltaTime. NGUI's option to ignore the time scale does
		// not exist here.
		float delta = Time.deltaTime;
		if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
		if (Time.time + 0.0001f < mStartTime) return;

		mFactor += (duration > 0f ? delta / duration : 1000f) * mDirection;
		if (style == Style.Loop) {
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 1f - Mathf.Repeat(mFactor - 1f, 1f); mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = Mathf.Repeat(-mFactor, 1f); mDirection = 1f; }
		} else if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f) {
			// 終わり: 無効にしてから通知 (通知の中でまた再生してよい)
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = prev; }
			return;
		}
		Sample(mFactor, false);
	}

	/// <summary>
	/// The factor goes through linearly. NGUI first reshapes it with the tween's animationCurve and
	/// easing method, and this stub has neither.
	/// </summary>
	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward) {
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// 向きの始まりに戻す (delay もやり直す)
	public void ResetToBeginning() {
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}
}

// 同じオブジェクトの UIRect (UIWidget, UIPanel) の alpha。無ければ自分で値を持つ
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float mAlpha = 1f;

	UIRect Rect() { return GetComponents<UIRect>().FirstOrDefault(); }
	public float value {
		get { UIRect r = Rect(); return r != null ? r.alpha : mAlpha; }
		set { mAlpha = value; UIRect r = Rect(); if (r != null) r.alpha = value; }
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
}

// 同じオブジェクトの UIWidget の色。無ければ自分で値を持つ
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	Color mColor = Color.white;

	UIWidget Widget() { return GetComponents<UIWidget>().FirstOrDefault(); }
	public Color value {
		get { UIWidget w = Widget(); return w != null ? w.color : mColor; }
		set { mColor = value; UIWidget w = Widget(); if (w != null) w.color = value; }
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}

// transform.localPosition
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

// transform.localScale
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

// tweenTarget (無ければ自分) の同じ tweenGroup のトゥイーンを再生する。OnClick でも前へ再生
// 再生したトゥイーンがすべて終わると onFinished を呼ぶ (プレハブのデータが無くトゥイーンが無いときはすぐ終わる)
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive;

	void OnClick() { if (enabled) Play(true); }

	public void Play(bool forward) {
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy) return;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		mActive = 0;
		foreach (UITweener tw in tweens)
			if (tw.tweenGroup == tweenGroup) {
				mActive++;
				EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
				tw.Play(forward);
			}
		if (mActive == 0) EventDelegate.Execute(onFinished);
	}

	void OnTweenFinished() { if (--mActive == 0) EventDelegate.Execute(onFinished); }
}

//-------------------------------------------------
// スプライトのコマ送り: アトラスの namePrefix で始まるスプライトを framesPerSecond で順に出す
//-------------------------------------------------
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	// アトラスに絵が無いときのコマ数 (待っている呼び出し側のために、短く再生して終わる)
	const int BlankFrames = 8;

	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	// 既定は一度だけ: シーンのデータが無く、呼び出し側は isPlaying が false になるのを待つため (NGUI の既定は true)
	[SerializeField] protected bool mLoop = false;

	UISprite mSprite;
	readonly List<string> mSpriteNames = new List<string>();
	float mDelta;
	int mIndex;
	bool mActive = true;

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }

	void Start() { RebuildSpriteList(); }

	void Update() {
		if (!mActive || mFPS <= 0) return;
		if (mSprite == null) RebuildSpriteList();
		if (mSpriteNames.Count < 2) { mActive = mLoop; return; }
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (mActive && mDelta + 0.0001f >= rate) {
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count) {
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive) ShowFrame();
		}
	}

	void RebuildSpriteList() {
		mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null) return;
		if (mSprite.atlas != null)
			mSpriteNames.AddRange(mSprite.atlas.spriteList.Select(s => s.name).Where(n => n != null && n.StartsWith(mPrefix ?? "")).OrderBy(n => n, System.StringComparer.Ordinal));
		if (mSpriteNames.Count == 0)
			for (int i = 1; i <= BlankFrames; i++) mSpriteNames.Add(string.IsNullOrEmpty(mPrefix) ? mSprite.spriteName : mPrefix + i);
	}

	public void Play() { mActive = true; }
	public void Pause() { mActive = false; }
	public void ResetToBeginning() {
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite == null) RebuildSpriteList();
		if (mSpriteNames.Count > 0) ShowFrame();
	}

	void ShowFrame() { if (mSprite != null) mSprite.spriteName = mSpriteNames[mIndex]; }
}
