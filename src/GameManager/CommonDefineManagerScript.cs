/// <summary>
/// CommonDefineManagerScript.cs
/// サーバーと共通の定義
/// </summary>
public class CommonDefineManagerScript
{
	//ダウンロードデータ更新の緊急度 (dldata_level)
	public enum DLDataUpdate {
		NEGOTIABLE,
		EMERGENCY,
	}
}
