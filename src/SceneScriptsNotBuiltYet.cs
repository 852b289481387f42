/// <summary>
/// SceneScriptsNotBuiltYet.cs
/// Scene_LocationWindowItem と TouchAction が処理を渡す先のシーンスクリプトのうち、ファイルがまだビルドに入っていないもの
///   Event_TouchMode     : Assets/Scripts/Scene_TouchMode.cs (キャンペーンのタッチモード)
///   Event_LocMoveScript : Assets/Scripts/scene/Scene_Event/Event_LocMoveScript.cs (キャンペーンの場所移動)
/// 呼ばれるメンバーの宣言だけ。abstract なので場所移動のシーンではこのフィールドは空 (シーンデータと同じ)。
/// 本物のファイルをビルドに入れるときに、そのクラスをここから消す
/// </summary>
using System.Collections;
using UnityEngine;

public abstract class Event_TouchMode : MonoBehaviour
{
	public abstract IEnumerator APIReflectionItemInfo(int usetype = 0, int use_itme = 0);
	public abstract bool GetEndAPIRestartTouch();
	public abstract void APIProcessTouch();
	public abstract bool GetEndAPIProcessTouch();
	public abstract void SetIoBlock(bool flag);
	public abstract void TouchAction(string str);
	public abstract void ResetMovePos();
}

public abstract class Event_LocMoveScript : MonoBehaviour
{
	public bool bLoadEnd;
	public abstract IEnumerator APIReflectionUserInfo();
	public abstract void OnClicGoTouchMode();
	public abstract void SetAmuletParticleColor(GameManager.Items_TargetCharacterId charaID);
}
