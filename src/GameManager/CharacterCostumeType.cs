/// <summary>
/// CharacterCostumeType.cs
/// ヒロインが着る衣装の枠 (サーバーの cosplay_2 が制服, cosplay_3 が私服)
/// </summary>
namespace GameManager
{
	public enum CharacterCostumeType {
		Uniform,		//制服
		StandardCloth,	//私服
	}
}
