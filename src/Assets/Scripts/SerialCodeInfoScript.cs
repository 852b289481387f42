/*
 * Holds a serial code's ID, key and URL as plain get/set properties on a component, with no other
 * logic.
 */
using UnityEngine;

public class SerialCodeInfoScript : MonoBehaviour 
{
	private int codeId;
	private string codeKey;
	private string url;

	public int CodeId 
	{
		get { return this.codeId; }
		set { this.codeId = value; }
	}

	public string CodeKey 
	{
		get { return this.codeKey; }
		set { this.codeKey = value; }
	}

	public string Url 
	{
		get { return this.url; }
		set { this.url = value; }
	}
}
