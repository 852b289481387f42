/// <summary>
/// StringManagerScript.cs
/// 文字列の処理
/// </summary>
using System.Text.RegularExpressions;

public class StringManagerScript
{
	/// <summary>
	/// \uXXXX で送られてきた文字を戻す
	/// </summary>
	public static string Unescape(string text) {
		if (text == null) {
			return null;
		}
		return Regex.Replace(text, @"\\u([0-9a-fA-F]{4})", m => {
			char c = (char)System.Convert.ToInt32(m.Groups[1].Value, 16);
			//JSONの区切りになる文字はそのまま
			return (c == '"' || c == '\\' || c < ' ') ? m.Value : c.ToString();
		});
	}
}
