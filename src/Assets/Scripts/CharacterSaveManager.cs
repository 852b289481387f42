/// <summary>
/// CharacterSaveManager.cs
/// 立ち絵のキャラクターの配置を中断データに書き込み、読み戻す (CharacterManager が使う)
/// </summary>
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CharacterSaveManager : MonoBehaviour
{
	//===============================================
	//	キャラクター1人分の配置
	//===============================================

	[System.Serializable]
	public class CharaSaveData
	{
		public bool use;				//使っているか
		public string name;				//キャラID (hal など)
		public int cos;					//衣装番号
		public int motion;				//モーション番号 (-1 は無し)
		public string face;				//表情ID
		public bool disp;				//描画プレーンを使っているか
		public Vector3 local_position;	//土台からの描画座標
		public Vector3 base_position;	//土台座標
		public Vector3 render_position;	//描画プレーンの座標
		public float scale;				//大きさ
		public float cheek;				//頬染め

		/// <summary>
		/// Only use comes from the argument; name and face start empty rather than null, because
		/// BinaryWriter.Write(string) throws on null, and cos and motion start at -1.
		/// </summary>
		public CharaSaveData(bool use)
		{
			this.use	= use;
			name		= string.Empty;
			cos			= -1;
			motion		= -1;
			face		= string.Empty;
		}
	}

	//===============================================
	//	書き込み・読み込み
	//===============================================

	public void WriteSaveData(BinaryWriter writer, List<CharaSaveData> list)
	{
		// The count prefix tells ReadSaveData how many records follow. The stream has no field
		// tags, so the field order in this loop must match ReadSaveData exactly.
		writer.Write(list.Count);
		foreach (CharaSaveData data in list)
		{
			writer.Write(data.use);
			writer.Write(data.name);
			writer.Write(data.cos);
			writer.Write(data.motion);
			writer.Write(data.face);
			writer.Write(data.disp);
			WriteVector3(writer, data.local_position);
			WriteVector3(writer, data.base_position);
			WriteVector3(writer, data.render_position);
			writer.Write(data.scale);
			writer.Write(data.cheek);
		}
	}

	/// <summary>
	/// Builds a new list, reading records in the order WriteSaveData wrote them. use is passed to
	/// the constructor because it was written first. A stream that ends partway throws
	/// EndOfStreamException before the list is returned.
	/// </summary>
	public void ReadSaveData(BinaryReader reader, out List<CharaSaveData> list)
	{
		list = new List<CharaSaveData>();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i)
		{
			CharaSaveData data = new CharaSaveData(reader.ReadBoolean());
			data.name			= reader.ReadString();
			data.cos			= reader.ReadInt32();
			data.motion			= reader.ReadInt32();
			data.face			= reader.ReadString();
			data.disp			= reader.ReadBoolean();
			data.local_position	= ReadVector3(reader);
			data.base_position	= ReadVector3(reader);
			data.render_position= ReadVector3(reader);
			data.scale			= reader.ReadSingle();
			data.cheek			= reader.ReadSingle();
			list.Add(data);
		}
	}

	/// <summary>
	/// Each vector takes 12 bytes as three 4-byte floats in x, y, z order, which ReadVector3 reads
	/// back in the same order.
	/// </summary>
	private static void WriteVector3(BinaryWriter writer, Vector3 v)
	{
		writer.Write(v.x);
		writer.Write(v.y);
		writer.Write(v.z);
	}

	private static Vector3 ReadVector3(BinaryReader reader)
	{
		// C# evaluates arguments left to right, so the three reads fill x, y and z in the order
		// they were written.
		return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
