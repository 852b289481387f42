/// <summary>
/// CharacterSelectActorScript.cs
/// 応援部TOPで円く並んで回るヒロイン (向きは角度で持つ, 270度が正面)
/// </summary>
using UnityEngine;

public class CharacterSelectActorScript : MonoBehaviour
{
	//最初の角度
	public float startVecAngle;
	//回転先の角度
	public float TargetToVecAngle;
	//回転先の向き
	public Vector3 TargetVec;
	//今の向き
	public Vector3 CharaDirectionVec;

	/// <summary>
	/// 角度 (度) から向き
	/// </summary>
	public static Vector3 GetRadToVec(float angle) {
		float rad = angle * Mathf.Deg2Rad;
		return new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0.0f);
	}

	/// <summary>
	/// 最初の角度に向ける
	/// </summary>
	public void InitVec() {
		TargetToVecAngle = startVecAngle;
		TargetVec = GetRadToVec(startVecAngle);
		CharaDirectionVec = TargetVec;
	}
}
