// Utage の代役 (stand-in): 設定データ (ギャラリー一覧, サウンド) とレイヤー。シナリオの設定シートは同梱されないので、
// 一覧はゲームがギャラリーに登録したラベルから作る
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utage
{
	public enum SoundType { Bgm }

	public class AdvDataManager
	{
		public AdvSettingDataManager SettingDataManager { get; } = new AdvSettingDataManager();
	}

	public class AdvSettingDataManager
	{
		public AdvTextureSetting TextureSetting { get; } = new AdvTextureSetting();
		public AdvSoundSetting SoundSetting { get; } = new AdvSoundSetting();
		public AdvSceneGallerySetting SceneGallerySetting { get; } = new AdvSceneGallerySetting();
	}

	// CG: 登録された CG ラベル 1 つにつき 1 項目 (開いている)
	public class AdvTextureSetting
	{
		public List<AdvCgGalleryData> CreateCgGalleryList(AdvGallerySaveData gallery) {
			return gallery.Labels("cg").Select(l => new AdvCgGalleryData(l)).ToList();
		}
	}
	public class AdvCgGalleryData
	{
		public string ThumbnailPath { get; private set; }
		public int NumOpen { get; private set; }
		public int NumTotal { get; private set; }
		internal AdvCgGalleryData(string label) { ThumbnailPath = label; NumOpen = NumTotal = 1; }
	}

	// サウンド: ラベル = ID = ファイルパス
	public class AdvSoundSetting
	{
		public List<AdvSoundSettingData> GetSoundRoomList() {
			return AdvSystemSaveData.Shared.GalleryData.Labels("sound").Select(l => new AdvSoundSettingData(l)).ToList();
		}
		public string LabelToID(string label) { return label; }
		public string LabelToFilePath(string label, SoundType type) { return label; }
	}
	public class AdvSoundSettingData
	{
		public string Key { get; private set; }
		public string Title { get; private set; }
		internal AdvSoundSettingData(string label) { Key = Title = label; }
	}

	// シーン回想: 登録されたシーンラベル
	public class AdvSceneGallerySetting
	{
		public List<AdvSceneGallerySettingData> List {
			get { return AdvSystemSaveData.Shared.GalleryData.Labels("scene").Select(l => new AdvSceneGallerySettingData(l)).ToList(); }
		}
	}
	public class AdvSceneGallerySettingData
	{
		public string ScenarioLabel { get; private set; }
		public string Title { get; private set; }
		internal AdvSceneGallerySettingData(string label) { ScenarioLabel = Title = label; }
	}

	// レイヤー: 設定は同梱されない。置かれたものだけ名前で引ける
	public class AdvLayerManager : MonoBehaviour
	{
		public readonly Dictionary<string, AdvLayer> Layers = new Dictionary<string, AdvLayer>();
		public AdvLayer GetLayer(string name) { return Layers.TryGetValue(name, out AdvLayer l) ? l : null; }
	}
	public class AdvLayer
	{
		public AdvLayerSettingData LayerData { get; set; } = new AdvLayerSettingData();
	}
	public class AdvLayerSettingData
	{
		public Vector2 Center;
		public int Order;
	}
}
