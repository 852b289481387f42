/// <summary>
/// ScenarioGalleryItemMode.cs
/// シナリオ回想の項目の状態
/// </summary>
public enum ScenarioGalleryItemMode {
	NotReading,			//読んでない
	CanReadingBefore,	//まだ読めない
	WaitReading,		//New (次に読める)
	Reading,			//読んだ
}
