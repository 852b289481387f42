using UnityEngine;

/// <summary>
/// 全体掲示板スレッド情報保持クラス.
/// </summary>
public class ThreadInfoScript : MonoBehaviour {

	/// <summary>
	/// 個別のスレッドを事前に取っておいたスレッドIDで判定できるように保持しておく
	/// </summary>
	[SerializeField] string	threadId;
	/// <summary>
	/// スレッドのタイトル名.
	/// </summary>
	[SerializeField] string	title;
	/// <summary>
	/// スレッドの投稿数.
	/// </summary>
	[SerializeField] int		resNum;
	/// <summary>
	///  スレッドの投稿者.
	/// </summary>
	[SerializeField] string	contributor;
	/// <summary>
	/// 現在のスレッド一覧のページ番号.
	/// </summary>
	[SerializeField] int		currentThreadPageNo;
	/// <summary>
	/// 検索ワード.
	/// </summary>
	[SerializeField] string searchWord;

	/// <summary>
	/// スレッドを立てた投稿者.
	/// </summary>
	public string Contributor{
		get { return contributor; }
		set { contributor = value;}
	}
	/// <summary>
	/// スレッド検索ワードをセットする.
	/// </summary>
	public string SearchWord{
		// Written when the link is clicked in the thread list, together with CurrentThreadPageNo.
		get { return searchWord; }
		set { searchWord = value;}
	}

	/// <summary>
	/// 現在のスレッド一覧のページ番号をセットする.
	/// </summary>
	public int CurrentThreadPageNo{
		// The page the thread list was on when this link was clicked.
		get { return currentThreadPageNo; }
		set { currentThreadPageNo = value;}
	}
	
	/// <summary>
	/// スレッドのID.
	/// </summary>
	public string ThreadId{
		get { return threadId; }
		set { threadId = value;}
	}
	/// <summary>
	/// スレッドのタイトル.
	/// </summary>
	public string Title{
		get { return title; }
		set { title = value;}
	}
	/// <summary>
	/// スレッドへの総書き込み数.
	/// </summary>
	public int ResNum{
		// Read from the "res-num" field and truncated to int.
		get { return resNum; }
		set { resNum = value;}
	}
}
