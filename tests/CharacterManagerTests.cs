// ヒロインの立ち絵: シナリオのコマンドで置き、動かし、モーション・表情・衣装を変え、配置を中断データに残す
using System.IO;
using GameManager;
using UnityEngine;
using Utage;
using Xunit;

public class CharacterManagerTests : GameTest
{
	// シーンのデータにある値と立ち位置のレイヤー
	static CharacterManager Setup() {
		CharacterManager chara = CharacterManager.instance;
		// The scale base is fixed at 1, and two layers are registered with known centers, 左 at
		// (-200, 10) and 右 at (200, 30). Both have Order 1, and the tests read these values back
		// as plane x and proxy y.
		chara.CharaScaleBase = 1f;
		var layers = new GameObject("LayerManager").AddComponent<AdvLayerManager>();
		layers.Layers["左"] = new AdvLayer { LayerData = { Center = new Vector2(-200, 10), Order = 1 } };
		layers.Layers["右"] = new AdvLayer { LayerData = { Center = new Vector2(200, 30), Order = 1 } };
		return chara;
	}
	/// <summary>
	/// Every command goes through the same six-argument ReceiveCommand, and any argument not given
	/// is passed as an empty string.
	/// </summary>
	static void Send(CharacterManager chara, string command, string name, string arg2, string arg3 = "", string arg4 = "", string arg5 = "") {
		chara.ReceiveCommand(command, name, arg2, arg3, arg4, arg5);
	}

	[Fact]
	public void CommandsPlaceMoveAndDressHeroine() {
		// シナリオ中の「制服」はプレイヤーが選んだ衣装になる
		SceneManagerScript.instance.NowScene = "Scene_ScenarioMode";
		GameParameterManegerScript param = GameParameterManegerScript.instance;
		param.GetCharacterParameter(CharacterType.Haruka).ItemIdForUniform = "costume_504";
		param.CostumeParametersList.Add(new CostumeParameters { key = "costume_504", name = "504服" });
		CharacterManager chara = Setup();

		Send(chara, "CharaLoad", "遙香", "制服");
		Send(chara, "CharaPos", "遙香", "制服", "左");
		Send(chara, "CharaDisp", "遙香", "on");
		Send(chara, "CharaMot", "遙香", "特殊1");
		Send(chara, "CharaFace", "遙香", "照れ");
		// The plane is looked up before the move so its x can be checked at both ends: -200 while
		// at 左, then 200 after the move to 右.
		Transform plane = chara.transform.Find("oRenderPlane (0)");
		Assert.Equal(-200f, plane.position.x);
		// s= and e= name the start and end layers. The run of 1.2 seconds lets the move finish
		// before positions are read, and the x check below allows 3 decimal places.
		Send(chara, "CharaMoveTo", "遙香", "s=左 e=右", "", "", "1");
		EngineHost.Run(1.2f);

		LAppModelProxy proxy = chara.GetCharaObject("hal", "制服").GetComponent<LAppModelProxy>();
		LAppModel model = proxy.GetModel();
		Assert.Equal("live2d/01hal/hal504.model.json", model.ModelPath);
		Assert.Equal(200f, plane.position.x, 3);		// 描画プレーンが右へ動いた
		Assert.Equal(30f, proxy.GetPosition().y);
		Assert.True(proxy.GetVisible() && plane.gameObject.activeSelf);
		Assert.Equal(2, model.MotionNo);				// 特殊1 = m03
		Assert.Equal("f08", model.Expression);			// 照れ
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlacementComesBackFromSaveData() {
		CharacterManager chara = Setup();
		Send(chara, "CharaLoad", "美夢", "私服");
		// The position is given as raw numbers instead of a layer name, and -150 comes back as the
		// plane x after restore.
		Send(chara, "CharaPos", "美夢", "私服", "-150", "20");
		Send(chara, "CharaScale", "美夢", "1.5");
		Send(chara, "CharaMot", "美夢", "通常2");
		Send(chara, "CharaFace", "美夢", "笑い");
		Send(chara, "CharaCheek", "美夢", "0.8");
		LAppModelProxy before = chara.GetCharaObject("miy", "私服").GetComponent<LAppModelProxy>();
		// The save goes into memory and is read back by a new manager, so the test covers
		// WriteSaveData, ReadSaveData and then PlayDataLoad, in that order.
		var stream = new MemoryStream();
		chara.WriteSaveData(new BinaryWriter(stream));

		// 別の CharacterManager が中断データから戻す
		Object.DestroyImmediate(chara.gameObject);
		CharacterManager fresh = CharacterManager.instance;
		Assert.NotSame(chara, fresh);
		// The stream is rewound so the reader starts at the first byte written rather than at the
		// end.
		stream.Position = 0;
		fresh.ReadSaveData(new BinaryReader(stream));
		// PlayDataLoad runs after ReadSaveData, and the checks below expect the model to be
		// rebuilt by then.
		fresh.PlayDataLoad();

		LAppModelProxy after = fresh.GetCharaObject("miy", "私服").GetComponent<LAppModelProxy>();
		// The restored proxy must be a different object, so the equal values below come from the
		// save data and not from old state.
		Assert.NotSame(before, after);
		Assert.Equal("live2d/02miy/miy002.model.json", after.GetModel().ModelPath);
		Assert.Equal(before.GetPosition(), after.GetPosition());
		Assert.Equal(1.5f, after.GetScale());
		Assert.Equal(1, after.GetModel().MotionNo);
		Assert.Equal("f02", after.GetModel().Expression);
		Assert.Equal(0.8f, after.GetModel().getLive2DModel().getParamFloat("PARAM_CHEEK"));
		Assert.True(after.GetVisible());
		Assert.Equal(-150f, fresh.transform.Find("oRenderPlane (0)").position.x);
	}

	// 知らない名前・衣装は読み込まれず、居ないヒロインへの命令は false
	[Fact]
	public void UnknownHeroineOrCostumeLoadsNothing() {
		CharacterManager chara = Setup();
		Send(chara, "CharaLoad", "花子", "制服");
		Send(chara, "CharaLoad", "遙香", "体操服");
		// If no LAppModelProxy exists anywhere, neither load created a model, whether the heroine
		// name or the costume was unknown.
		Assert.Empty(Object.FindObjectsOfType<LAppModelProxy>());
		// The name and layer are both valid here, yet the call returns false because no model was
		// loaded.
		Assert.False(chara.SetPosition_L2D("遙香", "制服", "左", "", ""));
		Assert.False(chara.SetScale_L2D("花子", "2", "", "", ""));
	}
}
