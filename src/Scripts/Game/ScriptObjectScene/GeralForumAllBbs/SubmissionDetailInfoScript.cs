using UnityEngine;

/// <summary>
/// 全体掲示板スレッド書き込み情報保持クラス
/// </summary>
public class SubmissionDetailInfoScript : MonoBehaviour {

	/// <summary>
	/// 個別の書き込みを事前に取っておいた書き込みIDで判定できるように保持しておく
	/// </summary>
	[SerializeField] string id;
	/// <summary>
	/// スレッドの書き込みテキスト 先頭から割り振られた番号.
	/// </summary>
	[SerializeField] string no;
	/// <summary>
	/// 書き込み日付String.
	/// </summary>
	[SerializeField] string date;
	/// <summary>
	/// 書き込みプレイヤーID.
	/// </summary>
	[SerializeField] string playerId;
	/// <summary>
	/// 書き込みプレイヤー名.
	/// </summary>
	[SerializeField] string playerName;
	/// <summary>
	/// 書き込みプレイヤーID識別文字.
	/// </summary>
	[SerializeField] string playerIdDiscrimination;
	/// <summary>
	/// 書き込みコメント.
	/// </summary>
	[SerializeField] string comments;
	/// <summary>
	/// 書き込みスレッドのID.
	/// </summary>
	[SerializeField] string threadId;
	
	/// <summary>
	/// スレッドのID.
	/// </summary>
	public string ThreadId{
		// Plain storage. Since the fields are serialized, values set in a prefab persist.
		get { return threadId; }
		set { threadId = value;}
	}
		
	/// <summary>
	/// Gets or sets the id.
	/// </summary>
	/// <value>The id.</value>
	public string Id{
		get { return id; }
		set { id = value;}
	}
	/// <summary>
	/// The post number is kept as text, so compare it as a number only after converting it.
	/// </summary>
	public string No{
		get { return no; }
		set { no = value;}
	}
	/// <summary>
	/// The date is stored as the given string. It is not parsed.
	/// </summary>
	public string Date{
		get { return date; }
		set { date = value;}
	}
	public string PlayerId{
		get { return playerId; }
		set { playerId = value;}
	}
	public string PlayerName{
		get { return playerName; }
		set { playerName = value;}
	}
	/// <summary>
	/// Stored separately from PlayerId. Setting one does not change the other.
	/// </summary>
	public string PlayerIdDiscrimination{
		get { return playerIdDiscrimination; }
		set { playerIdDiscrimination = value;}
	}
	public string Comments{
		get { return comments; }
		set { comments = value;}
	}
}
