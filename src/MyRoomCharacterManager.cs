/// <summary>
/// MyRoomCharacterManager.cs
/// マイルームに立つヒロインの表示 (CharacterManager の Live2D で出す)
/// </summary>
using UnityEngine;
using GameManager;

public class MyRoomCharacterManager : MonoBehaviour
{
	//マイルームにいるヒロインと衣装
	private const CharacterType MYROOM_CHARACTER = CharacterType.Haruka;
	private const string MYROOM_COSTUME = "制服";

	//表示してよいか (ダウンロード中は false)
	public bool StartDispFlag = true;
	//ウィンドウを開いている間はヒロインに触れない
	public bool touchBlock;

	/// <summary>
	/// ヒロインを表示する (まだ読み込んでいなければ読み込む)
	/// </summary>
	public void DisplayCharacter() {
		if (!StartDispFlag) {
			return;
		}
		string charaId = CharacterManager.instance.CharaType2ID(MYROOM_CHARACTER);
		if (CharacterManager.instance.GetCharaObject(charaId, MYROOM_COSTUME) == null) {
			CharacterManager.instance.Delete_Chara(charaId);	//前にマイルームで読み込んだ枠 (シーンと一緒に消えた) を空ける
			CharacterManager.instance.Load_Chara(charaId, MYROOM_COSTUME);
		}
		CharacterManager.instance.SetDisp(charaId, MYROOM_COSTUME, true);
	}

	/// <summary>
	/// ヒロインを隠す
	/// </summary>
	public void HideCharacter() {
		CharacterManager.instance.SetDispAll(false);
	}
}
