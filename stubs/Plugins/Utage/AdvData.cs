// Utage の代役 (stand-in): 設定データ (ギャラリー一覧, サウンド) とレイヤー。シナリオの設定シートは同梱されないので、
// 一覧は StreamingAssets/Utage/gallery.json とゲームがギャラリーに登録したラベルから作る (Gallery.cs)
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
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

	// CG: 一覧のサムネイル 1 つにつき 1 項目 (その CG の差分のうち登録されたものが開いている)。一覧に無い登録ラベルは 1 枚の項目
	public class AdvTextureSetting
	{
		public List<AdvCgGalleryData> CreateCgGalleryList(AdvGallerySaveData gallery) {
			List<JsonObject> catalog = AdvGalleryCatalog.Items("cg");
			List<AdvCgGalleryData> items = catalog.Select(c => new AdvCgGalleryData((string)c["thumbnail"],
				c["files"].AsArray().Select(f => (string)f).ToList(), gallery)).ToList();
			return AdvGalleryCatalog.WithRegistered(items, catalog.SelectMany(c => c["files"].AsArray().Select(f => (string)f)),
				gallery.Labels("cg"), l => new AdvCgGalleryData(l, new List<string> { l }, gallery));
		}
	}
	public class AdvCgGalleryData
	{
		public string ThumbnailPath { get; private set; }
		public int NumOpen { get; private set; }
		public int NumTotal { get; private set; }
		internal AdvCgGalleryData(string thumbnail, List<string> files, AdvGallerySaveData gallery) {
			ThumbnailPath = thumbnail;
			NumTotal = files.Count;
			NumOpen = files.Count(gallery.CheckCgLabel);
		}
	}

	// サウンド: ラベル = ID = ファイルパス。一覧の項目と、一覧に無い登録ラベル
	public class AdvSoundSetting
	{
		public List<AdvSoundSettingData> GetSoundRoomList() {
			List<JsonObject> catalog = AdvGalleryCatalog.Items("sound");
			List<AdvSoundSettingData> items = catalog.Select(c => new AdvSoundSettingData((string)c["key"], (string)c["title"])).ToList();
			return AdvGalleryCatalog.WithRegistered(items, items.Select(i => i.Key),
				AdvSystemSaveData.Shared.GalleryData.Labels("sound"), l => new AdvSoundSettingData(l, l));
		}
		public string LabelToID(string label) { return label; }
		/// <summary>
		/// The sound type is ignored and the label comes back unchanged; Utage looks the path up in
		/// its sound settings instead.
		/// </summary>
		public string LabelToFilePath(string label, SoundType type) { return label; }
	}
	public class AdvSoundSettingData
	{
		public string Key { get; private set; }
		public string Title { get; private set; }
		internal AdvSoundSettingData(string label, string title) { Key = label; Title = title; }
	}

	// シーン回想: 一覧の項目と、一覧に無い登録ラベル
	public class AdvSceneGallerySetting
	{
		public List<AdvSceneGallerySettingData> List {
			get {
				List<JsonObject> catalog = AdvGalleryCatalog.Items("scene");
				List<AdvSceneGallerySettingData> items = catalog.Select(c => new AdvSceneGallerySettingData((string)c["label"], (string)c["title"])).ToList();
				return AdvGalleryCatalog.WithRegistered(items, items.Select(i => i.ScenarioLabel),
					AdvSystemSaveData.Shared.GalleryData.Labels("scene"), l => new AdvSceneGallerySettingData(l, l));
			}
		}
	}
	public class AdvSceneGallerySettingData
	{
		public string ScenarioLabel { get; private set; }
		public string Title { get; private set; }
		internal AdvSceneGallerySettingData(string label, string title) { ScenarioLabel = label; Title = title; }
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
