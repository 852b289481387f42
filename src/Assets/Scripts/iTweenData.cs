/// <summary>
/// iTweenData.cs
/// シナリオのコマンドの引数 ("s=左 e=中央 x=100" など) を iTween のハッシュの並び (キー, 値, キー, 値 ...) にする
/// </summary>
using System.Collections.Generic;
using System.Globalization;

public class iTweenData
{
	//キーと値を交互に並べたもの (数値は float)
	private List<object> hashObjects = new List<object>();
	public List<object> HashObjects {
		get { return hashObjects; }
	}

	//type と loopType は使わない (動かし方は呼び出し側が決める)
	public iTweenData(string type, string arg, string easeType, string loopType)
	{
		foreach (string item in arg.Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] pair = item.Split('=');
			if (pair.Length != 2)
			{
				continue;
			}
			float value;
			hashObjects.Add(pair[0]);
			hashObjects.Add(float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (object)value : pair[1]);
		}
		//イージング
		if (!string.IsNullOrEmpty(easeType))
		{
			hashObjects.Add("easetype");
			hashObjects.Add(easeType);
		}
	}
}
