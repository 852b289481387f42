/// <summary>
/// SceneScriptsNotBuiltYet.cs
/// Scene_LocationWindowItem と TouchAction が処理を渡す先のシーンスクリプトのうち、ファイルがまだビルドに入っていないもの
///   Scene_MemoryTouchModeScript : DebuggerKit.2.25.9/DebuggerKit/LogAddon/Scripts/Scene_MemoryTouchModeScript.cs (回想のタッチモード)
/// 呼ばれるメンバーの宣言だけ。abstract なので場所移動のシーンではこのフィールドは空 (シーンデータと同じ)。
/// 本物のファイルをビルドに入れるときに、そのクラスをここから消す
/// </summary>
using System.Collections;
using UnityEngine;

public abstract class Scene_MemoryTouchModeScript : MonoBehaviour
{
	public abstract void TouchAction(string str);
}
