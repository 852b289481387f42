/// <summary>
/// PagingLinkScript.cs
/// ページ番号のリンク (押されたら何ページ目か)
/// </summary>
using UnityEngine;

public class PagingLinkScript : MonoBehaviour
{
	public int PageNo;
}
