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
			// InvariantCulture integer parsing gives 0 for null, empty or non-numeric text and for
			// values outside the int range.
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		//数の後ろに単位の付いたもの ("１個": 全角の数字も) は先頭の数を読む
		public static long GetLongFromString(string text) {
			long value;
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
				return value;
			}
			value = 0;
			// Reached only when the whole string fails to parse. Leading digits are read,
			// including full-width ones through char.IsDigit and GetNumericValue: "１個" gives 1 and
			// "12個" gives 12. Text that starts with a non-digit, or null, gives 0.
			foreach (char c in text ?? string.Empty) {
				if (!char.IsDigit(c)) {
					break;
				}
				value = value * 10 + (long)char.GetNumericValue(c);
			}
			return value;
		}

		/// <summary>
		/// With InvariantCulture the decimal point is always '.', so "1.5" reads as 1.5 whatever
		/// the device locale is.
		/// </summary>
		public static float GetFloatFromString(string text) {
			float value;
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
		}
	}
}
