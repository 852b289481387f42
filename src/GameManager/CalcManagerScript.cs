/// <summary>
/// CalcManagerScript.cs
/// 数値の変換
/// </summary>
using System.Globalization;

namespace GameManager
{
	public class CalcManagerScript
	{
		//文字列から数値 (変換できなければ0)
		public static int GetIntFromString(string text) {
			int value;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public static long GetLongFromString(string text) {
			long value;
			return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public static float GetFloatFromString(string text) {
			float value;
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
		}
	}
}
