using UnityEngine;

public class MinigameDebugTestPlay
{
	public static bool Enable {
		get {
#if UNITY_EDITOR
			return false;
#else
			return false;
#endif
		}
	}
}
