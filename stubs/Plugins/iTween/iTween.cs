// iTween の置き換え (replacement): 呼ばれているものだけ。対象の GameObject に付いてフレームごとに動かす
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeOutQuint, easeOutBounce }

	// 動いている tween の引数
	public static List<Hashtable> tweens = new List<Hashtable>();

	string kind;
	Hashtable args;
	float time, delay, elapsed;
	bool isLocal, paused;
	Vector3 start, end;
	float fromValue, toValue;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		// An odd last argument has no partner and is dropped here, while iTween's Hash logs an
		// error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, "moveadd", args); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "rotateadd", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punch", args); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void Stop() { foreach (iTween t in FindObjectsOfType<iTween>()) t.Finish(false); }
	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.Finish(false); }
	// 種類 ("MoveTo" は move の To) が合うものだけ止める
	public static void Stop(GameObject target, string type) {
		foreach (iTween t in target.GetComponents<iTween>())
			if (string.Equals(t.kind, type, System.StringComparison.OrdinalIgnoreCase) || string.Equals(t.kind + "to", type, System.StringComparison.OrdinalIgnoreCase)) t.Finish(false);
	}
	public static void Pause() { foreach (iTween t in FindObjectsOfType<iTween>()) t.paused = true; }
	public static void Resume() { foreach (iTween t in FindObjectsOfType<iTween>()) t.paused = false; }

	static void Launch(GameObject target, string kind, Hashtable args) {
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.time = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		tweens.Add(args);
		t.Begin();
	}

	float Get(string key, float def) { return args.Contains(key) ? System.Convert.ToSingle(args[key]) : def; }
	Vector3 Current { get { return isLocal ? transform.localPosition : transform.position; } set { if (isLocal) transform.localPosition = value; else transform.position = value; } }

	void Begin() {
		start = Current;
		Vector3 amount = new Vector3(Get("x", 0), Get("y", 0), Get("z", 0));
		switch (kind) {
		case "move":
			// When a path is given only its last point is used, so the object goes straight there
			// instead of along the path as in iTween.
			if (args["path"] is Vector3[] path && path.Length > 0) end = path[path.Length - 1];
			else if (args["position"] is Vector3 p) end = p;
			else end = new Vector3(Get("x", start.x), Get("y", start.y), Get("z", start.z));
			break;
		case "moveadd": end = start + amount; break;
		case "rotateadd": start = transform.localEulerAngles; end = start + amount; break;
		case "punch": case "shake": end = amount; break;
		case "value": fromValue = Get("from", 0); toValue = Get("to", 0); break;
		}
		if (args.Contains("speed") && kind == "move") time = Vector3.Distance(start, end) / System.Math.Max(0.0001f, Get("speed", 1));
		Callback("onstart", null);
	}

	void Update() {
		if (paused) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		// easetype and looptype are never read, so every tween runs once at linear speed, unlike
		// iTween, which applies the named ease and can loop.
		float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
		switch (kind) {
		case "move": case "moveadd": Current = Vector3.Lerp(start, end, t); break;
		case "rotateadd": transform.localEulerAngles = Vector3.Lerp(start, end, t); break;
		case "shake": Current = start + new Vector3(Random.Range(-1f, 1f) * end.x, Random.Range(-1f, 1f) * end.y, Random.Range(-1f, 1f) * end.z) * (1 - t); break;
		case "punch": transform.localScale = Vector3.one + end * Mathf.Sin(t * Mathf.PI) * (1 - t); break;
		case "value": Callback("onupdate", fromValue + (toValue - fromValue) * t); break;
		}
		if (kind != "value") Callback("onupdate", null);
		if (t >= 1) Finish(true);
	}

	void Finish(bool complete) {
		if (kind == "shake") Current = start;
		if (kind == "punch") transform.localScale = Vector3.one;
		tweens.Remove(args);
		Destroy(this);
		enabled = false;
		if (complete) Callback("oncomplete", null);
	}

	// コールバック: 名前のメソッドを target (無ければ自分の GameObject) に送る
	void Callback(string key, object value) {
		if (!(args[key] is string method)) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, value ?? args[key + "params"], SendMessageOptions.DontRequireReceiver);
	}
}
