// ホスト (player): Unity 本体の代わりにシーンを読み込み、フレームを回し、標準入力のコマンドを入力として渡す
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args) {
		// Scenes.Register runs before the first scene loads, so the first scene already gets the
		// script lookup, the placeholder rule and the SceneLoaded patches. Only then are the
		// console handlers added and the first scene loaded.
		Scenes.Register();
		EngineHost.SceneLoaded += name => Console.WriteLine("scene: " + name);
		EngineHost.Logged += text => Console.Error.WriteLine(text);
		EngineHost.FrameEnded += () => WatchSystemWindow(Console.Out);
		// The first argument picks the starting scene. For example, `player Scene_MyRoom` starts
		// there, and with no arguments the title logo scene is loaded.
		EngineHost.LoadFirstScene(args.Length > 0 ? args[0] : "Scene_TitleLogo");
		// One frame runs before any input is read, so the scene's start-up code has run before the
		// first command acts on it.
		EngineHost.Frame();
		string line;
		// QuitRequested is checked before ReadLine, so no further line is consumed once the engine
		// asks to quit. The loop also ends at end of input or on a quit command.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			if (!Command(line.Trim(), Console.Out)) break;
		}
		return 0;
	}

	// コマンドを1つ実行する。quit なら false
	public static bool Command(string line, TextWriter output) {
		// The split gives at most three words: the command, its first argument and the unsplit
		// rest. For example, "send A/B OnClick A/C" gives ["send", "A/B", "OnClick A/C"], so the
		// path in the first argument cannot contain spaces here.
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped and keep the loop going, so script
		// files can carry comments.
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		switch (words[0]) {
		case "wait":
			// The seconds are parsed with the invariant culture, so "0.5" works whatever the
			// machine locale.
			EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "click":
			// Both coordinates are needed. "click" or "click 100" presses the screen centre, and
			// with int division a width of 1136 gives x = 568.
			float x = words.Length > 2 ? float.Parse(words[1], CultureInfo.InvariantCulture) : Screen.width / 2;
			float y = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : Screen.height / 2;
			// Press and release happen in separate frames, so the game sees a button go down and
			// then come up.
			EngineHost.MouseDown(new Vector3(x, y, 0));
			EngineHost.Frame();
			EngineHost.MouseUp();
			EngineHost.Frame();
			break;
		case "swipe":
			// 指を置いて動かし、離す (X1 Y1 から X2 Y2 へ)
			float[] p = line.Substring(6).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
			EngineHost.MouseDown(new Vector3(p[0], p[1], 0));
			EngineHost.Frame();
			EngineHost.MouseMove(new Vector3(p[2], p[3], 0));
			EngineHost.Frame();
			EngineHost.MouseUp();
			EngineHost.Frame();
			break;
		case "key":
			// The key must be an exact KeyCode member name, such as Escape or Return.
			EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
			EngineHost.Frame();
			break;
		case "send":
			GameObject target = Find(words[1]);
			// The method is split from its argument only once, so an argument path may contain
			// spaces.
			string[] rest = words[2].Split(new[] { ' ' }, 2);
			string[] method = rest[0].Split('.');
			if (target == null) output.WriteLine("not found: " + words[1]);
			else if (!target.activeInHierarchy) output.WriteLine("not active: " + words[1]);	// 閉じているウィンドウのボタンは押せない
			else if (method.Length == 1) target.SendMessage(rest[0], rest.Length > 1 ? ButtonMessageArgument(target, rest[0], rest[1]) : null, SendMessageOptions.DontRequireReceiver);
			else {
				// 部品.メソッド: ボタンが1つの部品だけを呼ぶとき (同じ名前のメソッドを持つ部品が並んでいる)
				Component c = target.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == method[0]);
				var m = c?.GetType().GetMethod(method[1]);
				if (m == null) output.WriteLine("not found: " + rest[0]);
				else m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { rest.Length > 1 ? ButtonMessageArgument(target, method[1], rest[1]) : null });
			}
			// A frame runs after send even when the target was not found, so the game state still
			// advances.
			EngineHost.Frame();
			break;
		case "type":
			GameObject field = Find(words[1]);
			if (field == null) output.WriteLine("not found: " + words[1]);
			else field.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : "";
			EngineHost.Frame();
			break;
		case "select":
			// ポップアップリストで選ぶ: onChange が走る
			GameObject list = Find(words[1]);
			if (list == null) output.WriteLine("not found: " + words[1]);
			else list.GetComponent<UIPopupList>().value = words[2];
			EngineHost.Frame();
			break;
		case "slide":
			// スライダーを動かす: 値は最後の語 (PATH は空白を含んでもよい)
			int last = line.LastIndexOf(' ');
			// "last > 6" requires a path before the value. For "slide Root/Bar 0.75", last = 14
			// and the path is Substring(6, 8) = "Root/Bar". "slide 0.5" gives last = 5 and reports
			// not found.
			GameObject slider = last > 6 ? Find(line.Substring(6, last - 6).Trim()) : null;
			if (slider == null) output.WriteLine("not found: " + line.Substring(5).Trim());
			else slider.GetComponent<UISlider>().value = float.Parse(line.Substring(last + 1), CultureInfo.InvariantCulture);
			EngineHost.Frame();
			break;
		case "dump":
			// With an argument, only that subtree is dumped, and the path may contain spaces.
			// Without one, a snapshot of all roots is dumped. A path that is not found is skipped
			// silently.
			foreach (GameObject root in words.Length > 1 ? new[] { Find(line.Substring(5).Trim()) } : EngineHost.RootObjects.ToArray())
				if (root != null) Dump(root, "", output);
			break;
		case "scene":
			output.WriteLine("scene: " + Application.loadedLevelName);
			break;
		case "quit":
			// Returning false makes Main leave its read loop.
			return false;
		default:
			// Unknown commands are reported but do not stop the loop.
			output.WriteLine("unknown command: " + words[0]);
			break;
		}
		return true;
	}

	// システムウィンドウが開いたら出す
	static bool windowOpen;
	public static void WatchSystemWindow(TextWriter output) {
		// The manager is looked up again every frame. Open needs both a manager object and the
		// static IsOpenWindow flag. Newlines in the message become spaces, so the report stays on
		// one line.
		var manager = UnityEngine.Object.FindObjectOfType<GameManager.SystemWindowManagerScript>();
		bool open = manager != null && GameManager.SystemWindowManagerScript.IsOpenWindow;
		if (open && !windowOpen) {
			output.WriteLine("window: " + manager.SystemWindow.TitleText.text + " / " + manager.SystemWindow.MessageText.text.Replace("\n", " "));
		}
		windowOpen = open;
	}

	// UIButtonMessage のように押されたボタンを受け取るメソッド (引数が GameObject) には、ARG のパスの先を渡す。
	// 引数が bool や数のメソッド (NGUI の OnPress(bool) など) にはその型で渡す
	static object ButtonMessageArgument(GameObject target, string method, string arg) {
		// The search covers public and non-public instance methods on every component of the
		// target. The first method found with that name and exactly one parameter decides the
		// argument type.
		const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
		Type type = target.GetComponents<Component>().SelectMany(c => c.GetType().GetMethods(flags)).Where(m => m.Name == method && m.GetParameters().Length == 1).Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault();
		// A GameObject parameter gets the object at the ARG path, which is null if that path does
		// not exist.
		if (type == typeof(GameObject)) return Find(arg);
		// Primitive parameters are converted with the invariant culture: "true" becomes bool true
		// and "1.5" becomes float 1.5. In any other case the raw string is passed, including when
		// no such method exists.
		return type != null && type.IsPrimitive ? Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) : arg;
	}

	// パス (シーン名/子/孫) で探す。先頭はルートの名前。同じ名前の子が並ぶときは 名前#N で N 番目 (0から)
	public static GameObject Find(string path) {
		string[] parts = path.Split('/');
		// The first segment is matched against root objects by exact name, and each later segment
		// only against direct children.
		GameObject go = EngineHost.RootObjects.FirstOrDefault(r => r.name == parts[0]);
		for (int i = 1; go != null && i < parts.Length; i++) {
			string[] nameIndex = parts[i].Split('#');
			int skip = nameIndex.Length > 1 ? int.Parse(nameIndex[1]) : 0;
			Transform child = null;
			// Here skip-- == 0 counts same-named children in order. For "Item#1" the first Item
			// turns skip from 1 to 0 without matching, and the second Item matches.
			foreach (Transform c in go.transform) if (c.name == nameIndex[0] && skip-- == 0) { child = c; break; }
			// Any segment that is not found makes the result null, and the rest of the path is
			// ignored.
			go = child?.gameObject;
		}
		return go;
	}

	// アクティブなオブジェクトと、ラベル・スプライト・トグル・入力の値
	static void Dump(GameObject go, string indent, TextWriter output) {
		// An inactive object is left out together with its whole subtree. Each level adds two
		// spaces of indent, and only the first component of each listed kind is shown.
		if (!go.activeInHierarchy) return;
		string info = "";
		UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
		UISprite sprite = go.GetComponents<UISprite>().FirstOrDefault();
		UIToggle toggle = go.GetComponents<UIToggle>().FirstOrDefault();
		UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
		if (label != null) info += " text=\"" + label.text + "\"";
		if (sprite != null) info += " sprite=" + sprite.spriteName;
		if (toggle != null) info += " toggle=" + toggle.value;
		if (input != null) info += " input=\"" + input.value + "\"";
		WebViewObject web = go.GetComponents<WebViewObject>().FirstOrDefault();
		if (web != null) info += " webview=" + web.Url + " \"" + web.Text + "\"";
		output.WriteLine(indent + go.name + info);
		foreach (Transform c in go.transform) Dump(c.gameObject, indent + "  ", output);
	}
}
