// テストの共通部分: エンジンを最初からにし、player のシーン登録でシーンを読み込む
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Each test instance gets its own temp directory. It is passed to EngineHost.Reset and deleted
	/// recursively in Dispose.
	/// </summary>
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "p31test-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> loadedScenes = new List<string>();
	protected readonly List<string> logs = new List<string>();

	protected GameTest() {
		EngineHost.Reset(saveDir);
		Scenes.Register();
		// The handlers are method groups bound to these list instances. The delegates created in
		// Dispose compare equal to them, so removing them there works.
		EngineHost.SceneLoaded += loadedScenes.Add;
		EngineHost.Logged += logs.Add;
	}

	public virtual void Dispose() {
		EngineHost.SceneLoaded -= loadedScenes.Add;
		EngineHost.Logged -= logs.Add;
		EngineHost.Reset(saveDir);
		if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
	}

	// player と同じコマンドを実行し、出力を返す
	protected static string Command(string line) {
		// Output from Program.Command is captured in a StringWriter and returned as one string.
		var output = new StringWriter();
		Program.Command(line, output);
		return output.ToString();
	}
}
