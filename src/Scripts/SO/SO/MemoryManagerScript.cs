using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace GameManager
{
	/// <summary>
	/// アプリケーションのメモリ管理スクリプト
	/// </summary>
	[ExecuteInEditMode]
	public class SystemMemoryManagerScript : SingletonMonoBehaviourScript<SystemMemoryManagerScript>
	{
		[SerializeField]
		private int FrameRate = 30;	
 
		public override void OnInitialize()
		{	//アプリケーションのフレームレート設定
			Application.targetFrameRate = FrameRate;
		}
		
		public override void OnFinalize()
		{
			
		}
		
		private void Start ()
		{	//GUIを使わないことを宣言
			useGUILayout = false;
		}
	}
}
