// Unity エンジンの代役 (stand-in): フレームの実行、ライフサイクル、コルーチン、シーン、プレースホルダー
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int readyFrame;
		internal float readyTime;
		internal bool done;

		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		// 待ちが終わっていれば次の yield まで進める
		internal void Step() {
			if (done || !Ready()) return;
			waitFor = null;
			while (!done) {
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!moved) {
					stack.Pop();
					if (stack.Count == 0) Stop();
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { stack.Push(nested); continue; }
				waitFor = cur;
				readyFrame = Time.frameCount + 1;
				if (cur is WaitForSeconds w) readyTime = Time.time + w.seconds;
				return;
			}
		}
		bool Ready() {
			if (waitFor == null) return Time.frameCount >= readyFrame;
			if (waitFor is Coroutine c) return c.done;
			if (waitFor is CustomYieldInstruction y) return !y.keepWaiting;
			if (waitFor is WaitForSeconds) return Time.frameCount >= readyFrame && Time.time >= readyTime - 0.0001f;
			// WaitForEndOfFrame, WaitForFixedUpdate and other yielded values resume on the next
			// frame's coroutine pass, which runs after Update, while Unity resumes
			// WaitForEndOfFrame late in the same frame and WaitForFixedUpdate after the next
			// physics step.
			return Time.frameCount >= readyFrame;
		}
	}

	internal class InvokeEntry
	{
		public MonoBehaviour target;
		public string method;
		public float time, rate;
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static string pendingScene;
		internal const int PlaceholderDepth = 5;	// プレースホルダーを埋める深さ (プレハブの中のスクリプトが持つ数字表示まで)
		internal const int PlaceholderCount = 24;	// 配列・List のプレースホルダーの数 (シーンで場所・ボタン・アイテムの種類の数だけ並ぶ配列がある)
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

		internal static IEnumerable<GameObject> AllObjects() {
			return roots.ToList().SelectMany(r => r.transform.SelfAndDescendants());
		}
		static IEnumerable<MonoBehaviour> LiveBehaviours() {
			return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		//-------------------------------------------------
		// メソッド呼び出し (Unity のメッセージ)
		//-------------------------------------------------
		internal static MethodInfo FindMethod(Type type, string name, int args) {
			string key = type.FullName + ":" + name + ":" + args;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
				if (found != null) break;
			}
			return methods[key] = found;
		}
		internal static object Call(MonoBehaviour mb, MethodInfo m, object arg) {
			try {
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
				return r;
			} catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		internal static void Message(MonoBehaviour mb, string name) {
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Call(mb, m, null);
		}
		internal static bool Send(GameObject go, string name, object value) {
			bool found = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
				MethodInfo m = (value != null ? FindMethod(mb.GetType(), name, 1) : null) ?? FindMethod(mb.GetType(), name, 0);
				if (m == null) continue;
				found = true;
				Call(mb, m, value);
			}
			return found;
		}

		//-------------------------------------------------
		// ライフサイクル
		//-------------------------------------------------
		internal static Component AddComponent(GameObject go, Type type) {
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { rc.m_Type0, rc.m_Type1 })
					if (t != null && !t.IsAbstract && go.components.All(c => !t.IsInstanceOfType(c))) AddComponent(go, t);
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.go = go;
			go.components.Add(comp);
			if (go.placeholder) FillPlaceholders(comp, go.placeholderDepth);
			if (comp is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
			return comp;
		}
		static void Wake(MonoBehaviour mb) {
			if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
			if (mb.enabledValue && !mb.destroyed && mb.go.activeInHierarchy) Message(mb, "OnEnable");
		}
		static IEnumerable<GameObject> Subtree(GameObject go) {
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				if (c.go.activeSelfValue)
					foreach (GameObject d in Subtree(c.go)) yield return d;
		}
		internal static void ActiveChanged(GameObject go, bool before) {
			bool after = go.activeInHierarchy;
			if (before == after) return;
			if (!after) Collisions.Forget(go);
			foreach (GameObject g in Subtree(go).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) {
					if (after) Wake(mb);
					else if (mb.awoken) {
						if (mb.enabledValue) Message(mb, "OnDisable");
						foreach (Coroutine c in mb.coroutines.ToList()) c.Stop();
					}
				}
		}
		internal static void EnabledChanged(Behaviour b) {
			if (b is MonoBehaviour mb) {
				if (mb.enabledValue) Wake(mb);
				else Message(mb, "OnDisable");
			}
		}
		internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				bool active = go.activeInHierarchy;
				foreach (GameObject g in go.transform.SelfAndDescendants().ToList())
					foreach (Component c in g.components.ToList()) DestroyComponent(c, active && g.activeInHierarchy);
				foreach (GameObject g in go.transform.SelfAndDescendants().ToList()) g.destroyed = true;
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				else roots.Remove(go);
			} else if (obj is Component comp) {
				if (comp is Transform) { DestroyNow(comp.go); return; }
				DestroyComponent(comp, comp.go.activeInHierarchy);
				comp.go.components.Remove(comp);
			} else obj.destroyed = true;
		}
		static void DestroyComponent(Component c, bool active) {
			if (c.destroyed) return;
			if (c is MonoBehaviour mb) {
				if (active && mb.enabledValue) Message(mb, "OnDisable");
				if (mb.awoken) Message(mb, "OnDestroy");
				foreach (Coroutine co in mb.coroutines.ToList()) co.Stop();
				invokes.RemoveAll(i => i.target == mb);
			}
			c.destroyed = true;
		}

		//-------------------------------------------------
		// コルーチン・Invoke
		//-------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method) {
			if (routine == null) return null;
			if (owner.go == null || !owner.go.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine, method = method, readyFrame = Time.frameCount };
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			co.Step();
			return co;
		}
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) {
			invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, rate = rate });
		}

		//-------------------------------------------------
		// 1フレーム
		//-------------------------------------------------
		internal static void Frame() {
			Time.frameCount++;
			Time.time += Time.deltaTime;
			// Real time is set equal to game time here, whereas Unity's realtimeSinceStartup
			// follows the wall clock.
			Time.realtimeSinceStartup = Time.time;
			// Start (新しく足されたものも)
			for (bool again = true; again; ) {
				again = false;
				foreach (MonoBehaviour mb in LiveBehaviours())
					if (!mb.started && mb.awoken && mb.enabledValue && !mb.destroyed && mb.go.activeInHierarchy) {
						mb.started = again = true;
						Message(mb, "Start");
					}
			}
			// FixedUpdate runs exactly once per frame, just before Update, while Unity runs it
			// zero or more times per frame on its own fixed timestep.
			Broadcast("FixedUpdate");
			Rigidbody2D.Step();
			Broadcast("Update");
			foreach (InvokeEntry i in invokes.Where(i => i.time <= Time.time).ToList()) {
				if (i.rate >= 0) i.time += Math.Max(i.rate, Time.deltaTime); else invokes.Remove(i);
				if (!i.target.destroyed) Message(i.target, i.method);
			}
			foreach (MonoBehaviour mb in LiveBehaviours())
				foreach (Coroutine c in mb.coroutines.ToList()) c.Step();
			// Trigger messages go out after Update and the coroutines, while in Unity they come
			// from the physics step that follows FixedUpdate, before Update.
			Collisions.Step();
			Broadcast("LateUpdate");
			// フレームの終わり: 破棄とシーンの切り替え
			foreach (var d in destroys.Where(d => d.Value <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.Key); }
			if (pendingScene != null) LoadScene();
			Input.EndFrame();
			EngineHost.OnFrameEnded();
		}

		// Start 済みで動いているものすべてに送る
		static void Broadcast(string message) {
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.started && mb.enabledValue && !mb.destroyed && mb.go.activeInHierarchy) Message(mb, message);
		}

		internal static void LoadScene() {
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in roots.ToList()) if (!go.keepOnLoad) DestroyNow(go);
			destroys.RemoveAll(d => d.Key.destroyed);
			Application.loadedLevelName = name;
			GameObject root = new GameObject(name) { placeholder = true };
			// The loaded scene holds only one root object with the script the host names for it,
			// while Unity builds all of the scene's objects from the scene file.
			Type type = EngineHost.SceneScript?.Invoke(name);
			if (type != null) AddComponent(root, type);
			EngineHost.OnSceneLoaded(name);
		}

		//-------------------------------------------------
		// プレースホルダー (書かれていないシーンデータの代わり)
		//-------------------------------------------------
		internal static GameObject MakePlaceholder(string name, Transform parent, int depth, Type type = null) {
			var go = new GameObject(name, false) { placeholder = true, placeholderDepth = depth };
			if (parent != null) {
				go.transform.parentValue = parent;
				parent.children.Add(go.transform);
				go.activeSelfValue = EngineHost.PlaceholderActive?.Invoke(name, type ?? typeof(GameObject)) ?? true;
			}
			return go;
		}
		internal static FieldInfo[] SerializedFields(Type type) {
			if (serialized.TryGetValue(type, out FieldInfo[] list)) return list;
			var fields = new List<FieldInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly));
			return serialized[type] = fields.ToArray();
		}
		// 今のシーンではないシーンのルートスクリプト (シーンの基底クラス Scene_BaseScript<T> を継ぐもの)
		static bool OtherScenesScript(Type t) {
			bool sceneScript = false;
			for (Type b = t.BaseType; b != null; b = b.BaseType) sceneScript |= b.IsGenericType && b.Name == "Scene_BaseScript`1";
			return sceneScript && t != EngineHost.SceneScript?.Invoke(Application.loadedLevelName);
		}
		static bool Fillable(Type t) {
			return t == typeof(GameObject) || t == typeof(Transform) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
		}
		// 同じ名前のフィールドは同じオブジェクト (同じオブジェクトの2つのスクリプトが同じウィンドウを持つシーンのように)
		static object PlaceholderFor(Type t, string name, Transform parent, int depth) {
			// シーンのルートスクリプトを指すフィールドはそのシーンのもの (シーンに1つだけ)
			if (Application.loadedLevelName.Length > 0 && t == EngineHost.SceneScript?.Invoke(Application.loadedLevelName)) {
				Component root = roots.FirstOrDefault(r => r.name == Application.loadedLevelName)?.components.FirstOrDefault(t.IsInstanceOfType);
				if (root != null) return root;
			}
			GameObject go = parent.children.Select(c => c.go).FirstOrDefault(c => c.placeholder && c.name == name) ?? MakePlaceholder(name, parent, depth, t);
			if (t == typeof(GameObject)) return go;
			if (t == typeof(Transform)) return go.transform;
			return go.components.FirstOrDefault(t.IsInstanceOfType) ?? AddComponent(go, t);
		}
		/// <summary>
		/// Unassigned reference fields get made-up objects here, and arrays and Lists of them get
		/// PlaceholderCount entries, where Unity leaves such fields as the scene data set them,
		/// null or empty.
		/// </summary>
		internal static void FillPlaceholders(Component comp, int depth) {
			if (depth >= PlaceholderDepth) return;
			foreach (FieldInfo f in SerializedFields(comp.GetType())) {
				if (f.GetValue(comp) is object v && !(v is Object o && o.destroyed)) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(comp, "");	// Unity のシリアライズされた文字列は null にならない
				else if (t == typeof(string[])) f.SetValue(comp, Enumerable.Repeat("", PlaceholderCount).ToArray());	// 文字列の配列 (ファイル名の並びなど) も空の文字列で
				else if (OtherScenesScript(t)) continue;	// シーンデータは別のシーンのものを指せない
				else if (Fillable(t)) f.SetValue(comp, PlaceholderFor(t, f.Name, comp.transform, depth + 1));
				else if (t.IsArray && Fillable(t.GetElementType())) {
					Array a = Array.CreateInstance(t.GetElementType(), PlaceholderCount);
					for (int i = 0; i < PlaceholderCount; i++) a.SetValue(PlaceholderFor(t.GetElementType(), f.Name + " (" + i + ")", comp.transform, depth + 1), i);
					f.SetValue(comp, a);
				} else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Fillable(t.GetGenericArguments()[0])) {
					var l = (IList)Activator.CreateInstance(t);
					for (int i = 0; i < PlaceholderCount; i++) l.Add(PlaceholderFor(t.GetGenericArguments()[0], f.Name + " (" + i + ")", comp.transform, depth + 1));
					f.SetValue(comp, l);
				}
			}
		}

		//-------------------------------------------------
		// Instantiate (中の参照は複製を指す)
		//-------------------------------------------------
		internal static Object Instantiate(Object original, Transform parent) {
			GameObject src = original as GameObject ?? (original as Component)?.go;
			// Anything that is neither a GameObject nor a Component, such as a Material or
			// TextAsset, comes back as the same object, while Unity's Instantiate returns a copy.
			if (src == null) return original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			if (parent != null) { copy.transform.parentValue = parent; parent.children.Add(copy.transform); }
			else { roots.Add(copy); copy.inScene = true; }
			foreach (GameObject g in copy.transform.SelfAndDescendants().ToList())
				if (g.placeholder) foreach (Component c in g.components.ToList()) if (!(c is Transform)) FillPlaceholders(c, g.placeholderDepth);
			if (copy.activeInHierarchy) ActiveChanged(copy, false);
			return original is GameObject ? copy : map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			var dst = new GameObject(src.name, false) {
				activeSelfValue = src.activeSelfValue, tag = src.tag, layer = src.layer,
				placeholder = src.placeholder, placeholderDepth = src.placeholderDepth,
			};
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Skip(1)) {
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = dst;
				if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
				dst.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children) {
				GameObject cc = CloneTree(child.go, map);
				cc.transform.parentValue = dst.transform;
				dst.transform.children.Add(cc.transform);
			}
			return dst;
		}
		static object Remap(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a) {
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) nl.Add(Remap(x, map));
				return nl;
			}
			// [Serializable] の入れ物クラスは中身ごと複製する
			if (v != null && v.GetType().IsClass && v.GetType().IsSerializable && !v.GetType().FullName.StartsWith("System.")) {
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
				foreach (FieldInfo f in SerializedFields(v.GetType())) f.SetValue(copy, Remap(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
			// エンジンの部品 (当たり判定の大きさ、体の重力など) の値も複製する
			for (Type t = src.GetType(); t != null && t.Assembly == typeof(Engine).Assembly && t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(dst, Remap(f.GetValue(src), map));
		}
	}
}
