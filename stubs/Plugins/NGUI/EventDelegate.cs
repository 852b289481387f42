// NGUI の置き換え (replacement): EventDelegate (ボタンやトゥイーンの通知先。デリゲートか、対象とメソッド名で呼ぶ)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// メソッドに渡す引数 (obj そのもの、または obj の field / プロパティの値)
	[Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		[NonSerialized] public Type expectedType = typeof(void);
		[NonSerialized] object mValue;

		public Parameter() { }
		public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; }

		public object value {
			get {
				if (mValue != null) return mValue;
				if (obj != null && !string.IsNullOrEmpty(this.field)) {
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
					FieldInfo f = obj.GetType().GetField(this.field, flags);
					if (f != null) return f.GetValue(obj);
					PropertyInfo p = obj.GetType().GetProperty(this.field, flags);
					if (p != null) return p.GetValue(obj, null);
				}
				return obj == null ? null : obj;
			}
			set { mValue = value; }
		}

		// 期待される型に合わせる (GameObject ⇔ Component)
		internal object ValueFor(Type type) {
			object v = value;
			if (v is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (v is Component c && type == typeof(GameObject)) return c.gameObject;
			if (v == null && type.IsValueType) return Activator.CreateInstance(type);
			return v;
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot;

	[NonSerialized] Callback mCallback;
	[NonSerialized] MethodInfo mMethod;
	[NonSerialized] bool mBuilt;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; Clear(); } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; Clear(); } }

	// 対象メソッドの引数の数だけ用意される
	public Parameter[] parameters {
		get {
			if (!mBuilt) Build();
			return mParameters;
		}
	}

	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	// 対象が破棄・無効なら呼ばない (ラムダなど MonoBehaviour 以外は常に呼ぶ)
	public bool isEnabled {
		get {
			if (mCallback != null && !(mCallback.Target is MonoBehaviour)) return true;
			return mTarget != null && mTarget.enabled;
		}
	}

	void Clear() { mCallback = null; mMethod = null; mBuilt = false; }

	void Set(Callback call) {
		Clear();
		mCallback = call;
		mTarget = call?.Target as MonoBehaviour;
		mMethodName = call?.Method.Name;
	}
	void Set(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; Clear(); }

	void Build() {
		mBuilt = true;
		mMethod = null;
		if (mParameters == null) mParameters = new Parameter[0];
		if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			mMethod = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(m => m.Name == mMethodName && !m.IsGenericMethodDefinition);
		if (mMethod == null) return;
		ParameterInfo[] ps = mMethod.GetParameters();
		var list = new Parameter[ps.Length];
		for (int i = 0; i < ps.Length; i++) {
			list[i] = mParameters != null && i < mParameters.Length && mParameters[i] != null ? mParameters[i] : new Parameter();
			list[i].expectedType = ps[i].ParameterType;
		}
		mParameters = list;
	}

	bool Matches(Callback call) { return mCallback != null ? mCallback.Equals(call) : call != null && mTarget == call.Target as Object && mMethodName == call.Method.Name; }

	// 呼ぶ (デリゲート、またはメソッド名で reflection)
	public bool Execute() {
		if (mCallback != null) { mCallback(); return true; }
		if (!mBuilt) Build();
		if (mTarget == null || mMethod == null) {
			if (mTarget != null) Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
			return false;
		}
		ParameterInfo[] ps = mMethod.GetParameters();
		object[] args = null;
		if (ps.Length > 0) {
			args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) args[i] = mParameters[i].ValueFor(ps[i].ParameterType);
		}
		try { mMethod.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public override string ToString() {
		if (mCallback != null) return mCallback.Method.Name;
		return mTarget == null ? null : mTarget.GetType().Name + "/" + mMethodName;
	}

	//-------------------------------------------------
	// リスト操作
	//-------------------------------------------------
	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		for (int i = 0; i < list.Count; ) {
			EventDelegate del = list[i];
			if (del != null && del.isEnabled) {
				try { del.Execute(); }
				catch (Exception e) { Debug.LogException(e); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}

	public static bool IsValid(List<EventDelegate> list) { return list != null && list.Any(d => d != null && d.isValid); }

	public static EventDelegate Set(List<EventDelegate> list, Callback callback) {
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}
	public static void Set(List<EventDelegate> list, EventDelegate del) {
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
		if (list == null || callback == null) return null;
		EventDelegate found = list.FirstOrDefault(d => d != null && d.Matches(callback));
		if (found != null) return found;
		var del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot) {
		// EventDelegate does not override Equals here, so Contains compares by reference, and ev
		// itself is added with its oneShot flag overwritten. NGUI's EventDelegate overrides Equals
		// to compare the delegate, or the target and method name, and adds a copy of ev instead.
		if (list == null || ev == null || list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) {
		if (list == null || callback == null) return false;
		int i = list.FindIndex(d => d != null && d.Matches(callback));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}
	/// <summary>
	/// This removes only this same instance, again compared by reference. NGUI removes the first
	/// entry that Equals ev by delegate, or by target and method name.
	/// </summary>
	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }

	// Instantiate はリストを共有するので、複製の Awake で自分用にする
	internal static List<EventDelegate> Own(List<EventDelegate> list) {
		return list == null ? new List<EventDelegate>() : new List<EventDelegate>(list);
	}
}
