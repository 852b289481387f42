using UnityEngine;

/// <summary>
/// Holds the thread ID and page number for a submission list. The fields are serialized, so a
/// prefab can preset them.
/// </summary>
public class SubmissionListInfoScript : MonoBehaviour {

	[SerializeField] string threadId;
	[SerializeField] int pageNo;

	/// <summary>
	/// スレッドのID.
	/// </summary>
	public string ThreadId{
		get { return threadId; }
		set { threadId = value;}
	}
	/// <summary>
	/// ページ番号
	/// </summary>
	public int PageNo{
		get { return pageNo; }
		set { pageNo = value;}
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
