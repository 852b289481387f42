// アセット "JSONObject" の置き換え (replacement): JSON の読み書き。読みは System.Text.Json (JsonDocument) に任せる
// src/ が呼ぶメンバーだけを持つ
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	/// <summary>
	/// Unlike the JSONObject asset, whose Type also has BAKED for already-written JSON text, this
	/// stub has no such kind.
	/// </summary>
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list;	// OBJECT なら値、ARRAY なら要素
	public List<string> keys;		// OBJECT のキー (list と同じ順)
	public string str;				// STRING の値
	public float n;					// NUMBER の値
	public bool b;					// BOOL の値
	string raw;						// 読んだ数値の元の文字列 (書き出しで桁を失わない)

	static readonly JsonDocumentOptions options = new JsonDocumentOptions {
		AllowTrailingCommas = true,
		CommentHandling = JsonCommentHandling.Skip,
	};

	public JSONObject() { }

	public JSONObject(Type t)
	{
		SetType(t);
	}

	// 読めない文字列・空文字列は NULL になる (GetField は null を返す)
	public JSONObject(string text)
	{
		Parse(text);
	}

	// 深さなどの指定は呼び出し側に合わせて受け取るだけ (深さは制限しない)
	public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict)
	{
		Parse(text);
	}

	public bool IsNull { get { return type == Type.NULL; } }

	public int Count { get { return list == null ? 0 : list.Count; } }

	// 範囲の外は null (履歴を2つ並べて読む呼び出し元が終わりをそれで知る)
	public JSONObject this[int index] { get { return index >= 0 && index < list.Count ? list[index] : null; } }

	public JSONObject this[string name] { get { return GetField(name); } }

	// 無いフィールドは null
	public JSONObject GetField(string name)
	{
		int k = IndexOf(name);
		return k < 0 ? null : list[k];
	}

	public bool HasField(string name)
	{
		return IndexOf(name) >= 0;
	}

	public void AddField(string name, string value)
	{
		JSONObject o = new JSONObject();
		if (value != null) {
			o.type = Type.STRING;
			o.str = value;
		}
		AddField(name, o);
	}

	// 同じ名前でも足す (置き換えない)。NULL や ARRAY は OBJECT になる (要素のキーは番号)
	public void AddField(string name, JSONObject value)
	{
		if (type != Type.OBJECT) {
			List<JSONObject> old = type == Type.ARRAY ? list : null;
			SetType(Type.OBJECT);
			if (old != null) {
				for (int k = 0; k < old.Count; k++) {
					keys.Add(k.ToString(CultureInfo.InvariantCulture));
					list.Add(old[k]);
				}
			}
		}
		keys.Add(name);
		list.Add(value ?? new JSONObject());
	}

	public string Print(bool pretty = false)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, pretty, 0);
		return sb.ToString();
	}

	public override string ToString()
	{
		return Print();
	}

	int IndexOf(string name)
	{
		if (type != Type.OBJECT) return -1;
		return keys.IndexOf(name);
	}

	void SetType(Type t)
	{
		type = t;
		list = t == Type.OBJECT || t == Type.ARRAY ? new List<JSONObject>() : null;
		keys = t == Type.OBJECT ? new List<string>() : null;
	}

	void Parse(string text)
	{
		if (string.IsNullOrWhiteSpace(text)) return;
		text = text.Trim().TrimStart('\uFEFF');
		try {
			Load(text);
		} catch (JsonException) {
			// 文字列の中に生の改行などが残っていれば、エスケープし直してもう一度
			try {
				Load(EscapeControls(text));
			} catch (JsonException) {
				SetType(Type.NULL);
			}
		}
	}

	void Load(string text)
	{
		using (JsonDocument doc = JsonDocument.Parse(text, options)) {
			Load(doc.RootElement);
		}
	}

	void Load(JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			SetType(Type.OBJECT);
			foreach (JsonProperty p in e.EnumerateObject()) {
				keys.Add(p.Name);
				list.Add(From(p.Value));
			}
			break;
		case JsonValueKind.Array:
			SetType(Type.ARRAY);
			foreach (JsonElement item in e.EnumerateArray()) list.Add(From(item));
			break;
		case JsonValueKind.String:
			SetType(Type.STRING);
			// str holds the decoded text, and WriteString escapes it again on output; the
			// JSONObject asset keeps the text between the quotes as written, escape sequences
			// included, and prints it back unchanged.
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			SetType(Type.NUMBER);
			raw = e.GetRawText();
			n = e.TryGetDouble(out double d) ? (float)d : 0f;
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			SetType(Type.BOOL);
			b = e.ValueKind == JsonValueKind.True;
			break;
		default:
			SetType(Type.NULL);
			break;
		}
	}

	static JSONObject From(JsonElement e)
	{
		JSONObject o = new JSONObject();
		o.Load(e);
		return o;
	}

	// 文字列の中の制御文字を \uXXXX にする
	static string EscapeControls(string s)
	{
		StringBuilder sb = new StringBuilder(s.Length + 16);
		bool inString = false;
		for (int k = 0; k < s.Length; k++) {
			char c = s[k];
			if (inString && c == '\\' && k + 1 < s.Length) {
				sb.Append(c).Append(s[++k]);
				continue;
			}
			if (c == '"') inString = !inString;
			if (inString && c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		return sb.ToString();
	}

	void Write(StringBuilder sb, bool pretty, int depth)
	{
		switch (type) {
		case Type.STRING:
			WriteString(sb, str);
			break;
		case Type.NUMBER:
			sb.Append(raw ?? (float.IsFinite(n) ? n.ToString("R", CultureInfo.InvariantCulture) : "null"));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		case Type.OBJECT:
		case Type.ARRAY:
			bool obj = type == Type.OBJECT;
			sb.Append(obj ? '{' : '[');
			for (int k = 0; k < list.Count; k++) {
				if (k > 0) sb.Append(',');
				if (pretty) Indent(sb, depth + 1);
				if (obj) {
					WriteString(sb, keys[k]);
					sb.Append(pretty ? ": " : ":");
				}
				list[k].Write(sb, pretty, depth + 1);
			}
			if (pretty && list.Count > 0) Indent(sb, depth);
			sb.Append(obj ? '}' : ']');
			break;
		default:
			sb.Append("null");
			break;
		}
	}

	static void Indent(StringBuilder sb, int depth)
	{
		sb.Append('\n').Append('\t', depth);
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s) {
			switch (c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			default:
				if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}

	// あるか (null でないか) を bool として読む
	public static implicit operator bool(JSONObject o)
	{
		return (object)o != null;
	}
}
