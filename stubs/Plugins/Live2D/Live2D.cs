// Live2D の代役 (stand-in): 描かずに、読み込んだモデルのパス・モーション・表情・位置・大きさ・表示・目・頬の値と、カメラの投影の設定を持つ
using System.Collections.Generic;
using UnityEngine;

// Live2D の名前空間 (using されているだけ: 空の名前空間はアセンブリに残らないので印の型を置く)
namespace Live2D
{
	internal static class NamespaceMark { }
}

namespace live2d
{
	// ライブラリ: 初期化されたかだけ持つ
	public static class Live2D
	{
		public static bool Initialized { get; private set; }
		/// <summary>
		/// This stub only sets a flag, whereas the real Live2D.init sets up the library.
		/// </summary>
		public static void init() { Initialized = true; }
	}

	// モデルのパラメータ (名前と値)
	public class ALive2DModel
	{
		internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		public float getParamFloat(string id) { return parameters.TryGetValue(id, out float v) ? v : 0f; }
	}
}

public static class LAppDefine
{
	public const int PRIORITY_FORCE = 3;
}

// 読み込んだモデル: モーション、表情、口パク
public class LAppModel
{
	public string ModelPath { get; private set; }
	public string MotionGroup { get; private set; }
	public int MotionNo { get; private set; } = -1;
	public int MotionPriority { get; private set; }
	public string Expression { get; private set; }
	public int ExpressionFadeMs { get; private set; }
	public bool LipSync { get; private set; }
	public float LipSyncValue { get; private set; }
	public GameObject TouchMode { get; private set; }
	internal readonly live2d.ALive2DModel live2DModel = new live2d.ALive2DModel();

	public LAppModel(string path) { ModelPath = path; }
	public live2d.ALive2DModel getLive2DModel() { return live2DModel; }
	public void StartMotion(string group, int no, int priority) { MotionGroup = group; MotionNo = no; MotionPriority = priority; }
	public void SetExpression(string name) { Expression = name; }
	public void SetExpression(string name, int fadeMs) { Expression = name; ExpressionFadeMs = fadeMs; }
	public void setLipSync(bool flag) { LipSync = flag; }
	public void setLipSyncValue(float value) { LipSyncValue = value; }
	public void TouchModeObject(GameObject obj) { TouchMode = obj; }
}

// シーンに置くモデル: 土台座標と、土台からの描画座標、大きさ、表示、目と頬
public class LAppModelProxy : MonoBehaviour
{
	LAppModel model;
	Vector3 basePosition, position;
	float scale = 1f;
	bool visible = true;
	Vector2 eyeClose, eyePosition;

	public void LoadData(string path) { model = new LAppModel(path); }

	// タッチ: タップした所がモデルの当たり判定 (画面の高さの割合の帯: 頭・顔・胴と腕・脚) なら、
	// タッチモードのオブジェクト (TouchModeObject) の TouchAction にその名前を渡す
	void Update() {
		if (model == null || model.TouchMode == null || !visible || !Input.GetMouseButtonDown(0)) return;
		string area = HitArea(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
		if (area != null) model.TouchMode.SendMessage("SetTouchAction", area, SendMessageOptions.DontRequireReceiver);
	}
	/// <summary>
	/// Hit areas here are fixed bands of the screen: a tap at x 0.5, y 0.7 gives "face". The Live2D
	/// sample instead decides hits from the model's own hit areas.
	/// </summary>
	public static string HitArea(float x, float y) {
		if (x < 0.2f || x > 0.8f || y < 0f || y > 1f) return null;
		if (y >= 0.8f) return "head";
		if (y >= 0.65f) return "face";
		if (y >= 0.4f) return x < 0.35f ? "arm_l_a" : x > 0.65f ? "arm_r_a" : "torso";
		return "foot";
	}
	public LAppModel GetModel() { return model; }
	/// <summary>
	/// Draws nothing, unlike the real proxy, which renders the model.
	/// </summary>
	public void Draw() { }	// 描く画面は無い

	public void SetScale(float value) { scale = value; }
	public float GetScale() { return scale; }
	public void SetVisible(bool flag) { visible = flag; }
	public bool GetVisible() { return visible; }

	// 座標 (描画面ごとの違いは無い)
	public void SetBasePosition(Vector3 pos) { basePosition = pos; }
	public Vector3 GetBasePosition() { return basePosition; }
	public Vector3 GetBasePosition(int plane) { return basePosition; }
	public void SetPosition(Vector3 pos) { position = pos; }
	public void SetPosition(float x, float y) { position.x = x; position.y = y; }
	public void SetPositionY(float y) { position.y = y; }
	public void SetOnlyPositionY(float y) { position.y = y; }
	public void SetPositionZ(float z) { position.z = z; }
	public Vector3 GetPosition() { return basePosition + position; }
	public Vector3 GetLocalPosition() { return position; }

	// 頬染めはモデルのパラメータ
	public void SetCheek(bool flag, float value) { model.live2DModel.parameters["PARAM_CHEEK"] = flag ? value : 0f; }

	// 目の開閉と目線 (iTween の onupdate でも呼ばれる。flag は値が与えられたか)
	public void SetEyeClose(bool flag, float left, float right) { eyeClose = new Vector2(left, right); }
	public Vector2 GetEyeCloseVal() { return eyeClose; }
	public void UpdateEyeCloseL(float value) { eyeClose.x = value; }
	public void UpdateEyeCloseR(float value) { eyeClose.y = value; }
	public void SetEyePosition(bool flag, float x, float y) { eyePosition = new Vector2(x, y); }
	public Vector2 GetEyePostion() { return eyePosition; }
	public void SetEyePositionX(float value) { eyePosition.x = value; }
	public void SetEyePositionY(float value) { eyePosition.y = value; }
}

// Live2D を描くカメラ: 投影の設定 (true: 2D 用) を持つ
public class Live2DCamera : MonoBehaviour
{
	public bool Projection2D { get; private set; } = true;
	public void SetProjection(bool flag) { Projection2D = flag; }
}
