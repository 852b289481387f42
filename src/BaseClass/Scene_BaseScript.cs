/// <summary>
/// Scene_BaseScript.cs
/// 各シーンのルートスクリプトの基底クラス (シーンと共に生きて破棄される)
/// </summary>
namespace BaseClass
{
	public class Scene_BaseScript<T> : SingletonMonoBehaviourScript<T> where T : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Fixed to false for every scene root. A derived scene script can change it only by
		/// overriding again.
		/// </summary>
		protected override bool IsDontDestroyOnLoad {
			get { return false; }
		}
	}
}
