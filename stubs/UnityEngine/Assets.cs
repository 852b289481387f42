// Unity エンジンの代役 (stand-in): アセット (空の代わり)、よく使う部品、WWW
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	//-------------------------------------------------
	// アセット: 絵や音は空の代わり
	//-------------------------------------------------
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
	}
	public class Texture : Object
	{
		public int width = 2, height = 2;
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The bytes are not decoded, so width and height stay as they were, where Unity reads the
		/// image and resizes the texture to it.
		/// </summary>
		public bool LoadImage(byte[] data) { return true; }
		public void Apply() { }
	}
	public class Sprite : Object { public Texture2D texture = new Texture2D(); }
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public int renderQueue;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
	}
	public class AudioClip : Object { public float length; }

	//-------------------------------------------------
	// 部品: 状態を持つだけ
	//-------------------------------------------------
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public int sortingOrder;
	}
	public class Camera : Behaviour
	{
		/// <summary>
		/// This returns whatever Camera is found first, while Unity's Camera.main is the enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		public float orthographicSize = 1f;
		public float depth;
		public Color backgroundColor;
		public int cullingMask = -1;
		/// <summary>
		/// These four conversions hand back the point unchanged, where Unity projects it through
		/// the camera's position, size and viewport.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return p; }
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, isPlaying;
		/// <summary>
		/// isPlaying stays true until Stop is called, while in Unity it turns false once a
		/// non-looping clip ends; PlayOneShot does nothing at all.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
		// 音は鳴らないので出力は無音
		public void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center { get { return offset; } set { offset = value; } }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f, mass = 1f;
		public bool isKinematic;
		public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }

		// 物理の1ステップ (FixedUpdate の後): 重力 (isKinematic でないもの) で速さが変わり、速さで動く
		static readonly Vector2 gravity = new Vector2(0f, -9.81f);
		/// <summary>
		/// Only gravity and velocity are applied, with no drag and no contact response, so bodies
		/// pass through each other, unlike Unity's 2D physics.
		/// </summary>
		internal static void Step() {
			foreach (Rigidbody2D body in Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList()) {
				if (!body.isKinematic) body.velocity += gravity * body.gravityScale * Time.fixedDeltaTime;
				body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0f) * Time.fixedDeltaTime;
			}
		}
	}
	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider?.gameObject; } }
	}
	public class Animation : Behaviour
	{
		public string playing;
		public bool isPlaying { get { return playing != null; } }
		public bool Play(string name) { playing = name; return true; }
		public void Stop() { playing = null; }
	}
	public class Animator : Behaviour
	{
		public string trigger;	// 最後に引かれたトリガー
		public void SetTrigger(string name) { trigger = name; }
		// 再生中のステート (どのステートも 1 秒で 1 周)
		string state;
		float startTime;
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; startTime = Time.time - normalizedTime; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state, Time.time - startTime); }
	}
	public struct AnimatorStateInfo
	{
		readonly string name;
		public readonly float normalizedTime;
		public AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }
		public bool IsName(string stateName) { return name == stateName; }
	}
	// 粒は描かない。再生は startDelay のあと duration 秒 (playbackSpeed 倍で進む)、loop なら止めるまで。作られたときから再生する (playOnAwake)
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float duration = 1f, startDelay, playbackSpeed = 1f;
		public bool loop;
		public int particleCount;
		public Renderer renderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<Renderer>(); } }
		bool playing = true, paused;
		float played, from = Time.time;	// 止めたときまでに進んだ時間、再生を続けた時刻
		float Played { get { return played + (playing && !paused ? (Time.time - from) * playbackSpeed : 0f); } }
		public bool isPlaying { get { return playing && !paused && (loop || Played < startDelay + duration); } }
		public bool IsAlive() { return paused || isPlaying; }
		public void Play() { if (isPlaying) return; if (!paused) played = 0f; playing = true; paused = false; from = Time.time; }
		public void Pause() { if (isPlaying) { played = Played; paused = true; } }
		public void Stop() { playing = paused = false; played = 0f; }
	}
	public class SkinnedMeshRenderer : Renderer
	{
		public Material[] materials = new Material[0];
	}
	public class SpriteRenderer : Renderer { }

	// 衝突 (フレームごとに箱どうしの重なりを調べる)
	// 重なり始めた組に OnTriggerEnter、離れた組に OnTriggerExit (どちらかが isTrigger の組、両方の部品へ相手を渡す)。
	// 無効になった・破棄されたオブジェクトの組は忘れる (Unity と同じく Exit は呼ばず、有効に戻れば Enter がまた来る)
	internal static class Collisions
	{
		static readonly HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();

		/// <summary>
		/// Unlike Unity, a pair reports with no Rigidbody on either object, only BoxCollider and
		/// BoxCollider2D pairs are checked, non-trigger pairs get no OnCollisionEnter, and
		/// OnTriggerStay is never sent.
		/// </summary>
		internal static void Step() {
			touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed || ((Component)p.Item1).gameObject.destroyed || ((Component)p.Item2).gameObject.destroyed);
			var boxes = Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
			var now = new HashSet<(Object, Object)>();
			Pairs(boxes.OfType<BoxCollider>().Where(c => c.enabled).ToList(), (a, b) => a.isTrigger || b.isTrigger, Overlap, now);
			Pairs(boxes.OfType<BoxCollider2D>().Where(c => c.enabled).ToList(), (a, b) => a.isTrigger || b.isTrigger, Overlap2D, now);
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) {
				touching.Remove(pair);
				Tell(pair, "OnTriggerExit");
			}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) {
				touching.Add(pair);
				Tell(pair, "OnTriggerEnter");
			}
		}

		internal static void Forget(GameObject go) {
			touching.RemoveWhere(p => ((Component)p.Item1).transform.IsChildOf(go.transform) || ((Component)p.Item2).transform.IsChildOf(go.transform));
		}

		static void Pairs<T>(List<T> list, Func<T, T, bool> trigger, Func<T, T, bool> overlap, HashSet<(Object, Object)> now) where T : Object {
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++)
					if (trigger(list[i], list[j]) && overlap(list[i], list[j])) now.Add((list[i], list[j]));
		}

		// 箱の中心と大きさ (回転は見ない)
		static bool Overlap(BoxCollider a, BoxCollider b) {
			Vector3 ca = a.transform.TransformPoint(a.center), cb = b.transform.TransformPoint(b.center);
			Vector3 sa = Vector3.Scale(a.size, a.transform.lossyScale), sb = Vector3.Scale(b.size, b.transform.lossyScale);
			return Math.Abs(ca.x - cb.x) * 2 < Math.Abs(sa.x) + Math.Abs(sb.x) && Math.Abs(ca.y - cb.y) * 2 < Math.Abs(sa.y) + Math.Abs(sb.y)
				&& Math.Abs(ca.z - cb.z) * 2 < Math.Abs(sa.z) + Math.Abs(sb.z);
		}
		static bool Overlap2D(BoxCollider2D a, BoxCollider2D b) {
			Vector3 ca = a.transform.TransformPoint(new Vector3(a.offset.x, a.offset.y, 0)), cb = b.transform.TransformPoint(new Vector3(b.offset.x, b.offset.y, 0));
			Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
			return Math.Abs(ca.x - cb.x) * 2 < Math.Abs(a.size.x * sa.x) + Math.Abs(b.size.x * sb.x) && Math.Abs(ca.y - cb.y) * 2 < Math.Abs(a.size.y * sa.y) + Math.Abs(b.size.y * sb.y);
		}

		static void Tell((Object, Object) pair, string message) {
			var a = (Component)pair.Item1;
			var b = (Component)pair.Item2;
			string name = a is Collider2D ? message + "2D" : message;
			Engine.Send(a.gameObject, name, b);
			Engine.Send(b.gameObject, name, a);
		}
	}

	//-------------------------------------------------
	// WWW: HttpClient による本当の通信 (フォームは POST)、file:// はファイル
	//-------------------------------------------------
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<byte[]> task;
		public string url;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			if (url.StartsWith("file://")) task = Task.Run(() => File.ReadAllBytes(url.Substring(7)));
			else if (form == null) task = client.GetByteArrayAsync(url);
			else task = Post(url, form);
		}
		static async Task<byte[]> Post(string url, WWWForm form) {
			HttpResponseMessage res = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
			res.EnsureSuccessStatusCode();
			return await res.Content.ReadAsByteArrayAsync();
		}
		// 通信が終わるまで待つ (フレームは進めない: 結果は次のフレームで見える)
		public bool isDone { get { if (!task.IsCompleted) ((IAsyncResult)task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5)); return task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone && task.IsFaulted ? task.Exception.InnerException.Message : null; } }
		public byte[] bytes { get { return isDone && !task.IsFaulted ? task.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// This is always a new blank texture whatever was downloaded, where Unity decodes the
		/// downloaded image into it.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}

namespace UnityEngine.UI
{
	// uGUI の代役 (using されているだけ)
	public class Text : Behaviour
	{
		public string text;
	}
}
