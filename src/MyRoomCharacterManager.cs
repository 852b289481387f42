/// <summary>
/// MyRoomCharacterManager.cs
/// マイルームに立つヒロインの表示 (CharacterManager の Live2D で出す)
/// </summary>
using UnityEngine;

public class MyRoomCharacterManager : MonoBehaviour
{
	//表示してよいか (ダウンロード中は false)
	public bool StartDispFlag = true;
	//ウィンドウを開いている間はヒロインに触れない
	public bool touchBlock;

	/// <summary>
	/// ヒロインを表示する
	/// </summary>
	public void DisplayCharacter() {
	}

	/// <summary>
	/// ヒロインを隠す
	/// </summary>
	public void HideCharacter() {
	}
}
